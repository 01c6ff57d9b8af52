/*
 * Plays a looping idle animation while the object is enabled: a coroutine advances the Image's
 * MultipleSpritesController every DurationBetweenImages seconds, and two blendable yoyo tweens
 * drift the transform along x and y. OnDisable stops the coroutine, kills the tweens and puts back
 * the local position saved in OnEnable.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AnimationWinController : MonoBehaviour
{
    public Image Image;

    [Range(0.1f, 3f)]
    public float DurationBetweenImages = 1.4f;

    public Vector3 AutoMove = new Vector3(10f, 10f, 0f);

    private Coroutine _cycleUpdateCoroutine;
    private Vector3 _startLocalPosition;

    void OnEnable()
    {
        _cycleUpdateCoroutine = StartCoroutine(CycleUpdate());
        // Read before the tweens below start, so it is the undisturbed position.
        _startLocalPosition = this.transform.localPosition;

        // The x and y periods differ (0.9s and 1.1s), so the combined drift keeps changing shape.
        this.transform.DOBlendableLocalMoveBy(new Vector3(AutoMove.x, 0f, 0f), 0.9f).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo);
        this.transform.DOBlendableLocalMoveBy(new Vector3(0f, AutoMove.y, 0f), 1.1f).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo);
    }

    void OnDisable()
    {
        StopCoroutine(_cycleUpdateCoroutine);
        this.transform.DOKill();
        this.transform.localPosition = _startLocalPosition;
    }

    IEnumerator CycleUpdate()
    {
        MultipleSpritesController multipleSpritesController = Image.GetComponent<MultipleSpritesController>();

        // Do every x seconds
        while (this.isActiveAndEnabled)
        {
            yield return new WaitForSeconds(DurationBetweenImages);

            multipleSpritesController.GoToNextSprite(1f);
        }
    }
}
