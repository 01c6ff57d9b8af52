/*
 * Drives the chapter and level selection screen: it builds one level button per level of the
 * current chapter, moves a highlighted selection with keyboard or gamepad, turns horizontal touch
 * or mouse drags into chapter changes, and hands the chosen level to the navigation component.
 * Awake gathers the global services and the Rewired player, Start fades the cover image out and
 * launches the Setup coroutine, and Update polls input every frame through ManageInput. Setup is
 * started again by every chapter change; it rebuilds the panel and is the only code that sets
 * _isSetupComplete, which gates most input. Chapter and level state live in UserDataManager, so
 * the handlers and Setup communicate by writing CurrentChapter and CurrentLevel.
 */
using Rewired;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class LevelSelectPage : MonoBehaviour
{
    [Header("Elements")]
    public GameObject LevelsPanel = null;
    public GameObject PreviousButton = null;
    public GameObject NextButton = null;
    public GameObject AchievementsButton = null;
    public Text Title = null;
    public Image LoadingOverImage = null;
    public GameObject SettingsPanel = null;
    public GameObject ObjectivesCounterPanel = null;
    public Text ObjectivesCounterText = null;
    public GameObject FullProductPageButton = null;

    [Header("External")]
    public GameObject OverCanvas = null;
    public GameObject GlobalControllers = null;

    [Header("Prefabs")]
    public GameObject LevelControlPrefab = null;
    public GameObject InputManagerPrefab = null;

    /// <summary>
    /// False while Setup is rebuilding the panel; ManageInput ignores everything except the
    /// overlay's Menu button until this turns true after Setup's end-of-frame wait.
    /// </summary>
    private bool _isSetupComplete = false;
    private NavigationController _navigationController = null;
    private SoundManager _soundManager = null;
    private AchievementsManager _achievementsManager = null;
    /// <summary>
    /// True from a press or touch Began until Ended or Canceled, or until a slide changes chapter;
    /// while it is false, ManageInput keeps pulling the panel back to x = 0 at full opacity.
    /// </summary>
    private bool _isSliding = false;
    /// <summary>
    /// Set once a drag travels further than the click threshold; OnLevelButtonClicked ignores
    /// clicks while it is set, so a drag that ends over a button does not start a level.
    /// </summary>
    private bool _isDoingHorizontalSlide = false;
    /// <summary>
    /// Cumulative x offset from the touch origin seen on the previous Moved frame, so
    /// DoHorizontalSlide can move the panel by the difference only.
    /// </summary>
    private float _previousHorizontalSlideX = 0;
    private int _nbLevelsInChapter = 0;
    private Vector2 _touchOrigin = Vector2.zero;
    /// <summary>
    /// Zero-based child index of the highlighted level in LevelsPanel; the level number is this
    /// plus one.
    /// </summary>
    private int _currentlySelectedIndex = 0;
    /// <summary>
    /// Latch that lets a held stick or key move the selection once per push; it is cleared only
    /// when both axes fall below 0.25.
    /// </summary>
    private bool _isCurrentlyMovingSelectedLevel = false;
    private Player _player = null;
    
    private void Awake()
    {
        // Falls back to a tag lookup when the field is not assigned in the inspector; the
        // SafeGetComponent calls below depend on it being found.
        if (GlobalControllers == null)
        {
            GlobalControllers = GameObject.FindGameObjectWithTag(ScriptableObjectsManager.Settings.GlobalControllersTag);
        }

        _navigationController = this.gameObject.GetComponent<NavigationController>();
        _soundManager = GlobalControllers.SafeGetComponent<SoundManager>(true);
        _achievementsManager = GlobalControllers.SafeGetComponent<AchievementsManager>(true);

        // Creates the Rewired input manager from the prefab only when this object does not carry
        // one, and does so before player 0 is fetched below.
        if (!this.gameObject.HasComponent<Rewired.InputManager>())
        {
            Instantiate(InputManagerPrefab);
        }

        _player = ReInput.players.GetPlayer(0);
    }

    public void OnFullProductPageButtonClicked()
    {
        StoreManager.OpenURL("http://store.steampowered.com/app/662200/");
    }

    private void Start()
    {
        SettingsManager settings = GlobalControllers.SafeGetComponent<SettingsManager>(true);
        if (settings != null)
        {
            settings.UpdateQualitySettings();
        }
        else
        {
            DebugHelper.LogWarning("LevelSelectPage Start couldn't get SettingsManager");
        }

        if (_soundManager != null)
        {
            _soundManager.StopAllSounds();
            _soundManager.SwitchToMusic();
        }
        
        if (_navigationController != null)
        {
            _navigationController.OnStartTransitionEvent += NavigationController_OnStartTransitionEvent;
        }

        // The cover image starts fully opaque, fades out over 0.4 s, and is then deactivated so it
        // no longer covers the page.
        LoadingOverImage.gameObject.SetActive(true);        
        LoadingOverImage.SetAlpha(1.0f);
        LoadingOverImage.DOFade(0.0f, 0.4f).OnComplete(() =>
        {
            LoadingOverImage.gameObject.SetActive(false);
        });

        // Chapter numbers start at 1, so a zero or negative stored chapter is treated as the
        // first.
        if (UserDataManager.CurrentChapter <= 0)
        {
            UserDataManager.CurrentChapter = 1;
        }

        UserDataManager.CheckForUserCompletionUpdateFromCloud();

        // Setup runs as a coroutine, and input stays ignored until it sets _isSetupComplete.
        StartCoroutine(Setup(UserDataManager.CurrentChapter));
    }

    private void OnDestroy()
    {
        if (_navigationController != null)
        {
            _navigationController.OnStartTransitionEvent -= NavigationController_OnStartTransitionEvent;
        }
    }

    private void Update()
    {
        ManageInput();
    }

    private void ManageInput()
    {
        // While the overlay canvas is shown, only the Menu button is handled (it toggles the
        // settings panel), and all page navigation is suspended.
        if (OverCanvas.activeInHierarchy)
        {
            if (_player.GetButtonDown("Menu"))
            {
                SettingsButtonClickHandler();
            }

            return;
        }

        if (_isSetupComplete == false)
        {
            return;
        }
        
        // Touch takes priority over the mouse; the mouse is reported to ManageSlide as finger id
        // 10 so that both go through the same slide logic.
        if (Input.touchCount > 0)
        {
            Touch firstTouch = Input.touches[0];

            ManageSlide(firstTouch.fingerId, firstTouch.position, firstTouch.phase);
        }
        else if (Input.GetMouseButtonDown(0))
        {
            ManageSlide(10, Input.mousePosition, TouchPhase.Began);
        }
        else if (Input.GetMouseButton(0))
        {
            ManageSlide(10, Input.mousePosition, TouchPhase.Moved);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            ManageSlide(10, Input.mousePosition, TouchPhase.Ended);
        }
        
        // Fades the cover in over one second and calls Quit on the navigation controller only once
        // that fade completes.
        if (_player.GetButtonUp("Level Select") || Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Q))
        {
            LoadingOverImage.SetAlpha(0);
            LoadingOverImage.gameObject.SetActive(true);
            LoadingOverImage.DOFade(1.0f, 1.0f).OnComplete(() =>
            {
                _navigationController.Quit();
            });
        }

        if (_isCurrentlyMovingSelectedLevel == false)
        {
            if (Input.GetKeyUp(KeyCode.LeftArrow) ||
               _player.GetButtonUp("Move Left") ||
               _player.GetAxis("Move Horizontal") < -ScriptableObjectsManager.Settings.ControllerMoveThreshold)
            {
                _currentlySelectedIndex--;
                // Moving left from the first level opens the previous chapter, if there is one.
                // The handler starts Setup, which runs up to its end-of-frame wait and has already
                // lowered CurrentChapter, so the next line stores the new chapter's level count.
                // For example, going from chapter 3 to a chapter 2 of 12 levels sets CurrentLevel
                // to 12, and Setup later selects index 11; the index is set to 0 only until then.
                if (_currentlySelectedIndex < 0)
                {
                    if (UserDataManager.CurrentChapter > 1)
                    {
                        PreviousButtonClickHandler();
                        UserDataManager.CurrentLevel = UserDataManager.GetNumberOfLevelsInChapter(UserDataManager.CurrentChapter);
                    }

                    _currentlySelectedIndex = 0;
                }

                HighlightCurrentlySelectedLevel();

                _isCurrentlyMovingSelectedLevel = true;
            }
            else if (Input.GetKeyUp(KeyCode.RightArrow) ||
                     _player.GetButtonUp("Move Right") ||
                     _player.GetAxis("Move Horizontal") > ScriptableObjectsManager.Settings.ControllerMoveThreshold)
            {
                _currentlySelectedIndex++;
                // Past the last level, the next chapter opens with CurrentLevel 1, so Setup
                // selects index 0; in the last chapter the index is clamped back to the last level
                // instead.
                if (_currentlySelectedIndex >= _nbLevelsInChapter)
                {
                    if (UserDataManager.CurrentChapter < ScriptableObjectsManager.Settings.NbChapters)
                    {
                        NextButtonClickHandler();
                        UserDataManager.CurrentLevel = 1;
                    }
                    else
                    {
                        _currentlySelectedIndex = _nbLevelsInChapter-1;
                    }
                }

                HighlightCurrentlySelectedLevel();

                _isCurrentlyMovingSelectedLevel = true;
            }
            else if (Input.GetKeyUp(KeyCode.UpArrow) ||
                     _player.GetButtonUp("Move Up") ||
                     _player.GetAxis("Move Vertical") > ScriptableObjectsManager.Settings.ControllerMoveThreshold)
            {
                // Vertical moves step six indices and are dropped when the result would leave
                // 0.._nbLevelsInChapter-1; e.g. with 14 levels, moving down from index 9 is
                // refused because 15 is out of range.
                if ((_currentlySelectedIndex - 6) >= 0)
                {
                    _currentlySelectedIndex = _currentlySelectedIndex - 6;
                    HighlightCurrentlySelectedLevel();
                }

                _isCurrentlyMovingSelectedLevel = true;
            }
            else if (Input.GetKeyUp(KeyCode.DownArrow) ||
                     _player.GetButtonUp("Move Down") ||
                     _player.GetAxis("Move Vertical") < -ScriptableObjectsManager.Settings.ControllerMoveThreshold)
            {
                if ((_currentlySelectedIndex + 6) < _nbLevelsInChapter)
                {
                    _currentlySelectedIndex = _currentlySelectedIndex + 6;
                    HighlightCurrentlySelectedLevel();
                }

                _isCurrentlyMovingSelectedLevel = true;
            }
        }
        else
        {
            // Both axes must return near the centre before another move is accepted, so a held
            // stick does not repeat the move every frame.
            if (Math.Abs(_player.GetAxis("Move Horizontal")) < 0.25f &&
                Math.Abs(_player.GetAxis("Move Vertical")) < 0.25f)

            {
                _isCurrentlyMovingSelectedLevel = false;
            }
        }

        // The chapter buttons work regardless of the movement latch; the handlers themselves
        // refuse to go past the first or last chapter.
        if (_player.GetButtonUp("Next Chapter"))
        {
            NextButtonClickHandler();
        }
        else if (_player.GetButtonUp("Previous Chapter"))
        {
            PreviousButtonClickHandler();
        }

        if (_player.GetButtonDown("Menu"))
        {
            SettingsButtonClickHandler();
        }

        if (_player.GetButtonDown("Select") ||
            _player.GetButtonDown("Use") ||
            Input.GetKeyUp(KeyCode.Space))
        {
            // Activates the highlighted level only when its Button is interactable;
            // OnLevelButtonClicked then checks the lock again on its own.
            GameObject levelButtonContainer = LevelsPanel.transform.GetChild(_currentlySelectedIndex).gameObject;
            if (levelButtonContainer != null)
            {
                Button button = levelButtonContainer.SafeGetComponent<Button>(true);
                if (button != null)
                {
                    if (button.IsInteractable())
                    {
                        OnLevelButtonClicked(UserDataManager.CurrentChapter, _currentlySelectedIndex + 1);
                    }
                    else
                    {
                        DebugHelper.Log("Level locked");
                    }
                }
            }
        }

        // When no drag is active, every frame tweens the panel back to full opacity and x = 0,
        // which undoes any partial slide.
        if (_isSliding == false)
        {
            var cg = LevelsPanel.SafeGetComponent<CanvasGroup>(true);
            cg.DOFade(1.0f, 0.3f);
            LevelsPanel.transform.DOLocalMoveX(0, 0.3f);
        }
    }

    /// <summary>
    /// Handles a drag as a small state machine: Began records the origin, Moved slides the panel
    /// when the drag is mostly horizontal, and Ended or Canceled snaps it back.
    /// </summary>
    private void ManageSlide(int touchFingerId, Vector3 touchPosition, TouchPhase touchPhase)
    {
        if (touchPhase == TouchPhase.Began)
        {
            _touchOrigin = touchPosition;
            _isSliding = true;
        }
        else if (_isSliding == true && touchPhase == TouchPhase.Moved)
        {
            var touchDelta = touchPosition.x - _touchOrigin.x;
            var touchDeltaY = touchPosition.y - _touchOrigin.y;
            var distance = Vector3.Distance(touchPosition, _touchOrigin);
            // Distance is measured as a fraction of screen width, so the click threshold does not
            // depend on resolution; e.g. a 192 px drag on a 1920 px screen is 0.1.
            var touchDistancePct = distance / Screen.width;

            if (touchDistancePct > ScriptableObjectsManager.Settings.LevelSelectMaxPctOfWidthToClick)
            {
                _isDoingHorizontalSlide = true;
            }

            // Only drags that are more horizontal than vertical move the panel; e.g. a drag of
            // (+40, -60) is ignored.
            if (Mathf.Abs(touchDelta) > Mathf.Abs(touchDeltaY))
            {
                DoHorizontalSlide(touchDelta);
            }
        }
        else if (touchPhase == TouchPhase.Ended || touchPhase == TouchPhase.Canceled)
        {
            _isSliding = false;
            _isDoingHorizontalSlide = false;
            _previousHorizontalSlideX = 0;
            LevelsPanel.transform.DOLocalMoveX(0, 0.3f).SetEase(Ease.OutCirc);
        }
    }

    /// <summary>
    /// x is the total horizontal offset from the touch origin, in pixels.
    /// </summary>
    private void DoHorizontalSlide(float x)
    {        
        float actualXPct = x / Screen.width;
        // The panel is moved by the change since the last frame rather than by x, because the
        // blendable move tweens add up.
        float deltaX = x - _previousHorizontalSlideX;
        _previousHorizontalSlideX = x;
        LevelsPanel.transform.DOBlendableLocalMoveBy(new Vector3(deltaX, 0, 0), 0.1f);
        var cg = LevelsPanel.SafeGetComponent<CanvasGroup>(true);
        float maxPctOfWidthToSlide = ScriptableObjectsManager.Settings.LevelSelectPctOfWidthToSlide;
        float alpha;
        // Opacity maps the drag fraction from 0.8 at the origin down to 0 at maxPctOfWidthToSlide,
        // symmetrically in both directions.
        if (actualXPct > 0)
        {
            alpha = DataHelper.Map(actualXPct, 0, maxPctOfWidthToSlide, 0.8f, 0);
        }
        else
        {
            alpha = DataHelper.Map(actualXPct, -maxPctOfWidthToSlide, 0, 0.0f, 0.8f); 
        }
        cg.DOFade(alpha, 0.1f);
        // Dragging right past the limit opens the previous chapter and dragging left opens the
        // next; clearing _isSliding stops further Moved updates until a new press begins.
        if (actualXPct > maxPctOfWidthToSlide)
        {
            _isSliding = false;
            _isDoingHorizontalSlide = false;
            PreviousButtonClickHandler();
        }
        else if (actualXPct < -maxPctOfWidthToSlide)
        {
            _isSliding = false;
            _isDoingHorizontalSlide = false;
            NextButtonClickHandler();
        }
    }

    /// <summary>
    /// When the navigation controller starts a transition, the cover fades in over 0.4 s; garbage
    /// collection and OnEndTransitionEvent run only after that fade, so listeners act behind an
    /// opaque screen.
    /// </summary>
    private void NavigationController_OnStartTransitionEvent(object sender, EventArgs e)
    {
        LoadingOverImage.SetAlpha(0);
        LoadingOverImage.gameObject.SetActive(true);
        LoadingOverImage.DOFade(1.0f, 0.4f).OnComplete(() =>
        {
            GC.Collect();
            RaiseOnEndTransitionEvent();
        });
    }

    public event EventHandler OnEndTransitionEvent;
    private void RaiseOnEndTransitionEvent()
    {
        if (OnEndTransitionEvent != null)
        {
            OnEndTransitionEvent(this, new EventArgs());
        }
    }

    /// <summary>
    /// Rebuilds the page for one chapter. Everything before the yield runs synchronously inside
    /// StartCoroutine, so callers already see the changed CurrentChapter when StartCoroutine
    /// returns.
    /// </summary>
    private IEnumerator Setup(int chapterNumber)
    {
        _isSetupComplete = false;

        UserDataManager.CurrentChapter = chapterNumber;
        LevelsPanel.DestroyChildren();

        // On envoi la page actuelle en x = 0
        LevelsPanel.transform.DOKill();
        // DOKill just above stops any slide tweens, so this move back to x = 0 is not fought by
        // them.
        LevelsPanel.transform.DOLocalMoveX(0, 1f).SetEase(Ease.OutCirc);
        Title.text = GameDataHelper.ToRoman(UserDataManager.CurrentChapter);

        // Each chapter arrow is shown only when a neighbouring chapter exists on that side.
        PreviousButton.SetActive(UserDataManager.CurrentChapter > 1);
        NextButton.SetActive(UserDataManager.CurrentChapter < ScriptableObjectsManager.Settings.NbChapters);
        
        _nbLevelsInChapter = UserDataManager.GetNumberOfLevelsInChapter(UserDataManager.CurrentChapter);

        // Level buttons get staggered show delays: level 1 at 0.25 s, level 2 at 0.30 s, and level
        // 10 at 0.70 s.
        float delayToShow = 0.25f;
        for (int i = 1; i <= _nbLevelsInChapter; i++)
        {
            GameObject go = Instantiate(LevelControlPrefab);
            go.transform.SetParent(LevelsPanel.transform);
            bool locked = UserDataManager.IsLevelLocked(UserDataManager.CurrentChapter, i);
            var ctrl = go.SafeGetComponent<LevelButtonController>(true);
            ctrl.Setup(UserDataManager.CurrentChapter,
                       UserDataManager.GetLevelMission(UserDataManager.CurrentChapter, i),
                       this,
                       delayToShow,
                       locked);
            delayToShow += 0.05f;
        }

        // The objectives counter fades in from transparent after 0.5 s and shows completed goals
        // over total goals, e.g. 4/12.
        var objectiveCg = ObjectivesCounterPanel.GetComponent<CanvasGroup>();
        objectiveCg.alpha = 0f;
        objectiveCg.DOFade(1.0f, 0.5f).SetDelay(0.5f);
        int nbObjectivesInChapter = UserDataManager.GetNumberOfGoalsInChapter(UserDataManager.CurrentChapter);
        int nbObjectivesFulfiledInChapter = UserDataManager.GetNumberOfGoalsCompletedInChapter(UserDataManager.CurrentChapter);
        var formattedCounter = nbObjectivesFulfiledInChapter + "/" + nbObjectivesInChapter;
        ObjectivesCounterText.text = formattedCounter;
        
        // On attend la fin de frame pour que tout ce qu'on a instancié soit prêt (en particulier l'overcanvas)
        yield return new WaitForEndOfFrame();

        // The selection comes from CurrentLevel, which is one-based; a CurrentLevel of 0 would
        // give -1 and is clamped to 0.
        _currentlySelectedIndex = UserDataManager.CurrentLevel - 1;

        if (_currentlySelectedIndex < 0)
        {
            _currentlySelectedIndex = 0;
        }

        HighlightCurrentlySelectedLevel();

        _isSetupComplete = true;
    }

    private void HighlightCurrentlySelectedLevel()
    {
        // Highlighting is skipped on touch screens.
        if (TouchHelper.IsTouchScreen == false)
        {
            for (int i = 0; i < LevelsPanel.transform.childCount; i++)
            {
                GameObject levelButtonContainer = LevelsPanel.transform.GetChild(i).gameObject;

                // Recherche si level control
                var levelButton = levelButtonContainer.SafeGetComponent<LevelButtonController>(true);
                if (levelButton != null)
                {
                    if (i == _currentlySelectedIndex)
                    {
                        levelButton.Highlight();
                    }
                    else
                    {
                        levelButton.StopHighlight();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keyboard and gamepad selection in ManageInput also calls this. Clicks are ignored during a
    /// drag, a locked level makes the full product button wobble, and an unlocked one is passed to
    /// the navigation controller.
    /// </summary>
    public void OnLevelButtonClicked(int chapterNb, int levelNb)
    {
        if (_isDoingHorizontalSlide == false)
        {
            _soundManager.PlayButtonClickedSound();

            bool locked = UserDataManager.IsLevelLocked(UserDataManager.CurrentChapter, levelNb);

            if (locked)
            {
                StartCoroutine(DoOscilationOnFullProductPageButton());
            }
            else
            {
                _navigationController.PlayLevel(chapterNb, levelNb);
            }
        }
    }

    /// <summary>
    /// Tilts the button to -2° in 0.1 s, then plays a sequence that swings to +2° and back to -2°
    /// (0.4 s) twice, and finally returns it to 0°; about 1.1 s in all.
    /// </summary>
    private IEnumerator DoOscilationOnFullProductPageButton()
    {
        FullProductPageButton.transform.DOLocalRotate(new Vector3(0, 0, -2), 0.1f).SetEase(Ease.InOutCubic);
        yield return new WaitForSeconds(0.1f);
        Sequence oscillationSequence = DOTween.Sequence();
        oscillationSequence.Append(FullProductPageButton.transform.DOLocalRotate(new Vector3(0, 0, 2), 0.2f).SetEase(Ease.InOutCubic));
        oscillationSequence.Append(FullProductPageButton.transform.DOLocalRotate(new Vector3(0, 0, -2), 0.2f).SetEase(Ease.InOutCubic));
        oscillationSequence.SetLoops(2, LoopType.Restart).OnComplete(() =>
        {
            FullProductPageButton.transform.DOLocalRotate(Vector3.zero, 0.2f).SetEase(Ease.InOutCubic);
        });
    }

    /// <summary>
    /// Resets CurrentLevel to 1 before rebuilding, so the first level of the new chapter is
    /// selected unless the caller overwrites it right after, as ManageInput does for left moves.
    /// </summary>
    public void PreviousButtonClickHandler()
    {
        if (UserDataManager.CurrentChapter > 1)
        {
            if (_soundManager != null)
            {
                _soundManager.PlayButtonClickedSound();
            }

            UserDataManager.CurrentLevel = 1;
            StartCoroutine(Setup(UserDataManager.CurrentChapter - 1));
        }
    }

    /// <summary>
    /// Works like the previous-chapter handler, but is bounded by the configured chapter count.
    /// </summary>
    public void NextButtonClickHandler()
    {
        if (UserDataManager.CurrentChapter < ScriptableObjectsManager.Settings.NbChapters)
        {
            if (_soundManager != null)
            {
                _soundManager.PlayButtonClickedSound();
            }

            UserDataManager.CurrentLevel = 1;
            StartCoroutine(Setup(UserDataManager.CurrentChapter + 1));
        }
    }

    public void SettingsButtonClickHandler()
    {
        if (_soundManager != null)
        {
            _soundManager.PlayButtonClickedSound();
        }

        SettingsPanel.GetComponent<SettingsPanel>().ShowOrHide();
    }

    public void AchievementsButtonClickHandler()
    {
        if (_soundManager != null)
        {
            _soundManager.PlayButtonClickedSound();
        }

        _achievementsManager.DisplayAchievementsList();
    }
}
