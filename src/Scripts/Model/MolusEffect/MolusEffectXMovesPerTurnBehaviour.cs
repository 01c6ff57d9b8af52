/*
 * Temporarily sets the receiver's moves-per-turn count to this effect's own value. Apply saves the
 * receiver's current count in a serialized backup field, writes the new count and shows the speed
 * visual. Withdraw removes the visual and writes the saved count back, so it relies on Apply
 * having run first.
 */
using System;
using UnityEngine;

public class MolusEffectXMovesPerTurnBehaviour : AbstractMolusEffectBaseBehaviour
{
    public int NbMovesPerTurn;
    [HideInInspector, SerializeField]
    private int _backupReceiverNbMovesPerTurn;

    protected override void CheckRulesConsistency()
    {
        base.CheckRulesConsistency();

        // The accepted range is 2 to 9 inclusive, so a value of 1 or 10 throws.
        if (NbMovesPerTurn< 2 || NbMovesPerTurn > 9)
        {
            throw new Exception("RULE CONSISTENCY VIOLATION : A MolusEffectXMovesPerTurnBehaviour cannot have less than 2 moves and more then 9 moves per turn. Incriminated :" + gameObject.name);
        }
    }

    protected override void SetupPropertiesFromMolus(MolusBaseBehaviour molus)
    {
        base.SetupPropertiesFromMolus(molus);
        // Copies the count from the source molus's effect; the cast throws if that effect is of
        // another type.
        NbMovesPerTurn = ((MolusEffectXMovesPerTurnBehaviour)molus.MolusEffectBehaviour).NbMovesPerTurn;
    }

    public override void Apply(bool receiverIsMoving, GameView gameView)
    {
        base.Apply(receiverIsMoving, gameView);

        _backupReceiverNbMovesPerTurn = Receiver.NbMovesPerTurn;
        UpdateReceiverNbMovesPerTurn(NbMovesPerTurn, false);

        Receiver.MolusEffectReceiverVisualBehaviour.ApplyVisualEffectSpeedOnReceiver(gameView);
    }

    public override void Withdraw()
    {
        Receiver.MolusEffectReceiverVisualBehaviour.WithdrawVisualEffectSpeedFromReceiver();

        UpdateReceiverNbMovesPerTurn(_backupReceiverNbMovesPerTurn, false);

        base.Withdraw();
    }
}
