/*
 * Animates a sprite thrown from one tile to another with DOTween, then plays impact feedback when
 * it starts fading. All tweens are created at once and staged with delays; the coroutine waits
 * only until the impact moment, and the tweens finish and remove the sprite on their own
 * afterwards. Occupied targets get a camera zoom, hit sound, shake and camera return, while empty
 * ones get a water sound.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MolusDipnetBehaviour : MolusBaseBehaviour
{
  protected override IEnumerator DoWaitAnimationThrow(TileCoordinates sourceCoordinates, TileCoordinates targetCoordinates, bool isTileEmpty, GameView gameView)
  {
    /// Start Trail
    GameObject spriteGO = GameObject.Instantiate(ScriptableObjectsManager.PrefabLibrary.ThrowableSmallTrail);
    spriteGO.name = this._poolObjectController.name + " trail";
    SpriteRenderer spriteRenderer = spriteGO.GetComponentInChildren<SpriteRenderer>();
    spriteRenderer.sprite = _poolObjectController.MolusSprite;
    spriteGO.transform.localScale = new Vector3(0.5f, 0.5f, 1);

    Vector3 sourcePosition = GameDataHelper.GetPositionFromTileCoordinates(sourceCoordinates);
    spriteGO.transform.position = sourcePosition;
    gameView.SoundManager.PlayThrowSound();

    Vector3 targetPosition = GameDataHelper.GetPositionFromTileCoordinates(targetCoordinates);
    float totalDuration = ScriptableObjectsManager.Settings.AnimationThrowMolusDuration;
    float fadeDuration = ScriptableObjectsManager.Settings.AnimationThrowMolusFadeDuration;
    // The impact is the moment the fade-out starts; for example, a total of 1s with a 0.2s fade
    // gives an impact at 0.8s.
    float durationBeforeImpact = totalDuration - fadeDuration;

    if (!isTileEmpty)
    {
      StartCoroutine(gameView.DoWaitZoomCameraTo(targetPosition, 0.3f, 0.9f, fadeDuration, false));
    }

    (spriteRenderer.DOFade(1, fadeDuration)).SetEase(Ease.InCubic);

    spriteGO.transform.DOMove(targetPosition, totalDuration);

    // With a total of 1s and a 0.2s fade, the scale grows to 1.1 over 0–0.5s, shrinks to 0.7 over
    // 0.5–0.8s, returns to 1.0 by 0.9s and shrinks to 0.5 by 1.0s.
    spriteGO.transform.DOScale(AssetBundlesManager.ScaleFactor * 1.1f, totalDuration / 2f); // Grow early to indicate the impact
    (spriteGO.transform.DOScale(AssetBundlesManager.ScaleFactor * 0.7f, totalDuration / 2f - fadeDuration)).SetDelay(totalDuration / 2f);
    (spriteGO.transform.DOScale(AssetBundlesManager.ScaleFactor, fadeDuration / 2f)).SetDelay(durationBeforeImpact); // Grow early to indicate the impact
    (spriteGO.transform.DOScale(0.5f * AssetBundlesManager.ScaleFactor, fadeDuration / 2f)).SetDelay(durationBeforeImpact + fadeDuration / 2f); // Shrink during fade
    (spriteRenderer.DOFade(0, fadeDuration)).SetDelay(durationBeforeImpact).SetEase(Ease.OutCubic)
      .
      OnComplete(() =>
      {
        // The tween owns cleanup, so the sprite outlives the coroutine's wait.
        GameObject.Destroy(spriteGO);
      })/* Destruction after fade*/
      ;
    /// End Trail

    yield return new WaitForSeconds(durationBeforeImpact);

    // Hit effects start together with the fade-out, at the impact moment.
    if (!isTileEmpty)
    {
      gameView.SoundManager.PlayNPCHitSound(1f);
      StartCoroutine(gameView.DoAnimationShakeGameZone());
      StartCoroutine(gameView.DoWaitMoveCameraBackToSavedSettings(2f));
    }
    else
    {
      gameView.SoundManager.PlayThrowOnWaterSound();
    }
  }
}
