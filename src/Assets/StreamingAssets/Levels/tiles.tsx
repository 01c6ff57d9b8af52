<?xml version="1.0" encoding="UTF-8"?>
<!-- The ground and water tiles of every level: type = PrefabLibrarySO field, "sprite" = sprite name, "ground" = GroundTypeEnum. -->
<tileset version="1.10" name="tiles" tilewidth="1" tileheight="1" tilecount="7" columns="0">
 <tile id="0" type="GroundPrefab"><properties><property name="sprite" value="Ground_Raised"/><property name="ground" value="RaisedGround"/></properties></tile>
 <tile id="1" type="GroundPrefab"><properties><property name="sprite" value="Ground_WildWater"/><property name="ground" value="WildWater"/></properties></tile>
 <tile id="2" type="GroundPrefab"><properties><property name="sprite" value="Ground_WaterFloor"/><property name="ground" value="WaterFloor"/></properties></tile>
 <tile id="3" type="WaterPool1Prefab"><properties><property name="sprite" value="Water_Pool1"/></properties></tile>
 <tile id="4" type="WaterPool2Prefab"><properties><property name="sprite" value="Water_Pool2"/></properties></tile>
 <tile id="5" type="WaterRiverPrefab"><properties><property name="sprite" value="Water_River"/></properties></tile>
 <tile id="6" type="WaterSeaPrefab"><properties><property name="sprite" value="Water_Sea"/></properties></tile>
</tileset>
