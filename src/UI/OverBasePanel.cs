/*
 * Base class for overlay panels that pop up over the game. Show activates the panel and its
 * parent, fades it in and scales it from 0.8 to 1, and applies either camera blur or a dimmed
 * background depending on the user's preference. Hide reverses this, deactivates both objects once
 * the fade ends, and raises OnCloseOverPanelEvent at once.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class OverBasePanel : MonoBehaviour
{
    public GameObject BackgroundButton;

    public bool IsDisplayed { get; protected set; }

    public virtual void Show()
    {
        // The parent is activated first, because the panel cannot be active in the hierarchy while
        // its parent is inactive.
        transform.parent.gameObject.SetActive(true);
        gameObject.SetActive(true);

        IsDisplayed = true;

        var canvasGroup = gameObject.SafeGetComponent<CanvasGroup>();
        if (canvasGroup != null)
        {
            canvasGroup.alpha = 0f;
            canvasGroup.DOFade(1f, 0.3f);
        }

        transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutCirc);

        if (UserDataManager.UserPreferences.AreVignetteAndBlurEffectsEnabled)
        {
            BlurOptimized blur = Camera.main.gameObject.SafeGetComponent<BlurOptimized>(false);
            if (blur != null)
            {
                blur.enabled = true;
            }
        }
        else if (BackgroundButton != null)
        {
            var image = BackgroundButton.SafeGetComponent<Image>();
            image.DOFade(0.35f, 0.6f);
        }
    }

    public virtual void Hide()
    {
        var canvasGroup = gameObject.SafeGetComponent<CanvasGroup>();
        if (canvasGroup != null)
        {
            canvasGroup.DOFade(0f, 0.2f).OnComplete(() => {
                // Deactivation happens only here, so a panel with no CanvasGroup stays active
                // after Hide.
                gameObject.SetActive(false);
                this.transform.parent.gameObject.SetActive(false);
            });
        }

        // IsDisplayed becomes false 0.2 s after the call, once the delayed shrink finishes.
        transform.DOScale(0.8f, 0.1f).SetDelay(0.1f).OnComplete(() => {
            IsDisplayed = false;
        });

        // Blur is turned off whatever the preference, since Show may have turned it on.
        BlurOptimized blur = Camera.main.gameObject.SafeGetComponent<BlurOptimized>(false);
        if (blur != null)
        {
            blur.enabled = false;
        }

        if (BackgroundButton != null)
        {
            var image = BackgroundButton.SafeGetComponent<Image>();
            image.DOFade(0f, 0.2f);
        }

        // Raised immediately, before the fade and shrink animations finish.
        RaiseOnCloseOverPanelEvent();
    }

    public event EventHandler OnCloseOverPanelEvent;

    private void RaiseOnCloseOverPanelEvent()
    {
        if (OnCloseOverPanelEvent != null)
        {
            OnCloseOverPanelEvent(this, new EventArgs());
        }
    }
}
