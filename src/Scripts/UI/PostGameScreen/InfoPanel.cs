/*
 * Post-game panel showing the chapter and level, a win or loss title and animation, and restart,
 * level-select and next buttons. Setup fills the content and must come before Show. Show fades and
 * scales the panel in, enables the camera blur if one was fetched, and marks the
 * NavigationController as displaying the panel. Each button handler subscribes to the controller's
 * start-of-transition event before asking it to navigate. When that event fires, the panel fades
 * out and raises OnEndTransitionEvent once its scale tween ends. Hide closes the panel without
 * navigating and raises OnHideEvent instead.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class InfoPanel : MonoBehaviour
{
    [Header("Elements")]
    public Text LevelNumberText;
    public Text TitleText;
    public GameObject RestartButton;
    public GameObject NextButton;
    public GameObject AnimationWin;
    public GameObject AnimationLost;

    private CanvasGroup _canvasGroup;
    /// <summary>
    /// Becomes true only when the Show scale-in tween completes, and becomes false again on Hide or
    /// on a new Setup.
    /// </summary>
    private bool _acceptInput;
    private bool _hasLost;

    private NavigationController _navigationController;
    private SoundManager _soundManager;

    private int _chapterNb;
    private int _levelNb;

    /// <summary>
    /// Stays null unless the vignette and blur preference is enabled, which makes every blur toggle
    /// below a no-op.
    /// </summary>
    private BlurOptimized _cameraBlur;

    public bool AcceptInput
    {
        get { return _acceptInput; }
    }

    private void Awake()
    {
        _canvasGroup = gameObject.GetComponent<CanvasGroup>();
        // Starts invisible so the panel does not flash before Show fades it in.
        _canvasGroup.alpha = 0;
    }

    private void OnDestroy()
    {
        // Removes a subscription left behind by a button click whose transition never fired.
        if (_navigationController != null)
        {
            _navigationController.OnStartTransitionEvent -= NavigationController_OnStartTransitionEvent;
        }
    }

    public void Setup(int chapterNb, int levelNb, NavigationController navigationController, SoundManager soundManager, ResultEnum result, Vector2 offset)
    {
        _chapterNb = chapterNb;
        _levelNb = levelNb;
        _navigationController = navigationController;
        _soundManager = soundManager;
        _hasLost = result == ResultEnum.Lost;
        _acceptInput = false;

        if (UserDataManager.UserPreferences.AreVignetteAndBlurEffectsEnabled)
        {
            _cameraBlur = Camera.main.gameObject.SafeGetComponent<BlurOptimized>(true);
        }

        // The chapter passes through GameDataHelper.ToRoman, followed by a dash and the plain
        // level number.
        LevelNumberText.text = string.Format("{0} - {1}", GameDataHelper.ToRoman(_chapterNb), _levelNb.ToString());

        // A zero offset leaves the panel where it is.
        if (offset != Vector2.zero)
        {
            transform.DOLocalMove(offset, 0.3f, false).SetEase(Ease.OutFlash);
        }

        if (_hasLost)
        {
            TitleText.text = "Lost";
            AnimationLost.SetActive(true);
            NextButton.SetActive(false);
        }
        else
        {
            TitleText.text = "Well done !";
            AnimationWin.SetActive(true);
            // Next appears only when a later level exists: with 10 levels in the chapter, level 9
            // shows it and level 10 hides it.
            bool hasNext = UserDataManager.GetNumberOfLevelsInChapter(_chapterNb) > _levelNb;
            NextButton.SetActive(hasNext);
        }

        TitleText.transform.DOShakeScale(0.7f, 0.4f, 10, 90, true).SetDelay(0.4f);
        RestartButton.SetActive(true);
    }

    public IEnumerator Show()
    {
        _navigationController.IsInfoPanelDisplayed = true;

        _canvasGroup.blocksRaycasts = true;
        _canvasGroup.alpha = 0;
        _canvasGroup.DOFade(1, 0.3f);
        transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        transform.DOScale(1, 0.3f).SetEase(Ease.OutCirc).OnComplete(() =>
        {
            _acceptInput = true;
        });

        if (_cameraBlur != null)
        {
            _cameraBlur.enabled = true;
        }

        // Only a loss plays the whistle, 0.3 s after the panel starts appearing, which matches the
        // length of the fade-in.
        if (_hasLost)
        {
            yield return new WaitForSeconds(0.3f);
            _soundManager.PlayWhistleSound();
        }

        yield return null;
    }

    public void Hide()
    {
        _acceptInput = false;
        _canvasGroup.blocksRaycasts = false;
        _canvasGroup.DOFade(0, 0.2f);
        transform.DOScale(0.9f, 0.1f).SetDelay(0.1f);

        _navigationController.IsInfoPanelDisplayed = false;

        RaiseOnHideEvent();

        if (_cameraBlur != null)
        {
            _cameraBlur.enabled = false;
        }
    }

    public void RestartButtonHandler()
    {
        _soundManager.PlayButtonClickedSound();
        // Subscribing before navigating catches the start-of-transition event even if the
        // navigation call raises it synchronously.
        _navigationController.OnStartTransitionEvent += NavigationController_OnStartTransitionEvent;
        _navigationController.PlayLevel(_chapterNb, _levelNb);
    }

    public void LevelSelectButtonHandler()
    {
        _soundManager.PlayButtonClickedSound();
        _navigationController.OnStartTransitionEvent += NavigationController_OnStartTransitionEvent;
        _navigationController.GoToLevelSelect();
    }

    public void NextButtonHandler()
    {
        _soundManager.PlayButtonClickedSound();
        _navigationController.OnStartTransitionEvent += NavigationController_OnStartTransitionEvent;
        _navigationController.PlayNextLevel();
    }

    public event EventHandler OnHideEvent;
    private void RaiseOnHideEvent()
    {
        if (OnHideEvent != null)
        {
            OnHideEvent(this, new EventArgs());
        }
    }

    private void NavigationController_OnStartTransitionEvent(object sender, EventArgs e)
    {
        // Unsubscribing first limits each click's subscription to a single call.
        _navigationController.OnStartTransitionEvent -= NavigationController_OnStartTransitionEvent;
        _canvasGroup.DOFade(0, 0.2f);
        // OnEndTransitionEvent fires about 0.2 s after the transition starts: a 0.1 s delay plus
        // the 0.1 s scale.
        transform.DOScale(0.9f, 0.1f).SetDelay(0.1f).OnComplete(() => RaiseOnEndTransitionEvent());

        _navigationController.IsInfoPanelDisplayed = false;
    }

    public event EventHandler OnEndTransitionEvent;
    private void RaiseOnEndTransitionEvent()
    {
        if (OnEndTransitionEvent != null)
        {
            OnEndTransitionEvent(this, new EventArgs());
        }
    }
}
