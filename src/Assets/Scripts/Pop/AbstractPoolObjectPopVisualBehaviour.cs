/*
 * Base pop behaviour for pool objects. It holds the PoolObjectController given through
 * SetPoolObjectController, which must be set before Init or any animation. It supplies a default
 * dump animation (a sound, then a shrink to zero in 0.4 s) and a default self-removal animation (a
 * sprite fade). The water shades controller stays disabled outside the pool: it is switched on
 * after entering and off before exiting. Subclasses must supply the animation for meeting a
 * character.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public abstract class AbstractPoolObjectPopVisualBehaviour : AbstractBasePopVisualBehaviour
{
    [HideInInspector]
    [SerializeField]
    protected PoolObjectController _poolObjectController;
    // virtual functions
    public abstract IEnumerator DoWaitAnimationEncounterCharacter(GameView gameView);

    public virtual IEnumerator DoWaitAnimationDump(GameView gameView)
    {
        gameView.SoundManager.PlayDumpSound();

        // Stops any running transform tweens, so they don't fight the shrink.
        _poolObjectController.GlobalTransform.DOKill();
        Tween scaleTween = _poolObjectController.GlobalTransform.DOScale(new Vector3(0, 0), 0.4f);
        yield return scaleTween.WaitForCompletion();
    }

    public virtual IEnumerator DoWaitAnimationSelfRemoval(GameView gameView, float duration = 1f)
    {
        // Passing false leaves the stopped tweens where they are instead of jumping them to their
        // end values.
        _poolObjectController.GlobalTransform.DOKill(false);
        SpriteRenderer sr = _poolObjectController.SpriteRenderer; 
        Tween fadeTween = sr.DOFade(0f, duration);

        yield return fadeTween.WaitForCompletion();
    }

    // custom functions
    public virtual void SetPoolObjectController(PoolObjectController poolObjectController)
    {
        _poolObjectController = poolObjectController;
    }

    public override void Init()
    {
        // The water shades controller is optional, so every toggle checks it for null.
        if (_poolObjectController.WaterShadesController != null)
        {
            _poolObjectController.WaterShadesController.enabled = false;
        }

        base.Init();
    }

    public override void AnimateOnEnterPool()
    {
        // The base method runs first on enter and last on exit, so it wraps the shades toggle.
        base.AnimateOnEnterPool();

        if (_poolObjectController.WaterShadesController != null)
        {
            _poolObjectController.WaterShadesController.enabled = true;
        }
    }

    public override void AnimateOnExitPool()
    {
        if (_poolObjectController.WaterShadesController != null)
        {
            _poolObjectController.WaterShadesController.enabled = false;
        }

        base.AnimateOnExitPool();
    }
}
