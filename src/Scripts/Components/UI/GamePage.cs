using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;
using DG.Tweening;
using System.Linq;

/// <summary>
/// One per object: it takes GameManager and NavigationController from its own game object.
/// </summary>
[DisallowMultipleComponent]
public class GamePage : MonoBehaviour {

    #region Inspector fields

    [Header("Objects")]
    public GameObject LoadingBackground;
    public GameObject OverCanvas;

    [Header("UI")]
    public GameObject RestartButton;

    public GameObject MainPanel;
    
    public GameObject RatingPanel;

    public GameObject InfoPanel;

    public GameObject BagPanel;

    public GameObject ObjectivesButtonPanel;


    public GameObject ObjectivesPanel;

    public GameObject EffectiveMolusOnHeroPanel;

    public GameObject SettingsPanel;

    public GameObject AboutPanel;

    public GameObject NbMovesPanel;

    public Text NbMovesText;

    public GameObject LevelNumberPanel;

    public Text LevelNumberText;

    public Image BagPanelHelpImage;

    public Image SwitchBagPanelHelpImage;

    public GameObject MolusTutorialTargetArrow;

    [Header("Prefabs")]
    public GameObject InputManagerPrefab;

    public Sprite JoystickHelpImage;

    public Sprite KeyboardHelpImage;

    #endregion

    #region Private members

    /// <summary>
    /// False until a turn starts and while a move, molus or target is being handled. During that
    /// time, inputs are queued as a WaitingAction instead of acting.
    /// </summary>
    private bool _listenToUserInput = false;

    private BoardInputModeEnum _boardInputMode;

    /// <summary>
    /// True from the start of the player's turn until a move is accepted or a molus is consumed.
    /// </summary>
    private bool _listenToMolusManualActivation;

    /// <summary>
    /// Cleared when a slide completes, times out or ends, so one press gives at most one direction.
    /// </summary>
    private bool _isSliding;

    private float _slideStartTime;

    private Vector2 _touchOrigin = Vector2.zero;

    /// <summary>
    /// -1 when no bag slot is highlighted. OnManualMolusActivationCancelled uses it to decide
    /// whether to return to the selection.
    /// </summary>
    private int _currentMolusSelectionIndex = -1;

    private GameManager _gameManager;

    private SoundManager _soundManager;

    private CutscenesManager _cutscenesManager;

    private NavigationController _navigationController;

    private BagPanelController _bagPanelController;

    private EffectiveMolusPanelController _effectiveMolusPanelController;
    
    private MainPanel _mainPanel;

    private GoalsButtonController _objectivesButtonPanel;

    private ObjectivesPanel _objectivesPanel;

    private CanvasGroup _levelNumberCanvas;
    
    private CanvasGroup _nbMovesCanvas;

    private InputControllerEnum _lastDirectionInputController;

    /// <summary>
    /// Set once the keyboard or joystick has given a direction; it is never cleared.
    /// </summary>
    private bool _hasAlreadMovedUsingKeyboardOrJoystick;

    /// <summary>
    /// Holds at most one queued input. A newer one replaces it, and it is replayed once input is
    /// listened to again.
    /// </summary>
    private WaitingAction _waitingAction;

    private GameObject _molusTutorialArrow;

    private Sequence _bagPanelHelpImageOscillation;

    /// <summary>
    /// A joystick gives one direction per push; the stick must come back near the centre before the
    /// next one.
    /// </summary>
    private bool _hasResetJoystickMoveSinceLastMove = true;

    #region Input

    /// <summary>
    /// Rewired player 0 is the only player read.
    /// </summary>
    private Player _player;

    #endregion

    #endregion


    #region OnCode event handlers

    // OnEndTransitionEvent
    public event System.EventHandler OnEndTransitionEvent;

    // RaiseOnEndTransitionEvent
    private void RaiseOnEndTransitionEvent() {
        if (OnEndTransitionEvent != null)
            OnEndTransitionEvent(this, new System.EventArgs());
    }

    #endregion


    #region MonoBehaviour methods

    void Awake() {
        _gameManager = gameObject.SafeGetComponent<GameManager>();

        _navigationController = gameObject.SafeGetComponent<NavigationController>();

        // Needed before OnEnable, which Unity calls right after Awake and which subscribes to this
        // controller.
        _bagPanelController = BagPanel.GetComponent<BagPanelController>();

        _effectiveMolusPanelController = EffectiveMolusOnHeroPanel.GetComponent<EffectiveMolusPanelController>();

        _mainPanel = MainPanel.GetComponent<MainPanel>();

        _objectivesButtonPanel = ObjectivesButtonPanel.GetComponent<GoalsButtonController>();

        _objectivesPanel = ObjectivesPanel.GetComponent<ObjectivesPanel>();

        // Create Input MANAGER
        if (!gameObject.HasComponent<Rewired.InputManager>()) {
            // Instantiated only when this game object has no Rewired InputManager, because ReInput
            // needs one before GetPlayer below.
            Instantiate(InputManagerPrefab);
        }

        // Get the Rewired Player object for this player.
        _player = ReInput.players.GetPlayer(0);
    }

    // Use this for initialization
    void Start() {
        // The global controllers object is found by tag. SettingsManager and SoundManager may each
        // be missing; that only logs a warning.
        GameObject globalController = GameObject.FindGameObjectWithTag(ScriptableObjectsManager.Settings.GlobalControllersTag);

        // Get CutscenesManager
        _cutscenesManager = globalController.SafeGetComponent<CutscenesManager>();

        // Apply graphic settings
        SettingsManager settingsManager = globalController.SafeGetComponent<SettingsManager>();
        if (settingsManager != null) {
            settingsManager.UpdateQualitySettings();
        } else {
            DebugHelper.LogWarning("GamePage Start couldn't get SettingsManager");
        }

        // Init SoundManager
        _soundManager = globalController.SafeGetComponent<SoundManager>();
        if (_soundManager != null) {
            // Stops whatever was playing before this page, then switches to ambience.
            _soundManager.StopAllSounds();

            _soundManager.SwitchToAmbience();
        } else {
            DebugHelper.LogWarning("GamePage Start couldn't get SoundManager");
        }

        // Do init game
        StartCoroutine(InitGame());
    }

    // Update is called once per frame
    void Update() {
        // ManageInput contains no yield return, so each call runs to completion inside
        // StartCoroutine during this frame.
        StartCoroutine(ManageInput());
    }

    // OnEnable
    void OnEnable() {
        // Removed again in OnDisable, so a disabled page ignores bag clicks and panel closings.
        _bagPanelController.MolusClickedEvent += OnMolusClickedEvent;

        SettingsPanel.GetComponent<SettingsPanel>().OnCloseOverPanelEvent += OnCloseOverPanel;

        AboutPanel.GetComponent<AboutPanel>().OnCloseOverPanelEvent += OnCloseOverPanel;
    }

    // OnDisable
    void OnDisable() {
        // Unity reports a destroyed panel as null, so these checks skip panels already gone.
        if (AboutPanel != null) {
            AboutPanel.GetComponent<AboutPanel>().OnCloseOverPanelEvent -= OnCloseOverPanel;
        }

        if (SettingsPanel != null)  {
            SettingsPanel.GetComponent<SettingsPanel>().OnCloseOverPanelEvent -= OnCloseOverPanel;
        }

        _bagPanelController.MolusClickedEvent -= OnMolusClickedEvent;

        // Removing a handler that was never added does nothing, so this is correct whether or not
        // a transition was started.
        _navigationController.OnStartTransitionEvent -= NavigationController_OnStartTransitionEvent;

        // Reset underwater color here, because it is not reset when using settings and restart level buttons
        ScriptableObjectsManager.Effects.UnderwaterMaterial.color = ScriptableObjectsManager.Settings.UnderwaterColorPool;

        ScriptableObjectsManager.Effects.ShadowOnWaterMaterial.color = ScriptableObjectsManager.Settings.ShadowOnWaterColorPool;
    }

    #endregion


    #region Game handling

    // Init game
    private IEnumerator InitGame() {
        // Until level 1 is finished, the game always opens on chapter 1, level 1.
        if (!UserDataManager.UserAppData.HasFinishedLevel1) {
            UserDataManager.CurrentChapter = 1;

            UserDataManager.CurrentLevel = 1;
        }

        // Set before the level is shown, so the pool is drawn in the colours of its environment.
        SetUnderwaterMaterialColor();

        
        // Init level number
        _levelNumberCanvas = LevelNumberPanel.GetComponent<CanvasGroup>();
        // Stays hidden until DisplayInGamePanels fades it in.
        _levelNumberCanvas.alpha = 0f;

        LevelNumberText.text = GameDataHelper.ToRoman(UserDataManager.CurrentChapter) + " - " + UserDataManager.CurrentLevel.ToString();
        
        // Init nb moves
        _nbMovesCanvas = NbMovesPanel.GetComponent<CanvasGroup>();
        // Stays hidden until DisplayInGamePanels fades it in, and only when moves are relevant.
        _nbMovesCanvas.alpha = 0f;

        // 0 shows an empty text rather than "0".
        UpdateNbMovesPanel(0);
        
        // Wait for game manager to be setup in current level
        yield return StartCoroutine(_gameManager.DoWaitSetupGame());

        // Init bag panel
        _bagPanelController.Init(_gameManager.NbInventorySlotsInLevel);

        // Init objectives button
        if (_gameManager.Level.Goals.Count > 1) {
            // A level with a single goal gets no objectives indicators.
            List<GoalCompletionEnum> indicatorsCompletion = _gameManager.Level.Goals.Select(e => e.GoalCompletion).ToList();
            _objectivesButtonPanel.Init(indicatorsCompletion);
        }

        DisplayMainPanelButton();

        DisplayInGamePanels();


        // ManageInput ignores all input while the loading background is active, which lasts until
        // the end of its 0.4 s fade.
        HideLoadingBackground();

        yield return StartCoroutine(_gameManager.DoWaitEnterCurrentPool(true));

        // Inputs captured while the pool was being entered are dropped before the first turn.
        RemoveWaitingAction();

        ResetSlide();

        // Board input is accepted only from this point on.
        StartPlayerTurn();
    }


    // Display loading background
    private void DisplayLoadingBackground() {
        SpriteRenderer loadingBackgroundSpriteRenderer = LoadingBackground.SafeGetComponent<SpriteRenderer>();
        if (loadingBackgroundSpriteRenderer != null) {
            // Kills any running fade, so an earlier fade-out cannot deactivate the background
            // afterwards.
            loadingBackgroundSpriteRenderer.DOKill();

            loadingBackgroundSpriteRenderer.SetAlpha(1f);

            LoadingBackground.SetActive(true);
        }
    }

    // Hide loading background
    private void HideLoadingBackground() {
        SpriteRenderer loadingBackgroundSpriteRenderer = LoadingBackground.SafeGetComponent<SpriteRenderer>();
        if (loadingBackgroundSpriteRenderer != null) {
            loadingBackgroundSpriteRenderer.DOKill();
            
            float duration = 0.4f;

            // The background is deactivated only when the fade ends; until then, input stays
            // blocked.
            loadingBackgroundSpriteRenderer.DOFade(0f, duration).OnComplete(() => { LoadingBackground.SetActive(false); });
        }
    }

    // Set color of material to apply under levels based on settings assigned to the corresponding game page
    private void SetUnderwaterMaterialColor() {
        switch (UserDataManager.CurrentLevelEnvironment) {
            case LevelEnvironmentEnum.SwimmingPool:
                ScriptableObjectsManager.Effects.UnderwaterMaterial.color = ScriptableObjectsManager.Settings.UnderwaterColorPool;

                ScriptableObjectsManager.Effects.ShadowOnWaterMaterial.color = ScriptableObjectsManager.Settings.ShadowOnWaterColorPool;
                break;
            case LevelEnvironmentEnum.River:
                ScriptableObjectsManager.Effects.UnderwaterMaterial.color = ScriptableObjectsManager.Settings.UnderwaterColorRiver;

                ScriptableObjectsManager.Effects.ShadowOnWaterMaterial.color = ScriptableObjectsManager.Settings.ShadowOnWaterColorRiver;
                break;
            case LevelEnvironmentEnum.Sea:
                ScriptableObjectsManager.Effects.UnderwaterMaterial.color = ScriptableObjectsManager.Settings.UnderwaterColorSea;

                ScriptableObjectsManager.Effects.ShadowOnWaterMaterial.color = ScriptableObjectsManager.Settings.ShadowOnWaterColorSea;
                break;
            default:
                DebugHelper.LogError("SetUnderwaterMaterialColor : unknown chapter number : " + UserDataManager.CurrentChapter);
                break;
        }
    }


    // Start player turn
    public void StartPlayerTurn() {
        // Every turn starts in hero-move mode, with molus activation open again.
        _boardInputMode = BoardInputModeEnum.ListenToMoveHero;

        StartListeningToMolusManualActivation();

        StartListeningToUserInput();
    }


    // Stop listen to user input
    private void StopListeningToUserInput() {
        // Also cancels a slide in progress, so a half-made swipe is not completed later.
        _listenToUserInput = false;

        _isSliding = false;

        _slideStartTime = 0f;
    }

    // Start listen to user input
    private void StartListeningToUserInput() {
        _listenToUserInput = true;
    }

    // Start listen to clicks on molus
    private void StartListeningToMolusManualActivation() {
        _listenToMolusManualActivation = true;

        _bagPanelController.EnableActions();
    }

    private void StopListeningToMolusManualActivation() {
        _listenToMolusManualActivation = false;

        _bagPanelController.DisableActions();
    }


    // Start listen to molus manual activation, making a bag slot highlighted
    private void StartListeningToMoveMolusSelection(int startIndex) {
        // From now on, direction input moves the bag selection instead of the hero.
        _boardInputMode = BoardInputModeEnum.ListenToMoveMolusSelection;

        _currentMolusSelectionIndex = startIndex;

        // Clears any highlight at once (0 s) before highlighting the start slot.
        _bagPanelController.StopHighlightSelection(0f);

        _bagPanelController.StartHighlightSelection(_currentMolusSelectionIndex);
    }

    // Stop listen to molus manuel activation
    private void StopListeningToMoveMolusSelection(float duration = 0.2f) {
        // Reset to -1 so that a later cancellation does not return to the selection.
        _currentMolusSelectionIndex = -1;

        _bagPanelController.StopHighlightSelection(duration);

        _boardInputMode = BoardInputModeEnum.ListenToMoveHero;
    }

    // Update the index of the highlighted bag slot
    private void MoveMolusSelection(int newIndex) {
        _currentMolusSelectionIndex = newIndex;

        // The previous highlight fades over 0.2 s while the new one starts.
        _bagPanelController.StopHighlightSelection(0.2f);

        _bagPanelController.StartHighlightSelection(_currentMolusSelectionIndex);
    }


    // Manage win
    public IEnumerator ManageWin() {
        if (_soundManager != null) {
            _soundManager.SwitchToMusic();
        }
        
        // If the level has more than 1 goal, we load their completion to be able to party animation or nonparty animation at narrative scene
        _cutscenesManager.GoalsCompletion = null;

        // GoalsCompletion was just cleared, so with one goal or no saved missions it stays null
        // rather than keeping an earlier level's list.
        if (_gameManager.Level.Goals.Count > 1) {
            Dictionary<int, GoalCompletionEnum> currentLevelMissions = UserDataManager.GetLevelMission(UserDataManager.CurrentChapter, 
                                                                                                        UserDataManager.CurrentLevel).GetGoalMissions();

            // Check that objectives were registered
            if (currentLevelMissions != null) {
                // Set goal completion for cutscene manager
                List<GoalCompletionEnum> goalsCompletion = new List<GoalCompletionEnum>();

                foreach (KeyValuePair<int, GoalCompletionEnum> goalMissionPair in currentLevelMissions) {
                    goalsCompletion.Add(goalMissionPair.Value);
                }

                _cutscenesManager.GoalsCompletion = goalsCompletion;
            }
        }

        // Play win narrative scene
        _cutscenesManager.PlayScene();

        // The yield makes this an iterator; it finishes one frame after the scene starts.
        yield return null;
    }

    // Manage loss
    public IEnumerator ManageLost() {
        // A loss restarts the level at once, with the same sound and transition as the restart
        // button.
        RestartButtonHandler();

        yield return null;
    }

    #endregion


    #region UI

    // Display the main panel
    private void DisplayMainPanelButton() {
        // The main panel button stays hidden until level 1 has been finished.
        if (UserDataManager.UserAppData.HasFinishedLevel1) {
            _mainPanel.Show();
        }
    }

    // Hide the main panel
    private void HideMainPanelButton() {
        // Force closing of main panel
        if (_mainPanel.IsOpen) {
            _mainPanel.Close();
        }

        _mainPanel.Hide();
    }

    // Display canvas group of Ui elements that are displayed during game -> Objectives and molus panels
    private void DisplayInGamePanels() {
        // Each panel appears only when the level uses it: inventory slots, an active molus on the
        // hero, or more than one goal.
        if (_gameManager.NbInventorySlotsInLevel > 0) {
            _bagPanelController.Show();
        }

        if (_gameManager.HeroController.ActiveMolusEffect != null) {
            _effectiveMolusPanelController.Show();
        }

        if (_gameManager.Level.Goals.Count > 1) {
            _objectivesButtonPanel.Show();
        }

        if (UserDataManager.UserAppData.HasFinishedLevel1) {
            // Killed before fading, so a running fade-out cannot override this fade-in.
            _levelNumberCanvas.DOKill();

            // Fades in over 0.7 s after a 0.8 s delay.
            _levelNumberCanvas.DOFade(1f, 0.7f).SetDelay(0.8f);
        }


        bool isNbMovePanelDisplayed = false;

        if (ScriptableObjectsManager.Settings.AlwaysDisplayNbMoveInputs) {
            isNbMovePanelDisplayed = true;
        } else {
            // Check if level has move inputs aims in goals during the game
            for (int i = 1; i < _gameManager.Level.Goals.Count; i++) {
                // The loop starts at index 1, so the first goal's move-input aims are not checked
                // here.
                if (_gameManager.Level.Goals[i].ContainsMoveInputAim()) {
                    isNbMovePanelDisplayed = true;

                    break;
                }
            }
        }

        if (isNbMovePanelDisplayed) {
            _nbMovesCanvas.DOKill();

            _nbMovesCanvas.DOFade(1f, 0.7f).SetDelay(0.8f);
        }
    }

    // Hide canvasgroups of Ui elements that are displayed during game
    private void HideInGamePanels() {
        _bagPanelController.Hide();

        _effectiveMolusPanelController.Hide(false);

        _objectivesButtonPanel.Hide();


        _levelNumberCanvas.DOKill();

        _levelNumberCanvas.DOFade(0f, 0.3f);


        _nbMovesCanvas.DOKill();

        _nbMovesCanvas.DOFade(0f, 0.3f);
        
    }

    // Open or close the main panel
    public void OpenOrCloseMainPanel() {
        // Opening hides the in-game panels and closing brings them back. When the button is not
        // displayed, only the error sound plays.
        if (_mainPanel.IsDisplayed) {
            _soundManager.PlayButtonClickedSound();

            if (!_mainPanel.IsOpen) {
                HideInGamePanels();

                _mainPanel.Open();
            } else {
                _mainPanel.Close();

                DisplayInGamePanels();
            }
        } else {
            _soundManager.PlayErrorSound();
        }
    }

    // Open or close the objectives panel
    public void OpenOrCloseObjectivesPanel() {
        // The error sound plays when the button is uninitialised, or when it is closed with a
        // single goal. Otherwise this opens the panel, or closes it and restores the UI.
        if (_objectivesButtonPanel.IsInitialized) {
            if (!_objectivesPanel.IsOpen) {
                if (_gameManager.Level.Goals.Count > 1) {
                    
                    // The main button and in-game panels stay hidden while the objectives panel is
                    // open, and are restored when it closes.
                    HideMainPanelButton();

                    HideInGamePanels();

                    _objectivesPanel.Setup(UserDataManager.CurrentChapter, 
                                           UserDataManager.CurrentLevel,
                                           _soundManager, 
                                           _navigationController, 
                                           _gameManager.Level.Goals);

                    _objectivesPanel.Show();
                }
                else {
                    _soundManager.PlayErrorSound();
                }              
            } else {
                _objectivesPanel.Hide();

                DisplayMainPanelButton();
                
                DisplayInGamePanels();
            }
        } else {
            _soundManager.PlayErrorSound();
        }
    }

    // Restore header and bottom after closing over panels by animation button
    private void OnCloseOverPanel(object sender, System.EventArgs e) {
        DisplayMainPanelButton();

        DisplayInGamePanels();
    }


    // Wait for ShowRatingPanel coroutine to finish
    public IEnumerator DoWaitShowRatingPanel()
    {
        RatingPanel rp = RatingPanel.GetComponent<RatingPanel>();

        rp.Show();

        HideInGamePanels();

        HideMainPanelButton();

        _objectivesButtonPanel.gameObject.SetActive(false);

        // Returns once the rating panel is no longer displayed. The objectives button deactivated
        // above is not restored here.
        yield return new WaitUntil(delegate { return !rp.IsDisplayed; });
    }

    #endregion


    #region Button handlers

    // User clicked main panel button, either on open or close state
    public void MainPanelButtonHandler() {
        OpenOrCloseMainPanel();
    }


    // User clicked objectives button
    public void ObjectivesButtonHandler() {
        OpenOrCloseObjectivesPanel();
    }

    // User clicked restart level button
    public void RestartButtonHandler() {
        _soundManager.PlayButtonClickedSound();

        _objectivesPanel.Hide();

        HideMainPanelButton();

        HideInGamePanels();

        // Added just before navigating so that the loading background fades in over the
        // transition; the handler then removes itself.
        _navigationController.OnStartTransitionEvent += NavigationController_OnStartTransitionEvent;

        _navigationController.PlayLevel(UserDataManager.CurrentChapter, UserDataManager.CurrentLevel);
    }

    // User clicked level select button
    public void LevelSelectButtonHandler() {
        _soundManager.PlayButtonClickedSound();

        _objectivesPanel.Hide();

        HideMainPanelButton();

        HideInGamePanels();

        _navigationController.OnStartTransitionEvent += NavigationController_OnStartTransitionEvent;

        _navigationController.GoToLevelSelect();
    }
    
    // User clicked settings button
    public void SettingsButtonClickHandler() {
        _soundManager.PlayButtonClickedSound();

        HideMainPanelButton();

        HideInGamePanels();

        // OnCloseOverPanel restores the main button and in-game panels when this panel closes.
        SettingsPanel.GetComponent<SettingsPanel>().Show();
    }

    // User clicked "yes" in rating panel
    public void OnRateYesButtonClick() {
        _gameManager.OpenStorePageForRating();

        RatingPanel rp = RatingPanel.GetComponent<RatingPanel>();

        rp.Hide();
    }

    #endregion


    #region Input

    /// <summary>
    /// Checked in order each frame: blocking overlays, global shortcuts, the objectives panel, the
    /// menu, the main panel state, the queued action, then board input for the current mode. The
    /// first step that applies ends processing for the frame.
    /// </summary>
    private IEnumerator ManageInput() {
        // Do not allow any inputs while loading background is displayed
        if (LoadingBackground.activeInHierarchy) {
            yield break;
        }

        // Do not allow any inputs while over panel is displayed
        if (OverCanvas.activeInHierarchy) {
            yield break;
        }

        // Handle manual inputs : restart, level select, open or close objectives panel
        if (_player.GetButtonUp("Restart") ||
            Input.GetKeyDown(KeyCode.R)) {

            // Restart works in every mode, even while input is locked.
            RestartButtonHandler();
            yield break;
        } else if (
            _player.GetButtonUp("Level Select") ||
            Input.GetKeyDown(KeyCode.L) ||
            ((Input.GetKeyUp(KeyCode.Escape) && _boardInputMode == BoardInputModeEnum.ListenToMoveHero))) {

                // Escape opens level select only in hero-move mode; in the other modes it cancels.
                LevelSelectButtonHandler();
                yield break;
        } else if (
            _player.GetButtonUp("Objectives") ||
            Input.GetKeyUp(KeyCode.O)) {

            ObjectivesButtonHandler();
            yield break;
        }

        // Do not process the next input if objectives panel is open
        if (_objectivesPanel.IsOpen) {
            // While the objectives panel is open, only the shortcuts above work.
            yield break;
        }
        
        // Handle opening and closing of main panel
        if (_player.GetButtonUp("Menu")) {
            // Read before the main panel check, so Menu can also close an open panel.
            MainPanelButtonHandler();

            yield break;
        }

        // Do not process the next input while main panel is hidden or open
        // BUT ALWAYS process input if the level is 1x1 and it has not been finished yet
        bool isFirstLevelOfGame = UserDataManager.CurrentChapter == 1 && UserDataManager.CurrentLevel == 1;

        // Before level 1 is finished, chapter 1 level 1 still takes input while the main panel
        // button is hidden.
        if (!_mainPanel.IsDisplayed || _mainPanel.IsOpen) {
            if (!isFirstLevelOfGame || UserDataManager.UserAppData.HasFinishedLevel1) {
                yield break;
            }
        }

        // Slow down timescale while an action is waiting and we are not listening to user input
        if (_listenToUserInput == false && _waitingAction != null) {
            // The configured time scale stays in effect until the queued action is replayed, which
            // sets it back to 1.
            Time.timeScale = ScriptableObjectsManager.Settings.TimeScaleWhenPlayingWaitingActions;
            yield break;
        }

        // Handle previously saved actions elements
        if (_waitingAction != null) {
            // Replayed on the first frame after input is listened to again.
            Time.timeScale = 1f;

            if (_waitingAction.Type == WaitingActionTypeEnum.MoveHero) {
                // Value holds the direction byte stored when the input was captured.
                HandleMoveHeroInput((DirectionEnum)_waitingAction.Value);
            } else if (_waitingAction.Type == WaitingActionTypeEnum.ManualMolusActivation) {
                AttemptManualMolusActivationInput(_waitingAction.Value, false);
            } else {
                DebugHelper.LogWarning("Unknown waiting action type : " + _waitingAction.Type);
            }
            
            // Dropped after one replay, whether or not the game manager accepts it.
            RemoveWaitingAction();

            yield break;
        }

        // Read even while input is locked, so that it can be queued below.
        DirectionEnum direction = MonitorDirectionInput();

        if (_listenToUserInput) {
            Time.timeScale = 1f;
            
            switch (_boardInputMode) {
                case BoardInputModeEnum.ListenToMoveHero:
                    // Hero movement
                    if (direction != DirectionEnum.None) {
                        HandleMoveHeroInput(direction);
                    } else if (
                        Input.GetKeyUp(KeyCode.Space) ||
                        _player.GetButtonUp("Select")
                    ) {
                        AttemptManualMolusActivationInput(-1, false);
                    }

                    break;
                case BoardInputModeEnum.ListenToTarget:
                    // Mouse interaction
                    if (Input.GetMouseButtonDown(0)) {
                        // Ignore clicks on UI elements
                        if (Input.touchCount > 0) {
                            // A touch checks its own finger id, while a mouse click uses the
                            // default pointer.
                            if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
                                yield break;
                            }
                        } else if (EventSystem.current.IsPointerOverGameObject()) {
                            yield break;
                        }

                        TileCoordinates tileCoord = null;

                        RaycastHit hit;
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                        // Only a hit on an object carrying a SelectableTileController selects a
                        // tile; other hits are ignored.
                        if (Physics.Raycast(ray, out hit)) {
                            GameObject clickedGameObject = hit.transform.gameObject;

                            SelectableTileController selectableTileController = clickedGameObject.SafeGetComponent<SelectableTileController>(false);
                               
                            if (selectableTileController != null) {
                                tileCoord = selectableTileController.Coord;

                                HandleSelectTargetInput(tileCoord);
                            }
                        }
                    }

                    // Keyboard or joystick interaction
                    if (direction != DirectionEnum.None) {
                        HandleMoveTargetableTileSelectionInput(direction);
                    } else if (
                        _player.GetButtonUp("Use") ||
                        Input.GetKeyUp(KeyCode.Space)) {

                        HandleSelectTargetInput(null);
                    } else if (
                        _player.GetButtonUp("Cancel") ||
                        Input.GetKeyUp(KeyCode.Escape)) {

                        AttemptManualMolusCancellationInput();
                    }

                    break;
                case BoardInputModeEnum.ListenToMoveMolusSelection:
                    if (direction != DirectionEnum.None) {
                        int targetedIndex = -1;

                        // Only Up and Down move the bag selection. Left and Right leave -1 and
                        // play the error sound.
                        if (direction == DirectionEnum.Up) {
                            targetedIndex = _bagPanelController.PreviousActionIndex(_currentMolusSelectionIndex);
                        } else if (direction == DirectionEnum.Down) {
                            targetedIndex = _bagPanelController.NextActionIndex(_currentMolusSelectionIndex);
                        }

                        if (targetedIndex != -1) {
                            MoveMolusSelection(targetedIndex);
                        } else {
                            _soundManager.PlayErrorSound();
                        }
                    } else if (
                        _player.GetButtonUp("Use") ||
                        _player.GetButtonUp("Select") ||
                        Input.GetKeyUp(KeyCode.Space)) {
                        AttemptManualMolusActivationInput(_currentMolusSelectionIndex, false);
                    } else if (
                        _player.GetButtonUp("Cancel") ||
                        Input.GetKeyUp(KeyCode.Escape)) {
                        StopListeningToMoveMolusSelection();
                    }

                    break;
            }

            yield break;
        }
        // Save actions while input is locked
        else {
            // While input is locked, only hero-mode inputs are queued, and a newer one replaces
            // the older.
            if (_boardInputMode == BoardInputModeEnum.ListenToMoveHero) {
                if (direction != DirectionEnum.None) {
                    // Stored as its byte value, for example Left as 1.
                    _waitingAction = new WaitingAction(WaitingActionTypeEnum.MoveHero, (byte)direction);

                    yield break;
                } else if (
                    Input.GetKeyUp(KeyCode.Space) ||
                    _player.GetButtonUp("Select")
                ) {
                    // Queued only when the bag has an action. The -1 means the first action is
                    // picked on replay.
                    int nbMolusActions = _bagPanelController.NbActions;

                    if (nbMolusActions > 0) {
                        _waitingAction = new WaitingAction(WaitingActionTypeEnum.ManualMolusActivation, -1);
                    }
                }
            }
        }
    }


    // Manage direction input from either a mouse, touch, gamepad or keyboard
    // Note: uses mouse input for either touch, mouse or android remote android emulation
    private DirectionEnum MonitorDirectionInput() {
        // The loop never repeats; break only leaves early once a source has given a direction.
        DirectionEnum direction = DirectionEnum.None;

        while (true) {
            // Mouse, touch or android remote android emulation
            // Only when user is in move mode
            if (_boardInputMode == BoardInputModeEnum.ListenToMoveHero) {
                // A finger on the screen sets Touch as the last controller and skips the keyboard
                // and gamepad this frame, even when no slide completed.
                if (Input.touchCount > 0) {
                    Touch t = Input.touches[0];

                    direction = ManageSlide(t.fingerId, t.position, t.phase);

                    LastDirectionInputController = InputControllerEnum.Touch;

                    break;
                } else {
                    // ManageSlide does not read the id passed here.
                    if (Input.GetMouseButtonDown(0)) {
                        // Mouse down
                        direction = ManageSlide(10, 
                                                Input.mousePosition, 
                                                TouchPhase.Began);
                    } else if (Input.GetMouseButton(0)) {
                        // Mouse move
                        direction = ManageSlide(10, 
                                                Input.mousePosition, 
                                                TouchPhase.Moved);
                    } else if (Input.GetMouseButtonUp(0)) {
                        // Mouse up
                        direction = ManageSlide(10, 
                                                Input.mousePosition, 
                                                TouchPhase.Ended);
                    }

                    if (direction != DirectionEnum.None) {
                        LastDirectionInputController = InputControllerEnum.Mouse;

                        break;
                    }
                }
            }

            // Keyboard
            if (Input.GetKeyDown(KeyCode.LeftArrow)) {
                direction = DirectionEnum.Left;
            } else if (Input.GetKeyDown(KeyCode.RightArrow)) {
                direction = DirectionEnum.Right;
            } else if (Input.GetKeyDown(KeyCode.UpArrow)) {
                direction = DirectionEnum.Up;
            } else if (Input.GetKeyDown(KeyCode.DownArrow)) {
                direction = DirectionEnum.Down;
            }

            if (direction != DirectionEnum.None) {
                LastDirectionInputController = InputControllerEnum.Keyboard;

                break;
            }

            // Gamepad
            if (_hasResetJoystickMoveSinceLastMove) {
                // Buttons fire on release, while an axis fires as soon as it passes the threshold.
                // Horizontal is checked first, so a diagonal push gives left or right.
                if (_player.GetButtonUp("Move Left") ||
                    _player.GetAxis("Move Horizontal") < -ScriptableObjectsManager.Settings.ControllerMoveThreshold) {
                    direction = DirectionEnum.Left;
                } else if (_player.GetButtonUp("Move Right") ||
                           _player.GetAxis("Move Horizontal") > ScriptableObjectsManager.Settings.ControllerMoveThreshold) {
                    direction = DirectionEnum.Right;
                } else if (_player.GetButtonUp("Move Up") ||
                           _player.GetAxis("Move Vertical") > ScriptableObjectsManager.Settings.ControllerMoveThreshold) {
                    direction = DirectionEnum.Up;
                } else if (_player.GetButtonUp("Move Down") ||
                           _player.GetAxis("Move Vertical") < -ScriptableObjectsManager.Settings.ControllerMoveThreshold) {
                    direction = DirectionEnum.Down;
                }

                if (direction != DirectionEnum.None) {
                    _hasResetJoystickMoveSinceLastMove = false;

                    LastDirectionInputController = InputControllerEnum.Joystick;

                    break;
                }
            } else {
                // The stick counts as back in the centre once both axes are within 0.25,
                // independent of ControllerMoveThreshold.
                if (System.Math.Abs(_player.GetAxis("Move Horizontal")) < 0.25f &&
                    System.Math.Abs(_player.GetAxis("Move Vertical")) < 0.25f) {
                    _hasResetJoystickMoveSinceLastMove = true;
                }
            }
            
            break;
        }

        return direction;
    }

    // Reset slide
    private void ResetSlide() {
        _isSliding = false;

        _slideStartTime = 0f;
    }

    // Manage a slide from either a mouse, touch, gamepad or keyboard
    private DirectionEnum ManageSlide(int touchFingerId, Vector3 touchPosition, TouchPhase touchPhase) {
        // A successful slide ends the slide, so a new press is needed for the next direction.
        DirectionEnum direction = DirectionEnum.None;

        // Mouse down or touch down
        if (touchPhase == TouchPhase.Began) {
            _touchOrigin = touchPosition;

            _isSliding = true;

            _slideStartTime = Time.time;
        }
        // Mouse move or touch move
        else if (_isSliding && touchPhase == TouchPhase.Moved) {
            float slideDuration = Time.time - _slideStartTime;

            // If the slide lasted more than maximum duration to slide and did not reach minimum distance to slide,
            // cancel the slide
            if (slideDuration > ScriptableObjectsManager.Settings.MaximumDurationToSlide) {
                // For example, with MaximumDurationToSlide at 0.5, a finger moving after 0.6 s
                // drops the slide with no direction.
                _isSliding = false;
            } else {
                Vector2 touchEnd = touchPosition;

                float horizontalMoveX = touchEnd.x - _touchOrigin.x;

                float verticalMoveY = touchEnd.y - _touchOrigin.y;

                // The larger axis decides; a tie counts as vertical.
                if (Mathf.Abs(horizontalMoveX) > Mathf.Abs(verticalMoveY)) {
                    // The distance is measured as a fraction of the screen: 96 px on a 1920 px
                    // wide screen is 0.05, which is compared with MinimumMoveDistanceToSlide.
                    float percentageMaximumMoveDistance = horizontalMoveX / Screen.width;

                    if (percentageMaximumMoveDistance > ScriptableObjectsManager.Settings.MinimumMoveDistanceToSlide) {
                        // Slide right
                        _isSliding = false;

                        direction = DirectionEnum.Right;
                    }
                    else if (percentageMaximumMoveDistance < -ScriptableObjectsManager.Settings.MinimumMoveDistanceToSlide) {
                        // Slide left
                        _isSliding = false;

                        direction = DirectionEnum.Left;
                    }
                } else {
                    float percentageMaximumMoveDistance = verticalMoveY / Screen.height;

                    if (percentageMaximumMoveDistance > ScriptableObjectsManager.Settings.MinimumMoveDistanceToSlide) {
                        // Slide up
                        _isSliding = false;

                        direction = DirectionEnum.Up;
                    }
                    else if (percentageMaximumMoveDistance < -ScriptableObjectsManager.Settings.MinimumMoveDistanceToSlide) {
                        // Slide down
                        _isSliding = false;
                        
                        direction = DirectionEnum.Down;
                    }
                }
            }
        }
        // Ignore touch up event if we were not listening to move
        // Mouse up or touch up or touch canceled
        else if (touchPhase == TouchPhase.Ended || touchPhase == TouchPhase.Canceled) {
            _isSliding = false;
        }

        return direction;
    }

    // Called when OnClick trigger event in molus views. 
    // They are added at the initialization of the bag
    private void OnMolusClickedEvent(object sender, System.EventArgs e) {
        // Bag clicks act only while input is listened to; they are never queued.
        if (_listenToUserInput) {
            int index = ((IntEventArgs)e).Value;

            AttemptManualMolusActivationInput(index, true);
        }
    }

    
    // Attempt for a manual molus activation input
    private void AttemptManualMolusActivationInput(int molusIndexIfAny = -1, bool shouldCancelListeningToMoveMolusSelection = false) {
        if (_listenToMolusManualActivation) {
            // The input does not have a clicked molus index
            if (molusIndexIfAny == -1) {
                // -1 comes from the keyboard, the joystick or a replay: the first action is used
                // directly, or the selection opens when there are several.
                molusIndexIfAny = _bagPanelController.FirstActionIndex;

                // We have at least a molus, we can activate it or 
                // make the user choose one before activation if he has several molus
                if (molusIndexIfAny != -1) {
                    _soundManager.PlayButtonClickedSound();

                    // If the user has several molus, we let the user choose one before activation
                    if (_bagPanelController.NbActions > 1) {
                        StartListeningToMoveMolusSelection(molusIndexIfAny);
                    }
                    // Otherwise, we started the execution of the molus found at the specified index
                    else {
                        HandleManualMolusActivationInput(molusIndexIfAny);
                    }
                } else {
                    _soundManager.PlayErrorSound();
                }
            }
            // The input has a clicked molus index
            else {
                _soundManager.PlayButtonClickedSound();

                // A click ends the selection or target mode at once (0 s fade) before the clicked
                // slot is activated.
                if (shouldCancelListeningToMoveMolusSelection) {
                    if (_boardInputMode == BoardInputModeEnum.ListenToMoveMolusSelection || 
                        _boardInputMode == BoardInputModeEnum.ListenToTarget) {

                        StopListeningToMoveMolusSelection(0f);
                    }
                }

                HandleManualMolusActivationInput(molusIndexIfAny);
            }
        } else {
            _soundManager.PlayErrorSound();
        }
    }

    // Attempt for a manual molus cancellation input
    private void AttemptManualMolusCancellationInput() {
        if (_listenToMolusManualActivation) {
            HandleManualMolusCancellationInput();
        } else {
            _soundManager.PlayErrorSound();
        }
    }

    public InputControllerEnum LastDirectionInputController {
        get {
            return _lastDirectionInputController;
        }
        private set {
            _lastDirectionInputController = value;

            // Touch and mouse leave the flag as it is.
            if (LastDirectionInputController == InputControllerEnum.Keyboard ||
                LastDirectionInputController == InputControllerEnum.Joystick) {
                _hasAlreadMovedUsingKeyboardOrJoystick = true;
            }
        }
    }

    public bool HasAlreadyMovedUsingKeyboardOrJoystick {
        get {
            return _hasAlreadMovedUsingKeyboardOrJoystick;
        }
    }


    // Handle move hero input processing
    private void HandleMoveHeroInput(DirectionEnum direction) {
        // Input stays locked until one of the On callbacks below reopens it.
        StopListeningToUserInput();
        
        _gameManager.AttemptMoveHero(direction);
    }

    // Handle manual molus activation processing
    private void HandleManualMolusActivationInput(int molusIndex) {
        StopListeningToUserInput();
        
        _gameManager.AttemptManualMolusActivation(molusIndex);
    }
    
    // Handle manual molus cancellation processing
    private void HandleManualMolusCancellationInput() {
        StopListeningToUserInput();

        _gameManager.AttemptManualMolusCancellation();
    }


    // Handle move targetable tile selection input
    private void HandleMoveTargetableTileSelectionInput(DirectionEnum direction) {
        // Moving the target selection does not lock input.
        _gameManager.AttemptMoveTargetableTileSelection(direction);
    }

    // Handle select target input
    private void HandleSelectTargetInput(TileCoordinates coord) {
        StopListeningToUserInput();

        _gameManager.AttemptSelectTarget(coord);
    }


    // This event should be called when player attempt to move and his action was stopped
    public void OnMoveHeroInputRefused() {
        _soundManager.PlayErrorSound();

        // If the hero input is denied, we restart listening to user input
        StartListeningToUserInput();
    }

    // This event should be called when player attempt to move and his action was accepted
    public void OnMoveHeroInputAccepted() {
        // We stop listening to distinct molus activation as soon as one move is made.
        StopListeningToMolusManualActivation();
    }


    // This event should be called when checker attempt the target and found no candidates
    public void OnSelectTargetInputRefused() {
        _soundManager.PlayErrorSound();

        // Stays in target mode, so another tile can be chosen.
        StartListeningToUserInput();
    }

    // This event should be called when player selected one target from one candidate target tile
    public void OnSelectTargetInputAccepted() {
        // Input stays locked; only the mode returns to hero-move.
        _boardInputMode = BoardInputModeEnum.ListenToMoveHero;
    }


    // This event should be called when an attempt to activate manually a molus was cancelled
    public void OnManualMolusActivationCancelled() {
        // Returns to the bag selection if one was open when the activation began.
        if (_currentMolusSelectionIndex != -1) {
            StartListeningToMoveMolusSelection(_currentMolusSelectionIndex);
        } else {
            _boardInputMode = BoardInputModeEnum.ListenToMoveHero;
        }

        // Input reopens in both cases.
        StartListeningToUserInput();
    }

    // This event should be called when an attempt to activate manually a molus was accepted
    public void OnManualMolusConsumed(bool willSkipTurn) {
        StopListeningToMolusManualActivation();

        // Clears the selection index, so a later cancellation does not reopen it.
        StopListeningToMoveMolusSelection();

        // Keep listening to user input unless the turn is skipped
        if (!willSkipTurn) {
            StartListeningToUserInput();
        }
    }


    // This event should be called when user attempted to select a targetable tile and left the candidate tiles evenly aligned
    public void OnPlayerAttemptTargetSelection() {
        // A move queued while the molus was resolving is dropped, so it is not replayed during
        // target picking.
        RemoveWaitingAction();

        _boardInputMode = BoardInputModeEnum.ListenToTarget;

        StartListeningToUserInput();
    }


    // This event should be called when player takes a portal transition
    public void OnPlayerTakePortal() {
        RemoveWaitingAction();

        // A half-made slide does not carry over through the portal.
        ResetSlide();

        StartPlayerTurn();
    }


    public void RemoveWaitingAction() {
        _waitingAction = null;
    }


    private void NavigationController_OnStartTransitionEvent(object sender, System.EventArgs e) {
        // Runs once per subscription, because the handler removes itself first.
        _navigationController.OnStartTransitionEvent -= NavigationController_OnStartTransitionEvent;

        SpriteRenderer loadingBackgroundSpriteRenderer = LoadingBackground.GetComponent<SpriteRenderer>();

        loadingBackgroundSpriteRenderer.DOKill();

        // Starts transparent and fades in over 0.3 s. OnEndTransitionEvent is raised once it is
        // fully opaque.
        loadingBackgroundSpriteRenderer.SetAlpha(0f);

        LoadingBackground.SetActive(true);

        loadingBackgroundSpriteRenderer.DOFade(1f, 0.3f).OnComplete(() => {
            RaiseOnEndTransitionEvent();
        });
    }

    #endregion


    #region Tutorials

    // Tutorial - On persistent first level, for emphasize player on the fallen molus on the bag panel, in addition to the fact that the game is paused
    // Display arrow but player will no see if he use keyboard or joystick because the bag panel is at the left side of the screen
    public IEnumerator DoDisplayMolusTutorialOnBagPanel() {
        // Make slide movement to the bag panel
        BagPanel.transform.DOBlendableLocalMoveBy(new Vector3(20f, 0f, 0f), 0.3f);

        // Scale and restore normal scale for make attention and for show some bounce
        BagPanel.transform.DOScale(new Vector3(1.7f, 1.7f, 1f), 0.3f);
        // A separate tween brings the panel back to scale 1 after a 0.7 s delay, following the 0.3
        // s grow to 1.7.
        BagPanel.transform.DOScale(Vector3.one, 0.3f).SetDelay(0.7f);

        bool showHelpImage = false;

        // Tutorial - Show help image if player is using controls joystick or keyboard
        if (LastDirectionInputController == InputControllerEnum.Joystick) {
            // Mouse and touch users get the arrow instead of a help image.
            GetBagPanelHelpImage().sprite = JoystickHelpImage;
            showHelpImage = true;
        } else if (LastDirectionInputController == InputControllerEnum.Keyboard) {
            GetBagPanelHelpImage().sprite = KeyboardHelpImage;
            showHelpImage = true;
        }
        // Tutorial - If player is using touch or mouse input, point with the arrow the fallen molus
        else {
            Vector3 arrowTmpPos = new Vector2(0f, BagPanel.transform.position.y - 2f);

            DisplayMolusTutorialArrowAtPosition(arrowTmpPos);
        }

        if (showHelpImage) {
            // Make the imageappear
            GetBagPanelHelpImage().SetAlpha(0f);
            GetBagPanelHelpImage().gameObject.SetActive(true);
            GetBagPanelHelpImage().DOFade(1f, 1f);

            // Waits for the 1 s fade before reparenting.
            yield return new WaitForSeconds(1f);

            // Change parent to be able to follow the bag panel movements
            GetBagPanelHelpImage().transform.SetParent(BagPanel.transform);

            yield return new WaitForSeconds(0.5f);

            // Make an angle for emphasize the icon and make attention

            GetBagPanelHelpImage().transform.DOLocalRotate(new Vector3(0f, 0f, -6f), 0.4f).SetEase(Ease.InOutCubic);

            yield return new WaitForSeconds(0.4f);

            // Make an infinite oscillation
            Sequence oscillationSequence = DOTween.Sequence();

            oscillationSequence.Append(GetBagPanelHelpImage().transform.DOLocalRotate(new Vector3(0f, 0f, 6f), 0.8f).SetEase(Ease.InOutCubic));

            oscillationSequence.Append(GetBagPanelHelpImage().transform.DOLocalRotate(new Vector3(0f, 0f, -6f), 0.8f).SetEase(Ease.InOutCubic));

            // -1 loops forever. The sequence is kept so that HideMolusTutorialOnBagPanel can kill
            // it.
            oscillationSequence.SetLoops(-1);
            _bagPanelHelpImageOscillation = oscillationSequence;
        }
    }

    // Tutorial - Hide help arrow on the first moment if the user make the things correctly, without waiting the turnback
    public void HideMolusTutorialOnBagPanel() {
        // Hide the tutorial arrow
        if (_molusTutorialArrow != null) {
            Image arrowImage = _molusTutorialArrow.GetComponentInChildren<Image>();

            if (arrowImage != null) {
                arrowImage.DOKill();

                arrowImage.DOFade(0f, 0.2f);
            }
        }

        _bagPanelHelpImageOscillation.Kill();

        if (GetBagPanelHelpImage().gameObject.activeInHierarchy) {
            GetBagPanelHelpImage().DOFade(0f, 0.2f).OnComplete(() => {
                GetBagPanelHelpImage().gameObject.SetActive(false);
            });
        }
    }


    private Image GetBagPanelHelpImage() {
        return BagPanelHelpImage;
    }


    // Tutorial - Display the tutorial arrow at global game coordinates position
    public void DisplayMolusTutorialArrowAtPosition(Vector3 pos) {
        // Created once and reused; later calls only move it and fade it in again.
        if (_molusTutorialArrow == null) {
            _molusTutorialArrow = Instantiate(ScriptableObjectsManager.PrefabLibrary.MolusTutorialArrow);

            // Passing false keeps the prefab's local layout under the bag panel.
            _molusTutorialArrow.transform.SetParent(BagPanel.transform, false);
        }

        RectTransform molusTutorialArrowRectTransform = _molusTutorialArrow.GetComponent<RectTransform>();
        if (molusTutorialArrowRectTransform != null) {
            molusTutorialArrowRectTransform.localPosition = pos;
        }
        
        Image img = _molusTutorialArrow.GetComponentInChildren<Image>();
        if (img != null) {
            img.SetAlpha(0f);

            img.DOFade(1f, 0.7f).SetDelay(0.7f);
        }
    }

    // Tutorial - Display the target arrow on top of the npc card at global game coordinates position
    public void DisplayMolusTutorialTargetArrowAtPosition(Vector3 pos) {
        RectTransform molusTutorialArrowRectTransform = MolusTutorialTargetArrow.GetComponent<RectTransform>();
        if (molusTutorialArrowRectTransform != null) {
            molusTutorialArrowRectTransform.localPosition = pos;
        }

        MolusTutorialTargetArrow.SetActive(true);

        Image img = MolusTutorialTargetArrow.GetComponentInChildren<Image>();
        if (img != null) {
            img.SetAlpha(0f);

            img.DOFade(1f, 0.7f).SetDelay(0.7f);
        }
    }

    // Tutorial - Hide the target arrow on top of the npc card
    public void HideMolusTutorialArrowOnNPC() {
        Image img = MolusTutorialTargetArrow.GetComponentInChildren<Image>();

        if (img != null) {
            img.DOKill();

            img.DOFade(0f, 0.2f);
        }
    }

    // Tutorial - Wait to show interface hints until player have loose the game, then open main panel and show restart button icon
    public IEnumerator DoInviteToRestart() {
        yield return new WaitForSeconds(ScriptableObjectsManager.Settings.BallTutorialRestartOnWrongTargetDelay);

        if (!_mainPanel.IsOpen) {
            OpenOrCloseMainPanel();
        }

        Image restartImage = RestartButton.GetComponentInChildren<Image>();

        if (restartImage != null) {
            // 10 yoyo loops make five shrinks to 0.8 and back, after a 0.8 s delay.
            restartImage.transform.DOScale(0.8f, 0.3f).SetLoops(10, LoopType.Yoyo).SetDelay(0.8f);
        }
    }

    #endregion


    #region Molus

    public void AddMolusButton(int index, Sprite sprite, int activationNb) {
        // Ignored while the bag controller is unset.
        if (_bagPanelController != null) {
            _bagPanelController.AddMolusButton(index, sprite, activationNb);
        }
    }

    public void UpdateMolusDisplay(int index, int activationNb) {
        if (_bagPanelController != null) {
            _bagPanelController.UpdateDisplay(index, activationNb);
        }
    }

    public void RemoveMolusButtonAtIndex(int index) {
        if (_bagPanelController != null) {
            _bagPanelController.RemoveMolusButtonAtIndex(index);
        }
    }

    // Do add a target on the bag and wait for the created molus button is removed. Which means that an execution is finished
    public IEnumerator DoWaitHighlightMolusButtonAtIndex(int index) {
        if (_bagPanelController != null) {
            // Completes at once when there is no bag controller.
            yield return StartCoroutine(_bagPanelController.DoWaitHighlightMolusButtonAtIndex(index));
        }
    }

    public void StopHighlightMolusButtons() {
        _bagPanelController.StopHighlightMolusButtons();
    }

    public void OnEffectiveMolusSetOnHero(Sprite sprite, int lastForXTurns) {
        _effectiveMolusPanelController.SetupEffectiveMolus(sprite, lastForXTurns);

        _effectiveMolusPanelController.Show();
    }

    public void OnEffectiveMolusRemovedFromHero() {
        _effectiveMolusPanelController.Hide(true);
    }

    public void OnEffectiveMolusUpdate(int lastForXTurns) {
        _effectiveMolusPanelController.UpdateBadge(lastForXTurns);
    }

    #endregion


    #region Goals

    public void UpdateObjectiveIndicators(int indicatorIndex, GoalCompletionEnum goalCompletion) {
        _objectivesButtonPanel.UpdateCompletionAtIndex(indicatorIndex, goalCompletion);
    }

    public void UpdateNbMovesPanel(int nbMoves) {
        // 0 or less shows nothing.
        NbMovesText.text = nbMoves > 0 ? nbMoves.ToString() : string.Empty;
    }

    #endregion
}
