/*
 * Drives one bag slot's visuals: the item image fades and scales in or out, a Roman-numeral badge
 * shows activation counts above one, and the background spins while the slot is actionable.
 * EnableActions creates or resumes the spin and DisableActions pauses it. StopHighlightSelection
 * kills the spin so that the next EnableActions builds a fresh one. Settings values come from
 * ScriptableObjectsManager.Settings.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BagItemController : MonoBehaviour
{
    [Header("Elements")]
    public Transform BackgroundImageTransform;
    public Image MolusImage;
    public GameObject BadgePanel;
    public Text BadgeText;

    [System.NonSerialized]
    public int Index;

    public bool IsEmpty;

    Button _button;
    CanvasGroup _badgeCanvasGroup;

    private Tween _backgroundImageRotationTween = null;

    void Awake()
    {
        _button = this.gameObject.GetComponent<Button>();
        _badgeCanvasGroup = this.BadgePanel.GetComponent<CanvasGroup>();
    }

    public void SetupEmpty(int index)
    {
        Index = index;

        IsEmpty = true;

        // Running fades and scales are killed first so they do not fight the new tweens.
        MolusImage.DOKill();
        MolusImage.transform.DOKill();

        MolusImage.DOFade(0f, 0.2f);
        MolusImage.transform.DOScale(0f, 0.2f).OnComplete(() =>
        {
            // The sprite is cleared only once the shrink ends, so it stays visible while fading.
            MolusImage.sprite = null;
        });

        UpdateBadge(0);
    }

    public void Setup(Sprite sprite, int activationNb)
    {
        MolusImage.DOKill();
        MolusImage.transform.DOKill();

        MolusImage.sprite = sprite;

        MolusImage.DOFade(1f, 0.2f);
        MolusImage.transform.DOScale(1f, 0.2f).SetEase(Ease.OutCirc);

        UpdateBadge(activationNb);

        _button.interactable = true;

        IsEmpty = false;
    }

    public void UpdateBadge(int activationNb)
    {
        _badgeCanvasGroup.DOKill();

        // Counts of 0 or 1 hide the badge; 3, for example, shows GameDataHelper.ToRoman(3).
        if (activationNb > 1)
        {
            BadgePanel.SetActive(true);
            _badgeCanvasGroup.DOFade(1f, 0.3f);
            BadgeText.text = GameDataHelper.ToRoman(activationNb);
        }
        else
        {
            // The panel is deactivated only after the fade. The DOKill above cancels this if a
            // count above one arrives first.
            _badgeCanvasGroup.DOFade(0f, 0.3f).OnComplete(() =>
            {
                BadgePanel.SetActive(false);
            });
        }
    }

    public void StartHighlight()
    {
        MolusImage.transform.DOShakeScale(ScriptableObjectsManager.Settings.HighlightMolusButtonLoopDuration, new Vector3(0.2f, 0.2f, 0f), 10, 90, true).SetLoops(-1);
    }

    public void StopHighlight()
    {
        MolusImage.transform.DOKill();

        // Empty slots keep their zero scale from SetupEmpty, so they stay hidden.
        if (MolusImage.sprite != null)
        {
            MolusImage.transform.localScale = Vector3.one;
        }
    }

    public void StartHighlightSelection()
    {

        // Resumes the spin tween that EnableActions creates.
        _backgroundImageRotationTween.Play();

        BackgroundImageTransform.DOScale(ScriptableObjectsManager.Settings.BackgroundImageScaleWhenHighlighted, 0.2f);
        MolusImage.transform.DOScale(new Vector3(ScriptableObjectsManager.Settings.MolusImageScaleWhenHighlighted, ScriptableObjectsManager.Settings.MolusImageScaleWhenHighlighted, 1f), 0.2f);
    }

    public void StopHighlightSelection(float duration)
    {
        _backgroundImageRotationTween.Pause();

        BackgroundImageTransform.DOKill();
        // the rotation went with the kill: it starts over at the next EnableActions
        _backgroundImageRotationTween = null;
        BackgroundImageTransform.rotation = Quaternion.identity;

        // A duration of zero or less snaps to normal scale instead of tweening.
        if (duration <= 0f)
        {
            BackgroundImageTransform.localScale = Vector3.one;
        }
        else
        {
            BackgroundImageTransform.DOScale(Vector3.one, duration);
        }

        MolusImage.transform.DOKill();

        if (duration <= 0f)
        {
            MolusImage.transform.localScale = Vector3.one;
        }
        else
        {
            MolusImage.transform.DOScale(Vector3.one, duration);
        }
    }

    public void EnableActions()
    {
        // Empty slots stay non-interactive and do not spin.
        if (!IsEmpty)
        {
            _button.interactable = true;

            if (_backgroundImageRotationTween == null)
            {
                // Each Incremental loop adds another half-turn, so the background spins
                // continuously at a constant speed.
                _backgroundImageRotationTween = BackgroundImageTransform.DORotate(new Vector3(0f, 0f, 180f), ScriptableObjectsManager.Settings.BagItemBackgroundHalfTurnRotationDuration).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
            }
            else
            {
                _backgroundImageRotationTween.Play();
            }
        }
    }

    public void DisableActions()
    {
        _button.interactable = false;

        if (_backgroundImageRotationTween != null)
        {
            // The spin is paused rather than killed, so EnableActions resumes it from the same
            // angle.
            _backgroundImageRotationTween.Pause();
        }
    }
}
