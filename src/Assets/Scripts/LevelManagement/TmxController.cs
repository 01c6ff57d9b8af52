/*
 * Builds a Level from a Tiled map in two steps that must run in order. Init maps PrefabLibrarySO's
 * GameObject fields by name. DoWaitLoadTmxMap runs as a coroutine, reads the map and every
 * external tileset, and sets _map only after all of them have loaded. LoadCurrentLevel then walks
 * _map's layers and object groups in document order, filling the grounds, pools, characters,
 * portals and decos, parses the goals and sorts the pools by id. The chapter and level numbers and
 * the tileset table are kept between the two calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using UnityEngine;

// Loads StreamingAssets/Levels/<chapter>-<level>.tmx, a Tiled map with tilewidth = tileheight = 1 (object
// rectangles are in tiles, from the top-left corner as in Tiled; the game's y goes up from the bottom row).
// - Map properties: "version", "inventorySlots", "cameraX"/"cameraY"/"cameraZoom" (default: the whole map), and
//   "goalN" = "UID SwimOut" (goal0) or "UID aim; aim...", an aim being "Moves Forbidden|Mandatory COUNT AIM_SPRITE"
//   or "Object Forbidden|Mandatory COUNT AIM_SPRITE PREFAB SPRITE".
// - Tilesets (inline or a "source" .tsx beside the map): <tile type="PrefabLibrarySO field"> with the properties
//   "sprite", "ground" (GroundTypeEnum) and "direction". Tile layers: "ground", and "poolN" for the water of pool N
//   (properties cameraX/cameraY/cameraZoom, default: the pool's water).
// - Object groups "poolN" (the pool's things) and "level" (level decos): type = PrefabLibrarySO field, name = sprite
//   (default: the type), rectangle = the tiles covered, properties "direction" (default Up), "flipped", "order",
//   "skipTurns", "threat", "movesPerTurn", "canReceiveMolus" (default 0, 1 for NPC swimmers else 0, the prefab's
//   NbMovesPerTurnByDefault, true), "portal", "destination" (0 = ladder out), and "scale"/"flipX"/"flipY"
//   for Free decos. Lines cover 2 tiles and forbid moving between them.
public class TmxController : MonoBehaviour
{
    #region Private Variables
    const string LevelsFolder = "Levels";
    // Screen height / width used to fit the camera on a pool
    const float CameraAspectRatio = 9f / 16f;

    /// <summary>
    /// Maps each public GameObject field of PrefabLibrarySO by its name. Init must fill this before
    /// a level loads, since every type and prefab is looked up here.
    /// </summary>
    Dictionary<string, FieldInfo> _prefabFields;
    int _chapterNumber;
    int _levelNumber;
    XmlDocument _map;
    /// <summary>
    /// Each tileset's definition element (the inline one, or the root of its external file), with
    /// the firstgid the map gave it.
    /// </summary>
    Dictionary<XmlElement, int> _tilesets;
    #endregion //Private Variables

    #region Public Functions
    public void Init()
    {
        _prefabFields = typeof(PrefabLibrarySO).GetFields(BindingFlags.Public | BindingFlags.Instance)
            .Where(f => f.FieldType == typeof(GameObject))
            .ToDictionary(f => f.Name);
    }

    public IEnumerator DoWaitLoadTmxMap(int chapterNumber, int levelNumber)
    {
        _chapterNumber = chapterNumber;
        _levelNumber = levelNumber;
        // Cleared first so that a failed read leaves no map from an earlier load behind.
        _map = null;

        string filepath = GameDataHelper.GetStreamingAssetFilepath(LevelsFolder, chapterNumber + "-" + levelNumber + ".tmx");
        XmlDocument map = null;
        // A coroutine cannot return a value, so the document comes back through the callback; map
        // stays null when the read failed.
        yield return DoWaitReadXml(filepath, d => map = d);
        if (map == null)
        {
            yield break;
        }

        _tilesets = new Dictionary<XmlElement, int>();
        foreach (XmlElement tileset in map.DocumentElement.SelectNodes("tileset"))
        {
            XmlElement definition = tileset;
            string source = tileset.GetAttribute("source");
            // GetAttribute gives an empty string when the attribute is absent, which marks an
            // inline tileset.
            if (source != string.Empty)
            {
                XmlDocument external = null;
                yield return DoWaitReadXml(GameDataHelper.GetStreamingAssetFilepath(LevelsFolder, source), d => external = d);
                if (external == null)
                {
                    yield break;
                }
                definition = external.DocumentElement;
            }
            // firstgid is read from the map's own tileset element, never from the external file;
            // it defaults to 1.
            _tilesets[definition] = GetInt(tileset, "firstgid", 1);
        }
        // Set only here, so a map whose external tileset failed to load stays unloaded.
        _map = map;
    }

    /// <summary>
    /// Needs a completed, successful DoWaitLoadTmxMap, since _map and _tilesets come from it.
    /// </summary>
    public Level LoadCurrentLevel()
    {
        XmlElement root = _map.DocumentElement;
        Dictionary<string, string> properties = GetProperties(root);
        int width = GetInt(root, "width", 0);
        int height = GetInt(root, "height", 0);
        Level level = new Level(_chapterNumber, _levelNumber, width, height, GetInt(properties, "inventorySlots", ScriptableObjectsManager.Settings.NbInventorySlotsInLevelByDefault));
        level.TMXVersionNumber = GetInt(properties, "version", 0);
        // The default camera centre sits midway between the first and last tile centres; for
        // example, width 10 gives x = 4.5.
        level.CameraInitialPos = new Vector3(GetFloat(properties, "cameraX", (width - 1) / 2f), GetFloat(properties, "cameraY", (height - 1) / 2f), 0f);
        level.CameraInitialZoomLevel = GetFloat(properties, "cameraZoom", GetZoomToFit(width, height));

        // Children that are neither layers nor object groups, such as tileset and properties, are
        // skipped. A pool is created by whichever of its layer or group comes first.
        foreach (XmlElement layer in root.ChildNodes.OfType<XmlElement>())
        {
            string name = layer.GetAttribute("name");
            if (layer.Name == "layer")
            {
                LoadTileLayer(level, layer, name);
            }
            else if (layer.Name == "objectgroup")
            {
                // The "level" group gets no pool; any other group name must be poolN.
                Pool pool = name == "level" ? null : GetOrCreatePool(level, name);
                foreach (XmlElement tmxObject in layer.SelectNodes("object"))
                {
                    LoadObject(level, pool, tmxObject);
                }
            }
        }

        LoadGoals(level, properties);
        // Pools are created in the order their layers appear, so sorting puts them in id order.
        level.Pools.Sort((a, b) => a.Id.CompareTo(b.Id));
        return level;
    }
    #endregion //Public Functions

    #region Loading
    IEnumerator DoWaitReadXml(string filepath, Action<XmlDocument> onLoaded)
    {
        using (WWW www = new WWW(filepath))
        {
            yield return www;
            // On a read error onLoaded is never called, which is how callers see the failure.
            if (!string.IsNullOrEmpty(www.error))
            {
                DebugHelper.LogError("Can't read " + filepath + " : " + www.error);
                yield break;
            }

            XmlDocument document = new XmlDocument();
            document.LoadXml(www.text);
            onLoaded(document);
        }
    }

    void LoadTileLayer(Level level, XmlElement layer, string name)
    {
        bool isGround = name == "ground";
        Pool pool = isGround ? null : GetOrCreatePool(level, name);
        // Tiled's CSV data may be broken across lines, so commas and whitespace are all treated as
        // separators.
        string[] cells = layer.SelectSingleNode("data").InnerText.Split(new char[] { ',', '\n', '\r', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        int minX = int.MaxValue, minY = int.MaxValue, maxX = int.MinValue, maxY = int.MinValue;
        for (int i = 0; i < cells.Length; ++i)
        {
            uint gid = uint.Parse(cells[i], CultureInfo.InvariantCulture);
            // Tiled keeps flip flags in the top three bits of a gid, and masking them off leaves
            // the tile's gid. The horizontal-flip bit becomes IsFlipped below. An empty cell, or a
            // tile with no <tile> entry, gives null and is skipped.
            XmlElement tile = GetTile(gid & 0x1FFFFFFF);
            if (tile == null)
            {
                continue;
            }

            // Tiled rows go down from the top, y goes up from the bottom
            TileCoordinates coordinates = new TileCoordinates(i % level.Width, level.Height - 1 - i / level.Width);
            Dictionary<string, string> properties = GetProperties(tile);
            string type = tile.GetAttribute("type");
            TiledItem item = new TiledItem(GetEntity(type), GetString(properties, "sprite", type), coordinates, 1, 1,
                GetDirection(properties), (gid & 0x80000000) != 0);
            if (isGround)
            {
                // A ground tile with no ground property becomes RaisedGround.
                level.Grounds[coordinates.x, coordinates.y] = new Ground(GetEnum(properties, "ground", GroundTypeEnum.RaisedGround), item);
            }
            else
            {
                pool.Water[coordinates.x, coordinates.y] = item;
                minX = Math.Min(minX, coordinates.x);
                maxX = Math.Max(maxX, coordinates.x);
                minY = Math.Min(minY, coordinates.y);
                maxY = Math.Max(maxY, coordinates.y);
            }
        }

        if (pool != null)
        {
            Dictionary<string, string> properties = GetProperties(layer);
            // With water over x 2..7 and y 1..4, the default centre is (4.5, 2.5) and the zoom is
            // GetZoomToFit(6, 4) = max(3, 4 × 9/16) = 3.
            pool.CameraPos = new Vector2(GetFloat(properties, "cameraX", (minX + maxX) / 2f), GetFloat(properties, "cameraY", (minY + maxY) / 2f));
            pool.CameraZoomLevel = GetFloat(properties, "cameraZoom", GetZoomToFit(maxX - minX + 1, maxY - minY + 1));
        }
    }

    void LoadObject(Level level, Pool pool, XmlElement tmxObject)
    {
        Dictionary<string, string> properties = GetProperties(tmxObject);
        string type = tmxObject.GetAttribute("type");
        Entity entity = GetEntity(type);

        string spriteName = tmxObject.GetAttribute("name");
        if (spriteName == string.Empty)
        {
            spriteName = type;
        }
        float x = GetFloat(tmxObject, "x", 0f);
        float y = GetFloat(tmxObject, "y", 0f);
        float w = GetFloat(tmxObject, "width", 1f);
        float h = GetFloat(tmxObject, "height", 1f);

        // Free decos keep their exact place instead of snapping to tiles. The rectangle's centre
        // is shifted so that tile centres fall on whole numbers and y counts up from the bottom:
        // with Height 8, x 2, y 2 and a 1 × 1 rectangle, the position is (2, 5). Flipping y
        // reverses the sense of rotation, hence the negated angle.
        if (type.StartsWith("Free"))
        {
            float scale = GetFloat(properties, "scale", 1f);
            FreeItem freeItem = new FreeItem(entity, spriteName,
                new Vector3(x + w / 2f - 0.5f, level.Height - 0.5f - (y + h / 2f), 0f), new Vector3(scale, scale, 1f),
                -GetFloat(tmxObject, "rotation", 0f), GetBool(properties, "flipX", false), GetBool(properties, "flipY", false));
            AddDeco(level, pool, freeItem);
            return;
        }

        // The rectangle covers the body on the grid; its Width x Height are given facing Up
        DirectionEnum direction = GetDirection(properties);
        int sizeX = (int)Math.Round(w);
        int sizeY = (int)Math.Round(h);
        bool isHorizontal = GameDataHelper.IsHorizontal(direction);
        // Tiled's y is the rectangle's top edge counted downward, so the lowest row is Height - y
        // - sizeY. For example, Height 8, y 2 and h 2 give row 4, with the body covering rows 4
        // and 5.
        TileCoordinates coordinates = new TileCoordinates((int)Math.Round(x), level.Height - (int)Math.Round(y) - sizeY);
        // For Left or Right, the grid extents are swapped back to the facing-Up size: a 3 × 1
        // rectangle facing Right gives Width 1 and Height 3.
        TiledItem item = new TiledItem(entity, spriteName, coordinates, isHorizontal ? sizeY : sizeX, isHorizontal ? sizeX : sizeY,
            direction, GetBool(properties, "flipped", false));
        item.SortingOrder = GetInt(properties, "order", 0);

        // The hero belongs to the level. Swimmers, objects, lines, corners and portals go through
        // the group's pool, and everything else is a deco of that pool, or of the level in the
        // "level" group.
        switch (entity.EntityType)
        {
            case EntityTypeEnum.Hero:
                level.Hero = LoadCharacter(item, properties, 0);
                break;
            case EntityTypeEnum.Swimmer:
                // NPC swimmers default to threat 1, and other swimmers (Emitter) to 0.
                pool.Characters.Add(LoadCharacter(item, properties, type.StartsWith("NPC") ? 1 : 0));
                break;
            case EntityTypeEnum.Object:
                PoolObject poolObject = new PoolObject(item);
                poolObject.LoadMovingValues(GetInt(properties, "movesPerTurn", GetDefaultNbMovesPerTurn(entity)), 0);
                pool.Items.Add(poolObject);
                break;
            case EntityTypeEnum.Line:
            case EntityTypeEnum.Corner:
                pool.Items.Add(item);
                break;
            case EntityTypeEnum.Portal:
                level.Portals.Add(new Portal(item, GetInt(properties, "portal", 0), GetInt(properties, "destination", 0), pool.Id));
                break;
            default:
                AddDeco(level, pool, item);
                break;
        }
    }

    /// <summary>
    /// Unset properties fall back to no skipped turns, the given threat, the prefab's default moves
    /// per turn, and receiving Molus effects.
    /// </summary>
    Character LoadCharacter(TiledItem item, Dictionary<string, string> properties, int threatLevelByDefault)
    {
        Character character = new Character(item);
        character.LoadCharacterValues(GetInt(properties, "skipTurns", 0), GetInt(properties, "threat", threatLevelByDefault));
        character.LoadMovingValues(GetInt(properties, "movesPerTurn", GetDefaultNbMovesPerTurn(item.Entity)), 0);
        character.LoadMolusEffectReceiverValues(GetBool(properties, "canReceiveMolus", true));
        return character;
    }

    void LoadGoals(Level level, Dictionary<string, string> properties)
    {
        // Goals are ordered by their number rather than by property name, so goal10 follows goal9
        // instead of goal1.
        foreach (KeyValuePair<string, string> property in properties.Where(p => p.Key.StartsWith("goal")).OrderBy(p => GetGoalIndex(p.Key)))
        {
            int index = GetGoalIndex(property.Key);
            // Splits at the first space only, into the uid and then the whole aim list.
            string[] uidAndAims = property.Value.Trim().Split(new char[] { ' ' }, 2);
            AimedGoal goal = new AimedGoal(index, int.Parse(uidAndAims[0], CultureInfo.InvariantCulture));
            string[] aims = uidAndAims.Length > 1 ? uidAndAims[1].Split(';') : new string[0];
            for (int i = 0; i < aims.Length; ++i)
            {
                string[] words = aims[i].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // A lone SwimOut word is a swim-out aim. Moves aims need four words and Object
                // aims need six.
                if (words.Length == 1 && words[0] == "SwimOut")
                {
                    goal.Aims.Add(new SwimOutAim());
                    continue;
                }

                // Enum.Parse is case-sensitive here, so the regulation word must match the enum
                // name exactly.
                AimRegulationTypeEnum regulation = (AimRegulationTypeEnum)Enum.Parse(typeof(AimRegulationTypeEnum), words[1]);
                int count = int.Parse(words[2], CultureInfo.InvariantCulture);
                if (words[0] == "Moves")
                {
                    // Aim ids are 1-based positions within the goal, and SwimOut aims count toward
                    // those positions too.
                    goal.Aims.Add(new MoveInputAim(i + 1, words[3], regulation, count));
                }
                else
                {
                    goal.Aims.Add(new ObjectRegulationAim(i + 1, words[3], regulation, count, words[4], words[5]));
                }
            }
            level.Goals.Add(goal);
        }
    }
    #endregion //Loading

    #region Helpers
    // Layer "poolN"
    Pool GetOrCreatePool(Level level, string name)
    {
        // The text after "pool" is the id: "pool2" gives pool 2, shared by the tile layer and the
        // object group of that name.
        int id = int.Parse(name.Substring(4), CultureInfo.InvariantCulture);
        Pool pool = level.GetPool(id);
        if (pool == null)
        {
            pool = new Pool(id, level.Width, level.Height);
            level.Pools.Add(pool);
        }
        return pool;
    }

    void AddDeco(Level level, Pool pool, BaseItem deco)
    {
        if (pool != null)
        {
            pool.Decos.Add(deco);
        }
        else
        {
            level.Decos.Add(deco);
        }
    }

    /// <summary>
    /// Tilesets are tried from the highest firstgid down, and the first one not above gid owns the
    /// tile; the local id is the difference. With firstgids 1 and 50, gid 53 is tile 3 of the
    /// second set.
    /// </summary>
    XmlElement GetTile(uint gid)
    {
        foreach (KeyValuePair<XmlElement, int> tileset in _tilesets.OrderByDescending(t => t.Value))
        {
            if (gid >= tileset.Value)
            {
                return tileset.Key.SelectSingleNode("tile[@id='" + (gid - tileset.Value) + "']") as XmlElement;
            }
        }
        return null;
    }

    // The entity of a PrefabLibrarySO field, one per item (a character's prefab may change)
    Entity GetEntity(string prefabName)
    {
        return new Entity((GameObject)_prefabFields[prefabName].GetValue(ScriptableObjectsManager.PrefabLibrary), GetEntityType(prefabName));
    }

    /// <summary>
    /// The checks run in this order and the first match wins; any other name, Free types included,
    /// is a decoration.
    /// </summary>
    static EntityTypeEnum GetEntityType(string prefabName)
    {
        if (prefabName.StartsWith("Water")) return EntityTypeEnum.Water;
        if (prefabName == "GroundPrefab" || prefabName == "UndergroundPrefab") return EntityTypeEnum.Ground;
        if (prefabName == "LadderPrefab" || prefabName == "PortalPrefab") return EntityTypeEnum.Portal;
        if (prefabName == "CornerPrefab") return EntityTypeEnum.Corner;
        if (prefabName == "LinePrefab") return EntityTypeEnum.Line;
        if (prefabName.StartsWith("Hero")) return EntityTypeEnum.Hero;
        if (prefabName.StartsWith("NPC") || prefabName.StartsWith("Emitter")) return EntityTypeEnum.Swimmer;
        if (prefabName == "FloatingObjectPrefab" || prefabName.StartsWith("Molus") || prefabName.StartsWith("MovingMolus") || prefabName.StartsWith("Momo")) return EntityTypeEnum.Object;
        return EntityTypeEnum.Decoration;
    }

    static int GetDefaultNbMovesPerTurn(Entity entity)
    {
        AbstractMoveableBaseBehaviour behaviour = entity.Prefab.GetComponent<AbstractMoveableBaseBehaviour>();
        // A prefab without a moveable behaviour moves once per turn by default.
        return behaviour != null ? behaviour.NbMovesPerTurnByDefault : 1;
    }

    static float GetZoomToFit(int nbTilesX, int nbTilesY)
    {
        // Takes the larger of what the height needs and what the width needs after conversion
        // through the aspect ratio: 16 × 6 tiles gives max(4, 9 × 9/16) = 5.0625.
        return Math.Max(nbTilesY / 2f + 1f, (nbTilesX / 2f + 1f) * CameraAspectRatio);
    }

    static int GetGoalIndex(string propertyName)
    {
        return int.Parse(propertyName.Substring(4), CultureInfo.InvariantCulture);
    }

    static Dictionary<string, string> GetProperties(XmlElement element)
    {
        Dictionary<string, string> properties = new Dictionary<string, string>();
        foreach (XmlElement property in element.SelectNodes("properties/property"))
        {
            // If a property name is repeated, the last value is kept.
            properties[property.GetAttribute("name")] = property.GetAttribute("value");
        }
        return properties;
    }

    static DirectionEnum GetDirection(Dictionary<string, string> properties)
    {
        return GetEnum(properties, "direction", DirectionEnum.Up);
    }

    static T GetEnum<T>(Dictionary<string, string> properties, string name, T defaultValue) where T : struct
    {
        string value;
        return properties.TryGetValue(name, out value) ? (T)Enum.Parse(typeof(T), value) : defaultValue;
    }

    static string GetString(Dictionary<string, string> properties, string name, string defaultValue)
    {
        string value;
        return properties.TryGetValue(name, out value) ? value : defaultValue;
    }

    static int GetInt(Dictionary<string, string> properties, string name, int defaultValue)
    {
        string value;
        return properties.TryGetValue(name, out value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
    }

    static float GetFloat(Dictionary<string, string> properties, string name, float defaultValue)
    {
        string value;
        return properties.TryGetValue(name, out value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
    }

    static bool GetBool(Dictionary<string, string> properties, string name, bool defaultValue)
    {
        string value;
        // bool.Parse accepts true and false in any letter case.
        return properties.TryGetValue(name, out value) ? bool.Parse(value) : defaultValue;
    }

    static int GetInt(XmlElement element, string name, int defaultValue)
    {
        // An absent attribute takes the default instead of failing the parse.
        return element.HasAttribute(name) ? int.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture) : defaultValue;
    }

    static float GetFloat(XmlElement element, string name, float defaultValue)
    {
        return element.HasAttribute(name) ? float.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture) : defaultValue;
    }
    #endregion //Helpers
}
