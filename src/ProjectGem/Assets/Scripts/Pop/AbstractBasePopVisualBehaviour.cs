using DG.Tweening;
using UnityEngine;

// Pop of a pool's thing: hidden until the pool is entered, revealed, hidden again when the pool is left
public abstract class AbstractBasePopVisualBehaviour : MonoBehaviour
{
    public float EnterPoolDuration = 1f;
    public float ExitPoolDuration = 0.6f;

    public virtual void Init()
    {
        foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
        {
            spriteRenderer.DOKill();
            spriteRenderer.SetAlpha(0f);
        }
    }

    public virtual void AnimateOnEnterPool()
    {
        FadeTo(1f, EnterPoolDuration);
    }

    public virtual void AnimateOnExitPool()
    {
        FadeTo(0f, ExitPoolDuration);
    }

    private void FadeTo(float alpha, float duration)
    {
        foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
        {
            spriteRenderer.DOKill();
            spriteRenderer.DOFade(alpha, duration);
        }
    }
}
