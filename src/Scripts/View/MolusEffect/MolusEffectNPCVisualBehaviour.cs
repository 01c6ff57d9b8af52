/*
 * NPC visual: once the base freeze has added the FrozenEffect, tints it with FrozenEffectColor.
 */
using UnityEngine;
using DG.Tweening;

public class MolusEffectNPCVisualBehaviour : AbstractMolusEffectReceiverBaseVisualBehaviour
{
    public override void ApplyVisualEffectFreezeOnReceiver(GameView gameView)
    {
        base.ApplyVisualEffectFreezeOnReceiver(gameView);

        _effectFreezeOnReceiver.Apply(FrozenEffectColor);
    }
}
