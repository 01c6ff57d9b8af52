/*
 * Sets up and shows the objectives panel for one level. Setup stores the chapter and level, writes
 * the level label, subscribes to the navigation controller's transition event and fills the goal
 * slots, so it must run before Show. Show fades the panel in and enables the camera blur; Hide
 * fades it out and then deactivates it. The start of a navigation transition unsubscribes and
 * hides the panel.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class ObjectivesPanel : MonoBehaviour
{
    [Header("Elements")]
    public Transform SubPanel;
    public GameObject BackgroundButton;
    public Text LevelNumberText;
    public Transform GoalsPanel;
    public Image SwimOutCompletionImage;
    [Header("Sprites")]
    public Sprite SwimOutCompletedSprite;

    private int _chapterNb;
    private int _levelNb;
    private NavigationController _navigationController;
    private CanvasGroup _canvasGroup;
    private BlurOptimized _cameraBlur;

    public bool IsOpen { get; private set; }

    private void Awake()
    {
        _canvasGroup = gameObject.GetComponent<CanvasGroup>();
        // The panel starts fully transparent so that Show can fade it in from zero.
        _canvasGroup.alpha = 0f;
    }

    private void OnDestroy()
    {
        if (_navigationController != null)
        {
            _navigationController.OnStartTransitionEvent -= NavigationController_OnStartTransitionEvent;
        }
    }

    public void Setup(int chapterNb, int levelNb, SoundManager soundManager,
        NavigationController navigationController, List<AimedGoal> goals)
    {
        _chapterNb = chapterNb;
        _levelNb = levelNb;

        _navigationController = navigationController;
        _navigationController.OnStartTransitionEvent += NavigationController_OnStartTransitionEvent;

        LevelNumberText.text = GameDataHelper.ToRoman(_chapterNb) + " - " + _levelNb.ToString();

        gameObject.SetActive(true);

        BackgroundButton.SetActive(true);
        if (UserDataManager.UserPreferences.AreVignetteAndBlurEffectsEnabled)
        {
            // The blur reference is only fetched when the preference is on at Setup time.
            // Otherwise it stays null, and Show and Hide skip the blur.
            _cameraBlur = Camera.main.gameObject.SafeGetComponent<BlurOptimized>();
        }

        SetAimedGoals(goals);
    }

    private void SetAimedGoals(List<AimedGoal> goals)
    {
        // The index counts only goals that are not swim-out, so they fill the GoalsPanel children
        // in order. For example, goals [normal, swim-out, normal] fill children 0 and 1.
        int i = 0;

        foreach (AimedGoal goal in goals)
        {
            if (goal.IsSwimOutOnly())
            {
                if (goal.GoalCompletion == GoalCompletionEnum.Completed)
                {
                    // A swim-out goal takes no slot. Only a completed one changes the image.
                    SwimOutCompletionImage.sprite = SwimOutCompletedSprite;
                }
            }
            else
            {
                Transform goalTransform = GoalsPanel.GetChild(i);
                var controller = goalTransform.gameObject.GetComponent<GoalController>();

                controller.Setup(goal);

                i++;
            }
        }
    }

    public void Show()
    {
        _canvasGroup.blocksRaycasts = true;
        // Killing the tween stops a running Hide fade, so its OnComplete cannot deactivate a panel
        // that has been reopened.
        _canvasGroup.DOKill();
        _canvasGroup.alpha = 0f;
        _canvasGroup.DOFade(1f, 0.3f);

        if (UserDataManager.UserPreferences.AreVignetteAndBlurEffectsEnabled)
        {
            if (_cameraBlur != null)
            {
                _cameraBlur.enabled = true;
            }
        }

        IsOpen = true;
    }

    public void Hide()
    {
        // Hide does nothing while the panel is inactive, such as before Setup or after a finished
        // hide.
        if (gameObject.activeInHierarchy)
        {
            IsOpen = false;
            _canvasGroup.blocksRaycasts = false;
            _canvasGroup.DOKill();
            _canvasGroup.DOFade(0f, 0.2f).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });

            if (_cameraBlur != null)
            {
                _cameraBlur.enabled = false;
            }
        }
    }

    private void NavigationController_OnStartTransitionEvent(object sender, System.EventArgs e)
    {
        // The handler unsubscribes itself first, so one Setup leads to only one hide.
        _navigationController.OnStartTransitionEvent -= NavigationController_OnStartTransitionEvent;

        Hide();
    }
}
