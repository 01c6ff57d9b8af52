/*
 * Goal contract: it updates its status from a trigger and a pool object, and it clones itself.
 */
using UnityEngine;

public interface IAim {
    int Index { get; }
    string SpriteName { get; }

    AimStatusUpdateOnTriggerEnum UpdateOnTrigger(AimedGoalCompletionTriggerEnum checkTrigger, PoolObjectController poolObject);

    IAim Clone();
}
