/*
 * Pop visuals for a boomerang molus. When it meets a character, it stops the first child particle
 * system, hides the water shades, shrinks to nothing over the configured duration and plays the
 * hit sound. Self-removal stops and deactivates every child particle system, then runs the base
 * sprite fade.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;


public class BoomerangPopVisualBehaviour : MovingMolusPopVisualBehaviour
{
    public override IEnumerator DoWaitAnimationEncounterCharacter(GameView gameView)
    {
        _poolObjectController.GlobalTransform.DOKill();
        ParticleSystem ps = _poolObjectController.GlobalTransform.gameObject.GetComponentInChildren<ParticleSystem>();
        if (ps != null)
            ps.Stop();

        // Disables the shades controller and moves its container to the configured hidden layer.
        WaterShadesController waterShadesController = _poolObjectController.GlobalTransform.gameObject.SafeGetComponent<WaterShadesController>();
        if (waterShadesController != null)
        {
            waterShadesController.enabled = false;
            waterShadesController.ShadesContainer.SetLayer(ScriptableObjectsManager.Settings.HiddenLayerName);
        }
        float duration = ScriptableObjectsManager.Settings.AnimationMovingMolusEncounterCharacterDuration;
        Tween scaleTween = _poolObjectController.GlobalTransform.DOScale(new Vector3(0, 0), duration);
        gameView.SoundManager.PlayHitSound();
        yield return scaleTween.WaitForCompletion();
    }

    public override IEnumerator DoWaitAnimationSelfRemoval(GameView gameView, float duration = 1f)
    {
        ParticleSystem[] particleSystems = _poolObjectController.GlobalTransform.gameObject.GetComponentsInChildren<ParticleSystem>();
        // GetComponentsInChildren returns an empty array when nothing is found, so the loop then
        // does nothing.
        if (particleSystems != null)
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                particleSystems[i].Stop();
                particleSystems[i].gameObject.SetActive(false);
            }
        }

        // This method has no yield, so the particles stop as soon as it is called, and the base
        // coroutine is returned for the caller to run.
        return base.DoWaitAnimationSelfRemoval(gameView, duration);
    }
}
