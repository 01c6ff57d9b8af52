/*
 * Hero visual: holds the prefabs the size-change effect picks for each shape, and tints the frozen
 * hero with FrozenEffectColor after the base freeze adds the component.
 */
using UnityEngine;
using DG.Tweening;

public class MolusEffectHeroVisualBehaviour : AbstractMolusEffectReceiverBaseVisualBehaviour
{

    [Header("Size 1x2 MolusEffect")]
    public GameObject OnPoolBoardPrefab;
    public GameObject OnKayakPrefab;

    [Header("Size 2x1 MolusEffect")]
    public GameObject PoolNoodlePrefab;

    protected override void CheckRulesConsistency()
    {
        base.CheckRulesConsistency();
    }

    public override void ApplyVisualEffectFreezeOnReceiver(GameView gameView)
    {
        base.ApplyVisualEffectFreezeOnReceiver(gameView);

        _effectFreezeOnReceiver.Apply(FrozenEffectColor);
    }
}
