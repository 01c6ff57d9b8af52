/*
 * Freezes the receiver so it moves only once every MoveEveryXTurns turns. Each freeze sets a skip
 * of MoveEveryXTurns - 1 turns and resets a counter that the per-turn countdown advances. The
 * counter also decides when the base countdown may lower the remaining turns.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class MolusEffectAlternateFreezeBehaviour : AbstractMolusEffectBaseBehaviour
{
    public ushort MoveEveryXTurns;
    [HideInInspector, SerializeField]
    private int _currentMoveCounter = 0;

    protected override void CheckRulesConsistency()
    {
        base.CheckRulesConsistency();

        if (MoveEveryXTurns < 2 || MoveEveryXTurns > 9)
        {
            throw new Exception("RULE CONSISTENCY VIOLATION : A MolusEffectAlternateFreezeBehaviour cannot move less than every 2 turns and more then every 9 turns. Incriminated :" + gameObject.name);
        }
    }

    protected override void SetupPropertiesFromMolus(MolusBaseBehaviour molus)
    {
        base.SetupPropertiesFromMolus(molus);
        MoveEveryXTurns = ((MolusEffectAlternateFreezeBehaviour)molus.MolusEffectBehaviour).MoveEveryXTurns;
    }

    public override void Apply(bool receiverIsMoving, GameView gameView)
    {
        base.Apply(receiverIsMoving, gameView);

        ApplyFreezeForXTurns();
    }

    public override void CountDownFromRemainingTurns()
    {
        if (!HasEffectJustAppliedWithinReceiverTurn)
        {
            _currentMoveCounter++;

            if (_currentMoveCounter >= MoveEveryXTurns)
            {
                ApplyFreezeForXTurns();
            }
            
            // With MoveEveryXTurns = 3, the counter goes 1 (decrement skipped), then 2 (decrement
            // allowed), then 3, which refreezes and resets it to 0 (decrement skipped). So
            // remaining turns drop once per cycle.
            if (_currentMoveCounter != MoveEveryXTurns - 1)
            {
                DoNotCountDownNextTurnFromRemainingTurns = true;
            }
        }

        base.CountDownFromRemainingTurns();
    }

    private void ApplyFreezeForXTurns()
    {
        _currentMoveCounter = 0;
        UpdateReceiverSkipXTurns(MoveEveryXTurns - 1);
    }
}
