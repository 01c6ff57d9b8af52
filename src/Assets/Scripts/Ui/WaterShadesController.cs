/*
 * Spawns circle shade sprites under a container and animates each one with DOTween: the shade
 * moves to a local unit point, fades out, and grows from zero to full scale. It is destroyed when
 * the growth finishes. Enabling the component clears the container and, with Autorun set, starts a
 * loop that fires a four-second burst every five to ten seconds. Disabling stops that loop.
 * DoShadeEffect is public and can also be run as a coroutine by callers; it spaces the shades of
 * one burst by 30% of the duration.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

[DisallowMultipleComponent]
[AddComponentMenu("⧫ Valrotra Lab ⧫/Water Shades Controller")]
public class WaterShadesController : MonoBehaviour
{
    // ------------------------------------------------------------------------
    // PROPERTIES & FIELDS
    // ------------------------------------------------------------------------
    #region PROPERTIES & FIELDS
    public GameObject ShadesContainer;

    /// <summary>
    /// Number of shades spawned per burst. Zero or less makes DoShadeEffect do nothing.
    /// </summary>
    public int NbShadesOnMove = 1;

    /// <summary>
    /// Each shade's duration is scaled by a random factor in 1 ± this value. With 0.3 and a 4 s
    /// duration, a shade lasts between 2.8 and 5.2 s.
    /// </summary>
    [Range(0, 1)]
    public float DurationRandomFactor = 0.3f;

    /// <summary>
    /// When set, bursts start on their own at enable time, and shades move and rotate by
    /// AutoRunDirection. Otherwise shades move down without being rotated.
    /// </summary>
    public bool Autorun;

    [ConditionalHide("Autorun", HideInInspector = true)]
    public DirectionEnum AutoRunDirection = DirectionEnum.Down;
    #endregion

    // ------------------------------------------------------------------------
    // ATTRIBUTES
    // ------------------------------------------------------------------------
    #region ATTRIBUTES
    private Coroutine _cycleEffectCoroutine;

    #endregion

    // ------------------------------------------------------------------------
    // UNITY METHODS
    // ------------------------------------------------------------------------
    #region UNITY METHODS
    private void OnEnable()
    {
        // Removes any shades still in the container from before the component was last disabled.
        ShadesContainer.DestroyChildren();
        if (Autorun)
        {
            _cycleEffectCoroutine = StartCoroutine(CycleEffect());
        }
    }

    private void OnDisable()
    {
        // The handle is null unless Autorun was on at enable time. Burst coroutines started by the
        // loop are not tracked here.
        if (_cycleEffectCoroutine != null)
        {
            StopCoroutine(_cycleEffectCoroutine);
        }
    }
    #endregion

    // ------------------------------------------------------------------------
    // METHODS
    // ------------------------------------------------------------------------
    #region METHODS
    public void SetupFromIWaterShadeable(IWaterShadeable waterShadeable)
    {
    }
    #endregion

    // ------------------------------------------------------------------------
    // COROUTINES
    // ------------------------------------------------------------------------
    #region COROUTINES

    private IEnumerator CycleEffect()
    {
        // The loop has no exit of its own. It ends only when the coroutine is stopped.
        while (true)
        {
            // Waits a random 5 to 10 seconds before each burst, including the first.
            yield return new WaitForSeconds(Random.Range(5f, 10f));
            // Runs as a separate coroutine so the wait timer keeps counting while a burst is still
            // spawning its shades.
            StartCoroutine(DoShadeEffect(4f));
        }
        // ReSharper disable once IteratorNeverReturns
    }

    public IEnumerator DoShadeEffect(float duration = 2f)
    {
        // The whole burst is skipped if the component is inactive, no shades are requested, or the
        // container or shade prefab is missing.
        if (isActiveAndEnabled && NbShadesOnMove > 0 && ShadesContainer != null && ScriptableObjectsManager.PrefabLibrary.WaterCircleShade != null)
        {
            for (int i = 0; i < NbShadesOnMove; i++)
            {
                GameObject shade = Instantiate(ScriptableObjectsManager.PrefabLibrary.WaterCircleShade);
                // Passing false keeps the prefab's local position, rotation and scale relative to
                // the container instead of its world placement.
                shade.transform.SetParent(ShadesContainer.transform, false);
                // The tweens run on their own; this coroutine does not wait for them to finish.
                DoCircleShadeEffect(shade, duration);
                // There is no wait after the last shade. With 3 shades and a 2 s duration, shades
                // appear at 0, 0.6 and 1.2 s.
                if (i < NbShadesOnMove - 1)
                {
                    yield return new WaitForSeconds(duration* 0.3f);
                }
            }
        }
    }

    private void DoCircleShadeEffect(GameObject shade, float duration)
    {
        if (shade != null)
        {
            // Down is the default direction outside Autorun. It is also kept if AutoRunDirection
            // holds a value not listed in the switch.
            Vector3 moveToVector = Vector3.down;
            if (Autorun)
            {
                switch (AutoRunDirection)
                {
                    case DirectionEnum.Up:
                        moveToVector = Vector3.up;
                        break;
                    case DirectionEnum.Right:
                        moveToVector = Vector3.right;
                        break;
                    case DirectionEnum.Down:
                        moveToVector = Vector3.down;
                        break;
                    case DirectionEnum.Left:
                        moveToVector = Vector3.left;
                        break;
                }
                // Rotation is applied only in Autorun mode, turning the shade to match its move
                // direction.
                shade.transform.localRotation = SetShadeRotation(AutoRunDirection);
            }

            float finalDuration = duration * (1 + Random.Range(-DurationRandomFactor, DurationRandomFactor));

            // Moves the shade to the local point one unit from the container origin, not one unit
            // away from its current position.
            shade.transform.DOLocalMove(moveToVector, finalDuration).SetEase(Ease.InOutCubic);
            SpriteRenderer spriteRenderer = shade.SafeGetComponent<SpriteRenderer>(true);
            if (spriteRenderer != null)
            {
                // The fade starts 0.2 s late but keeps the full duration, so it is still running
                // when the scale tween completes and destroys the shade.
                spriteRenderer.DOFade(0f, finalDuration).SetEase(Ease.InOutCubic).SetDelay(0.2f);
            }

            // Starting at zero scale makes the shade grow from a point. The scale tween decides
            // when the shade is destroyed.
            shade.transform.localScale = Vector3.zero;
            shade.transform.DOScale(1f, finalDuration).OnComplete(() => { Destroy(shade); });
        }
    }
        
    /// <summary>
    /// Maps a direction to a z rotation, where Down is unrotated. Any other enum value gets a
    /// random 3D rotation.
    /// </summary>
    private Quaternion SetShadeRotation(DirectionEnum direction)
    {
        switch (direction)
        {
            case DirectionEnum.Left:
                return Quaternion.Euler(0,0,90);
            case DirectionEnum.Right:
                return Quaternion.Euler(0,0,-90);
            case DirectionEnum.Down:
                return Quaternion.Euler(0,0,0);
            case DirectionEnum.Up:
                return Quaternion.Euler(0, 0, 180);
            default:
                return Random.rotation;
        }
    }
    #endregion

}
