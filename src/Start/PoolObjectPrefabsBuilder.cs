/*
 * Fills the prefab library's floating object and molus entries. Every prefab starts from the same
 * base: a placeholder sprite, a pop visual, and water shades with their container child. A molus
 * component with an activation trigger is layered on top, then effects with a duration in turns.
 * Moving moluses also get a freeze effect and a movement behaviour. Fill reads the library's hero
 * prefabs, so they must already be set. The moving moluses it stores are read later by the emitter
 * builder.
 */
using UnityEngine;

// The floating objects' and moluses' prefabs as the project holds them: the sprite (the bag icon), the pop, the ripples,
// the molus settings and effect and, for moving moluses, their movement. Equipment moluses use the library's hero prefabs.
public static class PoolObjectPrefabsBuilder
{
    public static void Fill(PrefabLibrarySO library)
    {
        // The floating object is the bare base, with no molus or effect.
        library.FloatingObjectPrefab = Prefab<FloatingObjectPopVisualBehaviour>("FloatingObjectPrefab");

        // Effects on the swimmer who meets them
        MolusEffectXMovesPerTurnBehaviour twoMoves = Effect<MolusEffectXMovesPerTurnBehaviour>(Encounter("Molus2MovePerTurnPrefab"), 3);
        // Two moves per turn, for 3 turns.
        twoMoves.NbMovesPerTurn = 2;
        library.Molus2MovePerTurnPrefab = twoMoves.gameObject;
        MolusEffectAlternateFreezeBehaviour halfFreeze = Effect<MolusEffectAlternateFreezeBehaviour>(Encounter("MolusHalfFreezePrefab"), 4);
        // Moves every 2nd turn, for 4 turns.
        halfFreeze.MoveEveryXTurns = 2;
        library.MolusHalfFreezePrefab = halfFreeze.gameObject;
        library.MolusFreezeOncePrefab = Effect<MolusEffectFreezeBehaviour>(Encounter("MolusFreezeOncePrefab"), 1).gameObject;
        library.MolusFreezePrefab = Effect<MolusEffectFreezeBehaviour>(Encounter("MolusFreezePrefab"), 3).gameObject;
        // The three freeze encounters differ only in the turn count passed to Effect.
        library.MolusPermaFreezePrefab = Effect<MolusEffectFreezeBehaviour>(Encounter("MolusPermaFreezePrefab"), -1).gameObject;

        // Into the bag, thrown by the hero; the water gun shoots three times
        library.MolusTargetFreezePrefab = Effect<MolusEffectFreezeBehaviour>(Throwable<MolusBaseBehaviour>("MolusTargetFreezePrefab", TargettableAreaShapeEnum.Square, 2), 3).gameObject;
        library.MolusTargetPermaFreezePrefab = Effect<MolusEffectFreezeBehaviour>(Throwable<MolusBaseBehaviour>("MolusTargetPermaFreezePrefab", TargettableAreaShapeEnum.Circle, 2), -1).gameObject;
        // The dip net uses its own molus type, a radius of 1 and a freeze of 2 turns.
        library.MolusTargetDipNetPrefab = Effect<MolusEffectFreezeBehaviour>(Throwable<MolusDipnetBehaviour>("MolusTargetDipNetPrefab", TargettableAreaShapeEnum.Square, 1), 2).gameObject;
        MolusBaseBehaviour waterGun = Throwable<MolusWaterGunBehaviour>("MolusTargetWaterGunPrefab", TargettableAreaShapeEnum.DirectionLine, 3);
        // Set on the molus; the freeze effect added next sits on the same object, so the order of
        // these two steps does not matter.
        waterGun.NumberOfActivation = 3;
        library.MolusTargetWaterGunPrefab = Effect<MolusEffectFreezeBehaviour>(waterGun, 1).gameObject;

        // Equipment, on the molus's tiles: the board and the kayak for good, the noodle for 3 turns
        library.MolusSize1x2PoolBoardPrefab = Equipment("MolusSize1x2PoolBoardPrefab", library.Hero1x2OnPoolBoardPrefab);
        library.MolusSize1x2KayakPrefab = Equipment("MolusSize1x2KayakPrefab", library.Hero1x2OnKayakPrefab);
        // Not built through Equipment: it changes the hero's size through an effect lasting 3
        // turns instead of swapping the hero prefab.
        MolusBaseBehaviour noodle = Molus<MolusBaseBehaviour, MolusPopVisualBehaviour>("MolusSize2x1PoolNoodlePrefab", MolusActivationTriggerEnum.OnEncounterHeroOnly);
        Effect<MolusEffectSizeChangedBehaviour>(noodle, 3).SizeChangedType = SizeChangeMolusEffectTypeEnum.Size2x1PoolNoodle;
        library.MolusSize2x1PoolNoodlePrefab = noodle.gameObject;

        // Moving moluses freeze whoever they hit (the draught carries: 2 moves a turn for 2 turns);
        // they leave the pool at its border unless said otherwise
        library.MovingMolusFishPrefab = Moving<MoveableMolusFishBehaviour, MovingMolusPopVisualBehaviour>("MovingMolusFishPrefab", 2).gameObject;
        // Built by hand rather than through Moving, because it carries instead of freezing and
        // uses its own pop visual.
        MolusBaseBehaviour draught = Molus<MolusBaseBehaviour, DraughPopVisualBehaviour>("MovingMolusDraughtPrefab", MolusActivationTriggerEnum.OnEncounterAnyCharacter);
        Effect<MolusEffectXMovesPerTurnBehaviour>(draught, 2).NbMovesPerTurn = 2;
        // Disappears after 4 moves.
        draught.gameObject.AddComponent<MoveableMolusDraughtBehaviour>().DepopAfterXMoves = 4;
        library.MovingMolusDraughtPrefab = draught.gameObject;
        MoveableMolusCrabBehaviour crab = Moving<MoveableMolusCrabBehaviour, MovingMolusPopVisualBehaviour>("MovingMolusCrabPrefab", 1);
        // The field is private, so it is set by reflection, searching base types until one
        // declares it.
        BuildHelper.SetField(crab, "_onOutOfPool", PathFindingOnObstacleEnum.Force);
        library.MovingMolusCrabPrefab = crab.gameObject;
        MoveableMolusJellyfishBehaviour jelly = Moving<MoveableMolusJellyfishBehaviour, MovingMolusPopVisualBehaviour>("MovingMolusJellyPrefab", 2);
        // Gives the jellyfish the zigzag step next to its movement behaviour.
        jelly.gameObject.AddComponent<PathFinding1x1DiagonalBehaviour>();
        BuildHelper.SetField(jelly, "_ignoreCorners", true);
        BuildHelper.SetField(jelly, "_onLines", PathFindingOnObstacleEnum.Force);
        library.MovingMolusJellyPrefab = jelly.gameObject;
        MoveableMolusSeaWaveBehaviour seaWave = Moving<MoveableMolusSeaWaveBehaviour, MovingMolusPopVisualBehaviour>("MovingMolusSeaWavePrefab", 1);
        // The sea wave does not ignore ground types, and it is forced onto wild water ground
        // instead of turning.
        BuildHelper.SetField(seaWave, "IgnoreGroundType", false);
        BuildHelper.SetField(seaWave, "_onWildWaterGround", PathFindingOnObstacleEnum.Force);
        library.MovingMolusSeaWavePrefab = seaWave.gameObject;

        // Emitted only
        MoveableDepopablePoolObjectBehaviour wave = Moving<MoveableDepopablePoolObjectBehaviour, MovingMolusPopVisualBehaviour>("MomoBomberBoyWavePrefab", 1);
        // Disappears after 2 moves.
        wave.DepopAfterXMoves = 2;
        library.MomoBomberBoyWavePrefab = wave.gameObject;
        MoveableMolusRicochetBehaviour stone = Moving<MoveableMolusRicochetBehaviour, RicochetPopVisualBehaviour>("MovingMolusRicochetStonePrefab", 2);
        stone.DepopAfterXMoves = 6;
        // 6 moves at 3 per turn last 2 turns when every move is made.
        stone.NbMovesPerTurnByDefault = 3;
        library.MovingMolusRicochetStonePrefab = stone.gameObject;
        MoveableMolusBoomerangBehaviour boomerang = Moving<MoveableMolusBoomerangBehaviour, BoomerangPopVisualBehaviour>("MovingMolusBoomerangPrefab", 2);
        boomerang.IsPoolAware = false;
        boomerang.DepopAfterXMoves = 13;
        // 13 moves at 2 per turn last 7 turns when every move is made, the last turn using one
        // move.
        boomerang.NbMovesPerTurnByDefault = 2;
        library.MovingMolusBoomerangPrefab = boomerang.gameObject;
        // Landed, the hook is a molus the hero throws: the molus pop keeps it shaking until then
        MolusBaseBehaviour hook = Molus<MolusHookBehaviour, MolusPopVisualBehaviour>("MovingMolusHookPrefab", MolusActivationTriggerEnum.OnEncounterAnyCharacter);
        Effect<MolusEffectFreezeBehaviour>(hook, 2);
        hook.gameObject.AddComponent<MoveableMolusHookBehaviour>().IsPoolAware = false;
        library.MovingMolusHookPrefab = hook.gameObject;
    }

    #region Helpers

    private static GameObject Prefab<TPop>(string name) where TPop : AbstractPoolObjectPopVisualBehaviour
    {
        GameObject prefab = EngineHost.NewPrefab(name);
        prefab.AddComponent<SpriteRenderer>().sprite = BuildHelper.Blank(name);
        prefab.AddComponent<TPop>();
        // The container child is created here and handed to the shades controller.
        prefab.AddComponent<WaterShadesController>().ShadesContainer = BuildHelper.Child(prefab, "ShadesContainer");
        return prefab;
    }

    private static MolusBaseBehaviour Molus<TMolus, TPop>(string name, MolusActivationTriggerEnum trigger) where TMolus : MolusBaseBehaviour where TPop : AbstractPoolObjectPopVisualBehaviour
    {
        // AddComponent returns the concrete molus type, which is stored through its base type so
        // every helper can use it.
        MolusBaseBehaviour molus = Prefab<TPop>(name).AddComponent<TMolus>();
        molus.ActivationTrigger = trigger;
        return molus;
    }

    private static MolusBaseBehaviour Encounter(string name)
    {
        return Molus<MolusBaseBehaviour, MolusPopVisualBehaviour>(name, MolusActivationTriggerEnum.OnEncounterAnyCharacter);
    }

    private static MolusBaseBehaviour Throwable<TMolus>(string name, TargettableAreaShapeEnum shape, ushort radius) where TMolus : MolusBaseBehaviour
    {
        // Manual activation only, with the hero throwing it on targets inside the shape and
        // radius.
        MolusBaseBehaviour molus = Molus<TMolus, MolusPopVisualBehaviour>(name, MolusActivationTriggerEnum.ByPlayerManualActivation);
        molus.HeroSpecificActivationMode = HeroSpecificMolusActivationModeEnum.ThrowOnTargets;
        molus.TargettableAreaShape = shape;
        molus.Radius = radius;
        return molus;
    }

    private static GameObject Equipment(string name, GameObject heroPrefab)
    {
        // Only the hero triggers it, and it swaps the hero's prefab for heroPrefab.
        MolusBaseBehaviour molus = Molus<MolusBaseBehaviour, MolusPopVisualBehaviour>(name, MolusActivationTriggerEnum.OnEncounterHeroOnly);
        molus.HeroSpecificActivationMode = HeroSpecificMolusActivationModeEnum.ChangeEquipmentPrefab;
        molus.NewHeroPrefab = heroPrefab;
        return molus.gameObject;
    }

    private static TEffect Effect<TEffect>(MolusBaseBehaviour molus, int lastForXTurns) where TEffect : AbstractMolusEffectBaseBehaviour
    {
        // Returned as its own type so callers can set fields beyond the duration.
        TEffect effect = molus.gameObject.AddComponent<TEffect>();
        effect.LastForXTurns = lastForXTurns;
        return effect;
    }

    private static TMove Moving<TMove, TPop>(string name, int freezeTurns) where TMove : MoveablePoolObjectBehaviour where TPop : AbstractPoolObjectPopVisualBehaviour
    {
        MolusBaseBehaviour molus = Molus<MolusBaseBehaviour, TPop>(name, MolusActivationTriggerEnum.OnEncounterAnyCharacter);
        // Every moving molus freezes the character it meets for freezeTurns turns, added before
        // the movement behaviour.
        Effect<MolusEffectFreezeBehaviour>(molus, freezeTurns);
        return molus.gameObject.AddComponent<TMove>();
    }

    #endregion
}
