/*
 * Value sets shared across gameplay: goals and their triggers, emitter states and looping, input
 * and board modes, directions, entity and ground kinds, layers, results and save settings. Apart
 * from DirectionEnum, every enum takes implicit values in declaration order starting at zero, so
 * inserting a member shifts the numbers of the members after it.
 */
using System;

public enum BounceBackTypeEnum {
        None,
        BounceBackAndGetDestroyed,
        BounceBackAndWait
}

public enum AimTypeEnum {
    SwimOut,
    PoolObjectRegulation,
    LessThanXMoves
}

public enum LevelEnvironmentEnum {
    SwimmingPool,
    River,
    Sea
}

public enum AimRegulationTypeEnum {
    Forbidden,
    Mandatory
}

public enum InputControllerEnum {
    Mouse,
    Keyboard,
    Joystick,
    Touch
}

public enum AchievementEnum{
    Chapter_I,
    Chapter_II,
    Chapter_III,
    Chapter_IV,
    Chapter_V,
    Chapter_VI,
    Chapter_VII,
    Objectives_50,
    Objectives_100,
    Objectives_150
}

public enum GoalCompletionEnum {
    Unknown,
    Completed,
    WillFail,
    WillSucceed
};

public enum AimedGoalCompletionTriggerEnum {
    PoolObjectDepop,
    PoolObjectActivated,
    NbMoveInputsUpdate
};

public enum AimStatusUpdateOnTriggerEnum {
    NoUpdate,
    HasJustSucceed,
    HasJustFailed
}

public enum AssetBundleVariantSettingEnum {
    Auto,
    ForceHD,
    ForceSD
}

public enum BoardInputModeEnum {
    ListenToMoveHero,
    ListenToTarget,
    ListenToMoveMolusSelection
}

public enum DirectionComparisonEnum {
    Same,
    Reverse,
    ClockWise,
    CounterClockWise
}

/// <summary>
/// Each cardinal direction is a single bit, and each diagonal is two bits ORed together; for
/// example, UpRight is 4 | 2 = 6. None is 0, so a masked test that shares no bit gives None. The
/// largest value is 10, so the byte base type holds all of them.
/// </summary>
[Flags]
public enum DirectionEnum : byte {
    None = 0,
    Left = 1,
    Right = 2,
    Up = 4,
    Down = 8,
    UpRight = Up | Right,
    UpLeft = Up | Left,
    DownRight = Down | Right,
    DownLeft = Down | Left
}

public enum EmitterBaseStateEnum {
    PreparingToEmit,
    WillEmit,
    IsEmitting,
    WaitingForDepop,
    EmittedIsDepopping,
    EmittedIsSelfDepopping,
    Stopped
}

public enum EmitterLoopingModeEnum {
    StopAfterEmission,
    LoopAfterEmission,
    StopAfterAnyDepop,
    LoopAfterAnyDepop,
    LoopAfterEmittedSelfDepopOnly
}

public enum EntityTypeEnum {
    Water,
    Ground,
    Decoration,
    Swimmer,
    Object,
    Corner,
    Line,
    Hero,
    Portal
}

public enum GroundTypeEnum {
    Unknown,
    RaisedGround,
    WildWater,
    WaterFloor
}

public enum HeroSpecificMolusActivationModeEnum {
    None,
    ThrowOnTargets,
    ChangeEquipmentPrefab
}

public enum MolusActivationTriggerEnum {
    ByPlayerManualActivation,
    OnEncounterHeroOnly,
    OnEncounterNPCOnly,
    OnEncounterAnyCharacter
}

public enum NPCBomberBoyStateEnum {
    Swimming,
    WillJump,
    WillBomb,
    WillSwimBack,
    GettingOut
}

public enum PathFindingOnObstacleEnum {
    Stop,
    Force,
    AttemptNewDirection
}

public enum PlungerStateEnum {
    Swimming,
    WillPlung,
    GettingOut
}

/// <summary>
/// GameView.GetLayerTransform maps each of these to its own layer object.
/// </summary>
public enum PoolLayerEnum {
    Water,
    Level,
    Pool,
    SelectableTiles,
    CheckPoint
}

public enum PoolObjectDepopTypeEnum {
    Dump,
    EncounterNPC,
    EncounterHero,
    SelfRequest
}

public enum ResultEnum {
    Won,
    Lost
}

public enum SaveGameContainer {
    File,
    PlayerPrefs
}

public enum SaveGameFormat {
    Binary,
    Json
}

public enum SizeChangeMolusEffectTypeEnum {
    Size1x2PoolBoard,
    Size1x2Kayak,
    Size2x1PoolNoodle
}

public enum TargettableAreaShapeEnum {
    Circle,
    Square,
    Cross,
    DirectionLine,
    SideLine
}

public enum WaitingActionTypeEnum {
    MoveHero,
    ManualMolusActivation
}
