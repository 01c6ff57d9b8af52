using UnityEngine;

// The NPC prefabs of the library as their Unity prefabs hold them: swimmers, static NPCs, plunger, bomber boy and emitters,
// with the badge they show their turns to wait on. The emitters' moving moluses come from the objects' builder (run before).
public static class NPCPrefabsBuilder
{
    private const PathFindingOnObstacleEnum Force = PathFindingOnObstacleEnum.Force;
    private const PathFindingOnObstacleEnum Turn = PathFindingOnObstacleEnum.AttemptNewDirection;

    public static void Fill(PrefabLibrarySO library)
    {
        library.BadgeWithFontPrefab = Badge();

        library.NPCBreastStrokePrefab = Swimmer("NPCBreastStrokePrefab", 1, 1);
        library.NPCBackStrokePrefab = Swimmer("NPCBackStrokePrefab", 1, 1);
        library.NPCLiloPrefab = Swimmer("NPCLiloPrefab", 1, 1);
        library.NPC1x2OnKayakPrefab = Swimmer("NPC1x2OnKayakPrefab", 1, 2);
        library.NPCStaticPrefab = NPC("NPCStaticPrefab", 1, 1);
        // standing in the water, it ripples now and then
        library.NPCStaticPrefab.GetComponent<WaterShadesController>().Autorun = true;

        // Plunges straight over corners, lines and obstacles, and is forced out at the far border
        GameObject plunger = NPC("NPCPlungerPrefab", 1, 1, 0, 0, 2);
        BuildHelper.SetField(Moveable<MoveableNPCPlungerBehaviour>(plunger, Force, Force, Force), "_ignoreCorners", true);
        library.NPCPlungerPrefab = plunger;

        // Sequence 2: jumping in and getting out
        GameObject bomberBoy = NPC("NPCBomberBoyPrefab", 1, 1, 0, 0, 2, 2);
        Moveable<MoveableNPCBomberBoyBehaviour>(bomberBoy, Force, Force, Force).NbMovesPerTurnByDefault = 2;
        library.NPCBomberBoyPrefab = bomberBoy;

        library.EmitterRicochetManPrefab = Emitter("EmitterRicochetManPrefab", library.MovingMolusRicochetStonePrefab, "Molus_RicochetStone", EmitterLoopingModeEnum.LoopAfterAnyDepop, 1);
        library.EmitterBoomerangManPrefab = Emitter("EmitterBoomerangManPrefab", library.MovingMolusBoomerangPrefab, "Molus_Boomerang", EmitterLoopingModeEnum.LoopAfterEmittedSelfDepopOnly, 1);
        library.EmitterFisherManPrefab = Emitter("EmitterFisherManPrefab", library.MovingMolusHookPrefab, "Molus_Hook", EmitterLoopingModeEnum.LoopAfterAnyDepop, 2);
        library.EmitterCrabPrefab = Emitter("EmitterCrabPrefab", library.MovingMolusCrabPrefab, "Molus_Crab", EmitterLoopingModeEnum.LoopAfterEmittedSelfDepopOnly, 2);
        library.EmitterSeaWavePrefab = Emitter("EmitterSeaWavePrefab", library.MovingMolusSeaWavePrefab, "Molus_SeaWave", EmitterLoopingModeEnum.LoopAfterEmission, 3);
        library.EmitterFishPrefab = Emitter("EmitterFishPrefab", library.MovingMolusFishPrefab, "Molus_Fish", EmitterLoopingModeEnum.LoopAfterEmission, 2);
        library.EmitterDraughtPrefab = Emitter("EmitterDraughtPrefab", library.MovingMolusDraughtPrefab, "Molus_Draught", EmitterLoopingModeEnum.StopAfterEmission, 1);
    }

    // The turns to wait, top right of the character
    private static GameObject Badge()
    {
        GameObject badge = EngineHost.NewPrefab("BadgeWithFontPrefab");
        BuildHelper.SpriteChild(badge, "Badge");
        BuildHelper.Add<TextMesh>(badge, "Text").gameObject.AddComponent<MeshRenderer>();
        return badge;
    }

    // Swims straight on, turning at borders, corners, lines and static NPCs
    private static GameObject Swimmer(string name, int width, int height)
    {
        GameObject swimmer = NPC(name, width, height, 0, 0);
        Moveable<MoveableNPCBehaviour>(swimmer, Turn, Turn, Turn);
        return swimmer;
    }

    // Pop, badge, molus effects on its "Sprites" child (frames: their sequences), water shades
    private static GameObject NPC(string name, int width, int height, params int[] frameSequences)
    {
        return BuildHelper.CharacterPrefab<MolusEffectNPCVisualBehaviour>(name, width, height, frameSequences);
    }

    private static T Moveable<T>(GameObject character, PathFindingOnObstacleEnum onOutOfPool, PathFindingOnObstacleEnum onLines, PathFindingOnObstacleEnum onStaticCharacters) where T : MoveableNPCBehaviour
    {
        T moveable = character.AddComponent<T>();
        BuildHelper.SetField(moveable, "_onOutOfPool", onOutOfPool);
        BuildHelper.SetField(moveable, "_onLines", onLines);
        BuildHelper.SetField(moveable, "_onStaticCharacters", onStaticCharacters);
        character.AddComponent<PathFindingStraightBehaviour>();
        return moveable;
    }

    // On the border: frame 1 announces the emission, frame 0 emits
    private static GameObject Emitter(string name, GameObject emittedPrefab, string emittedSpriteName, EmitterLoopingModeEnum loopingMode, int nbTurnsBeforeLooping)
    {
        GameObject emitter = EngineHost.NewPrefab(name);
        BuildHelper.FramesChild(emitter, name, 0, 0);
        emitter.AddComponent<CharacterBasePopVisualBehaviour>();
        emitter.AddComponent<CharacterBadgeController>();
        NPCEmitterBehaviour emitterBehaviour = emitter.AddComponent<NPCEmitterBehaviour>();
        emitterBehaviour.EmittedPrefab = emittedPrefab;
        emitterBehaviour.EmittedSpriteName = emittedSpriteName;
        emitterBehaviour.LoopingMode = loopingMode;
        emitterBehaviour.NbTurnsBeforeLooping = nbTurnsBeforeLooping;
        return emitter;
    }
}
