/*
 * Asset collecting prefab references under inspector headers: particle systems and trails,
 * decoration, ground and water, signs, hero, NPCs, emitters, several Molus groups, water shades,
 * tutorial arrows and a test badge. It has no methods and only stores the references assigned in
 * the inspector. Any code that instantiates these prefabs through the asset therefore depends on
 * each field being set on it.
 */
using System;
using UnityEngine;

[Serializable]
public class PrefabLibrarySO : ScriptableObject
{
    [Header("Particle Systems")]
    public GameObject DrownParticleSystem;
    public GameObject FightParticleSystem;
    public GameObject SpeedParticleSystem;
    public GameObject RicochetParticleSystem;
    public GameObject ImpactParticleSystem;
    public GameObject SplashParticleSystem;
    public GameObject ThrowableDefaultTrail;
    public GameObject ThrowableSmallTrail;

    [Header("Decoration")]
    public GameObject TiledDecoPrefab;
    public GameObject TiledDecoShadowPrefab;
    public GameObject TiledDecoWindPrefab;
    public GameObject TiledDecoSoftWindPrefab;
    public GameObject TiledShadowOnWaterPrefab;
    public GameObject FreeDecoPrefab;
    public GameObject FreeDecoShadowPrefab;
    public GameObject FreeDecoWindPrefab;
    public GameObject FreeDecoSoftWindPrefab;
    public GameObject CampfirePrefab;
    public GameObject BBQPrefab;

    [Header("Ground & Water")]
    public GameObject GroundPrefab;
    public GameObject UndergroundPrefab;
    public GameObject WaterPool1Prefab;
    public GameObject WaterPool2Prefab;
    public GameObject WaterRiverPrefab;
    public GameObject WaterSeaPrefab;

    [Header("Signs")]
    public GameObject LadderPrefab;
    public GameObject PortalPrefab;
    public GameObject CornerPrefab;
    public GameObject LinePrefab;

    [Header("Hero")]
    public GameObject HeroPrefab;
    public GameObject Hero1x2OnPoolBoardPrefab;
    public GameObject Hero1x2OnKayakPrefab;
    public GameObject Hero2x1OnPoolNoodlePrefab;

    [Header("NPC")]
    public GameObject NPCBreastStrokePrefab;
    public GameObject NPCBackStrokePrefab;
    public GameObject NPCPlungerPrefab;
    public GameObject NPCBomberBoyPrefab;
    public GameObject NPCStaticPrefab;
    public GameObject NPCLiloPrefab;
    public GameObject NPC1x2OnPoolBoardPrefab;
    public GameObject NPC1x2OnKayakPrefab;
    public GameObject NPC2x1OnPoolNoodlePrefab;

    [Header("Emitter")]
    public GameObject EmitterRicochetManPrefab;
    public GameObject EmitterBoomerangManPrefab;
    public GameObject EmitterFisherManPrefab;
    public GameObject EmitterCrabPrefab;
    public GameObject EmitterSeaWavePrefab;
    public GameObject EmitterFishPrefab;
    public GameObject EmitterDraughtPrefab;

    [Header("Floating Object")]
    public GameObject FloatingObjectPrefab;

    [Header("Molus")]
    public GameObject Molus2MovePerTurnPrefab;
    public GameObject MolusHalfFreezePrefab;
    public GameObject MolusFreezeOncePrefab;
    public GameObject MolusFreezePrefab;
    public GameObject MolusPermaFreezePrefab;

    [Header("Molus Target")]
    public GameObject MolusTargetFreezePrefab;
    public GameObject MolusTargetPermaFreezePrefab;
    public GameObject MolusTargetDipNetPrefab;
    public GameObject MolusTargetWaterGunPrefab;

    [Header("Molus Equipment")]
    public GameObject MolusSize1x2PoolBoardPrefab;
    public GameObject MolusSize1x2KayakPrefab;
    public GameObject MolusSize2x1PoolNoodlePrefab;

    [Header("Moving Molus")]
    public GameObject MovingMolusFishPrefab;
    public GameObject MovingMolusDraughtPrefab;
    public GameObject MovingMolusCrabPrefab;
    public GameObject MovingMolusJellyPrefab;
    public GameObject MovingMolusSeaWavePrefab;

    [Header("Emitted Only Molus")]
    public GameObject MomoBomberBoyWavePrefab;
    public GameObject MovingMolusRicochetStonePrefab;
    public GameObject MovingMolusBoomerangPrefab;
    public GameObject MovingMolusHookPrefab;

    [Header("Water shades")]
    public GameObject WaterCircleShade;

    [Header("Tutorial")]
    public GameObject TutorialArrow;
    public GameObject MolusTutorialArrow;

    [Header("Test")]
    public GameObject BadgeWithFontPrefab;
}
