/*
 * Shows the effect currently on the hero as a sprite, plus a badge counting the remaining turns,
 * over a background that spins while the panel is shown. Show and Hide fade the whole panel and
 * play or pause the looping half-turn tween created in Start. SetupEffectiveMolus and UpdateBadge
 * change the content without touching the panel's visibility.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EffectiveMolusPanelController : MonoBehaviour
{
    [Header("Elements")]
    public Image EffectiveMolusOnHeroImage;
    public Transform BackgroundImageTransform;
    public GameObject BadgePanel;
    public Text BadgeText;

    private CanvasGroup _canvasGroup;
    private CanvasGroup _badgeCanvasGroup;
    private Tween _backgroundImageRotationTween;

    private void Awake()
    {
        _canvasGroup = gameObject.GetComponent<CanvasGroup>();
        _badgeCanvasGroup = BadgePanel.GetComponent<CanvasGroup>();
    }

    private void Start()
    {
        _backgroundImageRotationTween = BackgroundImageTransform.DORotate(new Vector3(0, 0, 180f), ScriptableObjectsManager.Settings.BagItemBackgroundHalfTurnRotationDuration, RotateMode.Fast).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
    }

    public void Show()
    {
        // Killing running fades first also drops the completion callback of an unfinished Hide, so
        // a pending clear cannot wipe the content after this Show.
        _canvasGroup.DOKill();
        _canvasGroup.DOFade(1, 0.2f);
        if (_backgroundImageRotationTween != null)
        {
            _backgroundImageRotationTween.Play();
        }
    }

    public void Hide(bool forceClear = false)
    {
        _canvasGroup.DOKill();
        _canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
        {
            // Clearing waits for the fade-out to end, so the image does not vanish while it is
            // still visible.
            if (forceClear)
            {
                SetupEffectiveMolus(null, 0);
            }
        });
        if (_backgroundImageRotationTween != null)
        {
            _backgroundImageRotationTween.Pause();
        }
    }

    public void SetupEffectiveMolus(Sprite sprite, int lastForXTurns)
    {
        EffectiveMolusOnHeroImage.sprite = sprite;
        UpdateBadge(lastForXTurns);
    }

    public void UpdateBadge(int lastForXTurns)
    {
        // A zero or negative count fades the badge out and leaves its old text in place.
        if (lastForXTurns > 0)
        {
            _badgeCanvasGroup.DOKill();
            _badgeCanvasGroup.DOFade(1, 0.3f);
            BadgeText.text = lastForXTurns.ToString();
        }
        else
        {
            _badgeCanvasGroup.DOKill();
            _badgeCanvasGroup.DOFade(0, 0.3f);
        }

    }

}
