/*
 * Splits the molus effect receiver in two: the restricted interface exposes moves per turn, the
 * prefab and the visual behaviour and allows prefab replacement, and the full one adds turn
 * skipping and changes to moves per turn.
 */
using UnityEngine;

public interface IMolusEffectReceiver : IMolusEffectReceiverRestricted {
    // functionality overload
    void UpdateSkipXTurnsMolusEffectOffset(int nbTurnsToSkip);
    void ForceSkipTurnsForever();
    void UpdateNbMovesPerTurn(int NbMovesPerTurn);
}

public interface IMolusEffectReceiverRestricted  {
    int NbMovesPerTurn { get; }
    GameObject Prefab { get; }
    AbstractMolusEffectReceiverBaseVisualBehaviour MolusEffectReceiverVisualBehaviour { get; }

    bool DoNotCountDownNextTurnFromSkipXTurnsMolusOffset { set; }
    void UpdatePrefab(GameObject prefab);
    void UpdatePrefabAtNewCoordinatesAndDirection(GameObject prefab, TileCoordinates coordinates, DirectionEnum direction);
}
