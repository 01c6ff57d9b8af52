/*
 * Runs an expandable menu button bar that grows sideways to reveal its child buttons and shrinks
 * back to an 80 by 80 square. Show and Hide slide and fade the whole bar in or out. Open and Close
 * toggle the expanded state, and do their work only when the state actually changes. While open, a
 * background button is activated and either the main camera's blur or a dimming fade on that
 * button's image is used, depending on the user's vignette and blur preference. All movement uses
 * DOTween, and each tween is killed before a new one starts on the same target.
 */
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class MainPanel : MonoBehaviour
{
    [Header("Elements")]
    public GameObject ButtonsPanel;
    public RectTransform ButtonTransform;
    public GameObject BackgroundButton;
    /// <summary>
    /// Open and Close act only when this differs from the requested state, so the mirrored
    /// ButtonTransform scale always matches it.
    /// </summary>
    private bool _isOpen;
    /// <summary>
    /// Show sets this to true only when its fade completes, about one second after the call. Hide
    /// clears it at once.
    /// </summary>
    private bool _isDisplayed;
    private BlurOptimized _cameraBlur;
    private Player _player;

    [Header("Config")]
    public float OpenedPanelSizeDeltaHorizontal = 450.0f;
    public float NormalScreenFinalAnchoredYPos = 12f;
    public float LargeScreenFinalAnchoredYPos = 32f;

    private void Awake()
    {
        if (UserDataManager.UserPreferences.AreVignetteAndBlurEffectsEnabled)
        {
            // Looked up only when the preference is on at Awake. Otherwise it stays null, and Open
            // and Close leave the blur alone.
            _cameraBlur = Camera.main.gameObject.SafeGetComponent<BlurOptimized>();
        }

        _player = ReInput.players.GetPlayer(0);

        if (GameDataHelper.IsLargeScreen)
        {
            var rect = gameObject.SafeGetComponent<RectTransform>();
            // Show later resets the y position, so only the x part of this offset lasts after
            // Show.
            rect.anchoredPosition += ScriptableObjectsManager.Settings.LargeScreenUIPanelsOffset;
        }
    }

    public void Open()
    {
        if (!_isOpen)
        {
            var rect = gameObject.SafeGetComponent<RectTransform>();
            if (rect != null)
            {
                rect.DOKill();
                // Widens to OpenedPanelSizeDeltaHorizontal (450 by default) at a fixed height of
                // 80. Close shrinks it back to 80 by 80.
                rect.DOSizeDelta(new Vector2(OpenedPanelSizeDeltaHorizontal, 80f), 0.5f).SetEase(Ease.OutExpo);
            }

            var canvasGroup = ButtonsPanel.SafeGetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                canvasGroup.DOKill();
                // The 0.2 s delay lets the panel widen before the buttons fade in over 0.3 s.
                canvasGroup.DOFade(1f, 0.3f).SetDelay(0.2f);
            }

            Vector3 theScale = ButtonTransform.localScale;
            // Negating x mirrors the toggle button's graphic. Close negates it again, so each open
            // and close pair restores the original.
            theScale.x = -theScale.x;
            ButtonTransform.localScale = theScale;

            _isOpen = true;

            SetButtonsEnablement(true);

            // Gamepad users need an initial selection to navigate the buttons, so the first child
            // of ButtonsPanel is selected.
            if (_player.controllers.joystickCount > 0)
            {
                GameObject selectedGo = ButtonsPanel.transform.GetChild(0).gameObject;
                EventSystem.current.SetSelectedGameObject(selectedGo);
            }

            BackgroundButton.SetActive(true);

            // The blur replaces the dimming. Only when blur is disabled is the background image
            // faded to 35% alpha.
            if (UserDataManager.UserPreferences.AreVignetteAndBlurEffectsEnabled)
            {
                if (_cameraBlur != null)
                {
                    _cameraBlur.enabled = true;
                }
            }
            else if (BackgroundButton != null)
            {
                var image = BackgroundButton.SafeGetComponent<Image>();
                image.DOFade(0.35f, 0.6f);
            }
        }
    }

    public void Close()
    {
        if (_isOpen)
        {
            if (EventSystem.current != null)
            {
                // Clears the selection so a gamepad cannot activate buttons that are now hidden.
                EventSystem.current.SetSelectedGameObject(null);
            }

            var rect = gameObject.SafeGetComponent<RectTransform>();
            if (rect != null)
            {
                rect.DOKill();
                rect.DOSizeDelta(new Vector2(80f, 80f), 0.3f).SetEase(Ease.InExpo);
            }

            var canvasGroup = ButtonsPanel.SafeGetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                canvasGroup.DOKill();
                canvasGroup.DOFade(0f, 0.2f);
            }

            Vector3 theScale = ButtonTransform.localScale;
            theScale.x = -theScale.x;
            ButtonTransform.localScale = theScale;

            _isOpen = false;

            SetButtonsEnablement(false);

            BackgroundButton.SetActive(false);

            // Blur and dimming are both undone regardless of the preference.
            if (_cameraBlur != null)
            {
                _cameraBlur.enabled = false;
            }

            if (BackgroundButton != null)
            {
                var image = BackgroundButton.SafeGetComponent<Image>();
                image.DOFade(0f, 0.2f);
            }
        }
    }

    private void SetButtonsEnablement(bool isEnabled)
    {
        foreach (Transform button in ButtonsPanel.transform)
        {
            var unityButton = button.gameObject.SafeGetComponent<UnityEngine.UI.Button>();
            if (unityButton != null)
            {
                unityButton.interactable = isEnabled;
            }
        }
    }

    public void Show()
    {
        var rect = gameObject.SafeGetComponent<RectTransform>();
        if (rect != null)
        {
            rect.DOKill();
            rect.sizeDelta = new Vector2(80f, 80f);
            // Starts 100 units below the anchor, then after a 0.5 s delay eases up to 32 on large
            // screens or 12 otherwise.
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -100f);
            rect.DOAnchorPosY(GameDataHelper.IsLargeScreen ? LargeScreenFinalAnchoredYPos : NormalScreenFinalAnchoredYPos, 0.5f).SetEase(Ease.OutExpo).SetDelay(0.5f);
        }

        var canvasGroup = gameObject.SafeGetComponent<CanvasGroup>();
        if (canvasGroup != null)
        {
            canvasGroup.DOKill();
            canvasGroup.alpha = 0f;
            // Alpha rises from 0 over 0.7 s after a 0.3 s delay. IsDisplayed becomes true only
            // when the fade ends.
            canvasGroup.DOFade(1f, 0.7f).SetDelay(0.3f).OnComplete(() => {
                _isDisplayed = true;
            });
        }
    }

    public void Hide()
    {
        _isDisplayed = false;

        var canvasGroup = gameObject.SafeGetComponent<CanvasGroup>();
        if (canvasGroup != null)
        {
            canvasGroup.DOKill();
            canvasGroup.DOFade(0f, 0.2f);
        }
    }

    public bool IsOpen
    {
        get { return _isOpen; }
    }

    public bool IsDisplayed
    {
        get { return _isDisplayed; }
    }
}
