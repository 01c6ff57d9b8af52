/*
 * On apply, spawns an impact particle under the receiver sprite, shows the freeze visual and makes
 * the receiver skip LastForXTurns turns, forever when it is -1. On withdraw, removes the visual
 * before the base resets the skip offset.
 */
using UnityEngine;

public class MolusEffectFreezeBehaviour : AbstractMolusEffectBaseBehaviour
{
    public override void Apply(bool receiverIsMoving, GameView gameView)
    {
        base.Apply(receiverIsMoving, gameView);

        Instantiate(ScriptableObjectsManager.PrefabLibrary.ImpactParticleSystem,
            Receiver.MolusEffectReceiverVisualBehaviour.ReceiverSprite.transform, false);

        Receiver.MolusEffectReceiverVisualBehaviour.ApplyVisualEffectFreezeOnReceiver(gameView);

        UpdateReceiverSkipXTurns(LastForXTurns);
    }

    public override void Withdraw()
    {
        Receiver.MolusEffectReceiverVisualBehaviour.WithdrawVisualEffectFreezeFromReceiver();

        base.Withdraw();
    }
}
