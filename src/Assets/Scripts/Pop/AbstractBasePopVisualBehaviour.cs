using DG.Tweening;
using UnityEngine;

// Pop of a pool's thing: hidden until the pool is entered, revealed, hidden again when the pool is left
public abstract class AbstractBasePopVisualBehaviour : MonoBehaviour
{
    private const float ENTER_POOL_DURATION = 1f;
    private const float EXIT_POOL_DURATION = 0.6f;

    public virtual void Init()
    {
        // Running fades are killed first, so a fade left over from an earlier visit cannot raise
        // alpha again after the reset.
        foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
        {
            spriteRenderer.DOKill();
            spriteRenderer.SetAlpha(0f);
        }
    }

    public virtual void AnimateOnEnterPool()
    {
        FadeTo(1f, ENTER_POOL_DURATION);
    }

    public virtual void AnimateOnExitPool()
    {
        FadeTo(0f, EXIT_POOL_DURATION);
    }

    private void FadeTo(float alpha, float duration)
    {
        // Renderers are fetched on each call, so sprites added after Init fade too; inactive
        // children are skipped.
        foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
        {
            // Killing the running fade lets enter and exit fades replace each other when pools
            // change quickly.
            spriteRenderer.DOKill();
            spriteRenderer.DOFade(alpha, duration);
        }
    }
}
