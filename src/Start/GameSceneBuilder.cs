/*
 * Builds the game scene in code, as the saved scene would hold it. It first makes the scene's own
 * prefabs, once per run. Then it creates Scene Controllers with GamePage, GameManager, GameView
 * and NavigationController and fills their references. Under GameZone it builds the board layers,
 * background and weather; on one canvas it builds the HUD, the info panel and the over-panels. An
 * object tagged with the Global Controllers tag from the settings must already exist. The info
 * panel's layout is fixed from UserDataManager's current chapter and level at build time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The GameScene as the Unity scene holds it: the Scene Controllers, the board's layers, the HUD, its panels and over-panels.
public static class GameSceneBuilder
{
    #region Private members

    // The scene's own prefabs (assets, made once per run)
    private static GameObject _bagSlotPrefab, _selectableTilePrefab, _spriteOverallPrefab;

    #endregion



    public static void Build()
    {
        // The three prefabs are made together, so the bag slot alone tells whether they exist;
        // later builds in the same run reuse them.
        if (_bagSlotPrefab == null)
        {
            BuildPrefabs();
        }
        // The same Global Controllers object is handed to both GameManager and GameView.
        GameObject globalControllers = GameObject.FindGameObjectWithTag(AssetsBuilder.Settings.GlobalControllersTag);

        // Scene Controllers, wired below
        GameObject controllers = new GameObject("Scene Controllers");
        // AddComponent runs Awake at once, before the fields below are set, so these components
        // can only rely on their references from Start onward.
        GamePage page = controllers.AddComponent<GamePage>();
        GameManager gameManager = controllers.AddComponent<GameManager>();
        GameView view = controllers.AddComponent<GameView>();
        NavigationController navigation = controllers.AddComponent<NavigationController>();
        controllers.AddComponent<ShadowController>();
        controllers.AddComponent<CycleThroughPortals>();
        gameManager.GlobalControllers = globalControllers;
        navigation.GamePage = page;

        // The camera itself comes from BuildHelper; only the following behaviour is specific to
        // this scene.
        BuildHelper.MainCamera().AddComponent<CameraFollowing>();
        // Without an EventSystem no UI button on the canvas would receive clicks.
        new GameObject("EventSystem").AddComponent<EventSystem>();

        // The board: layers in a zone shaken at the world's origin; the check-point clones stay inert
        view.GlobalControllers = globalControllers;
        // The layers are children in creation order: water, level, pool, selectable tiles, then
        // check-points.
        view.GameZone = new GameObject("GameZone");
        view.Background = BuildHelper.SpriteChild(view.GameZone, "Background").gameObject;
        view.WaterLayer = BuildHelper.Child(view.GameZone, "WaterLayer");
        view.LevelLayer = BuildHelper.Child(view.GameZone, "LevelLayer");
        view.PoolLayer = BuildHelper.Child(view.GameZone, "PoolLayer");
        view.SelectableTilesLayer = BuildHelper.Child(view.GameZone, "SelectableTilesLayer");
        view.CheckPointLayer = BuildHelper.Child(view.GameZone, "CheckPointLayer");
        view.CheckPointLayer.SetActive(false);
        view.SelectableTilePrefab = _selectableTilePrefab;
        view.SelectedSprite = BuildHelper.Blank("SelectedTile");
        view.SpriteOverallPrefab = _spriteOverallPrefab;
        view.BagIsFullSprite = BuildHelper.Blank("BagIsFull");
        // Day and night go round on the background's material; the chapter's weather blows over the board
        SpriteRenderer background = view.Background.GetComponent<SpriteRenderer>();
        // One new material becomes the background's shared material, and the same instance goes to
        // DayNightEffect, so the effect changes exactly what the background draws.
        background.sharedMaterial = new Material(Shader.Find("Sprites/DayNight")) { name = "DayNight" };
        view.Background.AddComponent<DayNightEffect>().DayNightMaterial = background.sharedMaterial;
        WeatherManager weather = BuildHelper.Child(view.GameZone, "Weather").AddComponent<WeatherManager>();
        weather.WindParticleSystem = BuildHelper.Add<ParticleSystem>(weather.gameObject, "WindParticles");
        weather.SandParticleSystem = BuildHelper.Add<ParticleSystem>(weather.gameObject, "SandParticles");

        // A world sprite outside the canvas, not a UI element.
        page.LoadingBackground = new GameObject("LoadingBackground");
        page.LoadingBackground.AddComponent<SpriteRenderer>().sprite = BuildHelper.Blank("LoadingBackground");
        page.InputManagerPrefab = BuildHelper.InputManagerPrefab();
        page.JoystickHelpImage = BuildHelper.Blank("JoystickHelp");
        page.KeyboardHelpImage = BuildHelper.Blank("KeyboardHelp");

        // HUD
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.AddComponent<CanvasScaler>();
        canvas.AddComponent<LargeScreenCanvasScaler>();
        // UI siblings draw in creation order, so later panels such as the info panel, the
        // notification and the OverCanvas appear above the HUD built first.
        BuildMainPanel(canvas, page);
        BuildBag(canvas, page);
        page.EffectiveMolusOnHeroPanel = BuildEffectiveMolusPanel(canvas);
        BuildObjectives(canvas, page);
        // Group makes these panels fully transparent until the page fades them in.
        page.NbMovesPanel = Group(canvas, "NbMovesPanel");
        page.NbMovesText = BuildHelper.TextChild(page.NbMovesPanel, "NbMovesText");
        page.LevelNumberPanel = Group(canvas, "LevelNumberPanel");
        page.LevelNumberText = BuildHelper.TextChild(page.LevelNumberPanel, "LevelNumberText");
        page.MolusTutorialTargetArrow = BuildHelper.UIChild(canvas, "MolusTutorialTargetArrow");
        BuildHelper.ImageChild(page.MolusTutorialTargetArrow, "TargetArrow");
        page.MolusTutorialTargetArrow.SetActive(false);
        page.InfoPanel = BuildInfoPanel(canvas);
        // NavigationController holds the InfoPanel component, while GamePage holds its GameObject.
        navigation.InfoPanel = page.InfoPanel.GetComponent<InfoPanel>();
        GameObject notification = Group(canvas, "AchievementsNotificationPanel");
        notification.AddComponent<AchievementsNotificationPanel>().Text = BuildHelper.TextChild(notification, "AchievementsNotificationText");
        // Built inactive; AchievementsManager finds it by searching inactive objects too.
        notification.SetActive(false);

        // Over-panels: their canvas is shown with them, and blocks the game's input meanwhile
        page.OverCanvas = BuildHelper.UIChild(canvas, "OverCanvas");
        // The settings panel carries its own about panel, which the page references directly.
        SettingsPanel settings = SettingsPanelBuilder.Build(page.OverCanvas);
        page.SettingsPanel = settings.gameObject;
        page.AboutPanel = settings.AboutPanel;
        page.RatingPanel = BuildRatingPanel(page.OverCanvas, page);
        // The whole over-canvas starts off, panels included.
        page.OverCanvas.SetActive(false);
    }



    #region HUD

    // The menu button opening the panel of Restart, Level select and Settings (closed: its buttons are off)
    private static void BuildMainPanel(GameObject canvas, GamePage page)
    {
        page.MainPanel = Group(canvas, "MainPanel");
        MainPanel mainPanel = page.MainPanel.AddComponent<MainPanel>();
        // The menu button and the background below both call MainPanelButtonHandler, so a click
        // outside the open panel toggles it like the button does.
        mainPanel.ButtonTransform = BuildHelper.ButtonChild(page.MainPanel, "MainPanelButton", page, "MainPanelButtonHandler").GetComponent<RectTransform>();
        mainPanel.ButtonsPanel = Group(page.MainPanel, "MainPanelButtons");
        page.RestartButton = BuildHelper.ButtonChild(mainPanel.ButtonsPanel, "RestartButton", page, "RestartButtonHandler").gameObject;
        BuildHelper.ButtonChild(mainPanel.ButtonsPanel, "LevelSelectButton", page, "LevelSelectButtonHandler");
        BuildHelper.ButtonChild(mainPanel.ButtonsPanel, "SettingsButton", page, "SettingsButtonClickHandler");
        // The menu button is a sibling of ButtonsPanel, so only Restart, Level select and Settings
        // are switched off here.
        foreach (Button button in mainPanel.ButtonsPanel.GetComponentsInChildren<Button>())
        {
            button.interactable = false;
        }
        mainPanel.BackgroundButton = Background(page.MainPanel, "MainPanelBackground", page, "MainPanelButtonHandler");
    }

    private static void BuildBag(GameObject canvas, GamePage page)
    {
        page.BagPanel = Group(canvas, "BagPanel");
        BagPanelController bag = page.BagPanel.AddComponent<BagPanelController>();
        bag.MolusButtonPrefab = _bagSlotPrefab;
        bag.ButtonsPanel = BuildHelper.UIChild(page.BagPanel, "BagSlots").transform;
        // Placed on the canvas, not in BagPanel, so the bag's CanvasGroup fade does not hide it.
        page.BagPanelHelpImage = BuildHelper.ImageChild(canvas, "BagPanelHelpImage");
        page.BagPanelHelpImage.gameObject.SetActive(false);
    }

    private static GameObject BuildEffectiveMolusPanel(GameObject canvas)
    {
        GameObject panel = Group(canvas, "EffectiveMolusOnHeroPanel");
        EffectiveMolusPanelController controller = panel.AddComponent<EffectiveMolusPanelController>();
        controller.BackgroundImageTransform = BuildHelper.UIChild(panel, "EffectiveMolusBackground").transform;
        controller.EffectiveMolusOnHeroImage = BuildHelper.ImageChild(panel, "EffectiveMolusImage");
        // The badge is its own group, hidden until there is a count to show.
        controller.BadgePanel = Group(panel, "EffectiveMolusBadge");
        controller.BadgeText = BuildHelper.TextChild(controller.BadgePanel, "EffectiveMolusBadgeText");
        return panel;
    }

    // The objectives button with one indicator per goal, and the objectives panel
    private static void BuildObjectives(GameObject canvas, GamePage page)
    {
        page.ObjectivesButtonPanel = Group(canvas, "ObjectivesButtonPanel");
        GoalsButtonController goalsButton = page.ObjectivesButtonPanel.AddComponent<GoalsButtonController>();
        // The button and the panel's background both call ObjectivesButtonHandler, which opens and
        // closes the panel.
        BuildHelper.ButtonChild(page.ObjectivesButtonPanel, "ObjectivesButton", page, "ObjectivesButtonHandler");
        goalsButton.GoalsCompletionPanel = BuildHelper.UIChild(page.ObjectivesButtonPanel, "GoalsCompletionPanel").transform;
        // BuildHelper makes this indicator prefab once, and the level buttons share it.
        goalsButton.IndicatorPrefab = BuildHelper.ObjectiveIndicatorPrefab();

        page.ObjectivesPanel = Group(canvas, "ObjectivesPanel");
        ObjectivesPanel objectives = page.ObjectivesPanel.AddComponent<ObjectivesPanel>();
        objectives.BackgroundButton = Background(page.ObjectivesPanel, "ObjectivesBackground", page, "ObjectivesButtonHandler");
        objectives.LevelNumberText = BuildHelper.TextChild(page.ObjectivesPanel, "ObjectivesLevelNumberText");
        objectives.SwimOutCompletionImage = BuildHelper.ImageChild(page.ObjectivesPanel, "SwimOutCompletionImage", "SwimOutUnknown");
        objectives.SwimOutCompletedSprite = BuildHelper.Blank("SwimOutCompleted");
        objectives.GoalsPanel = BuildHelper.UIChild(page.ObjectivesPanel, "GoalsPanel").transform;
        // A row per goal besides swimming out: two at most in the shipped levels
        BuildGoalRow(objectives.GoalsPanel.gameObject);
        BuildGoalRow(objectives.GoalsPanel.gameObject);
        page.ObjectivesPanel.AddComponent<LargeScreenPanelOffsetter>();
        page.ObjectivesPanel.SetActive(false);
    }

    // A goal's row: its completion icon (shown by its setup) and five aim slots, filled from the last
    private static void BuildGoalRow(GameObject goalsPanel)
    {
        GameObject row = BuildHelper.UIChild(goalsPanel, "Goal");
        GoalController goal = row.AddComponent<GoalController>();
        goal.AimsPanel = BuildHelper.UIChild(row, "AimsPanel").transform;
        for (int i = 0; i < 5; i++)
        {
            AimController aim = BuildHelper.UIChild(goal.AimsPanel.gameObject, "Aim").AddComponent<AimController>();
            // The aim's picture sits on the aim's own object, not on a child.
            aim.AimImage = aim.gameObject.AddComponent<Image>();
            aim.OccurenceBadge = BuildHelper.UIChild(aim.gameObject, "OccurenceBadge");
            aim.OccurenceNumber = BuildHelper.TextChild(aim.OccurenceBadge, "OccurenceNumber");
            // The occurrence badge stays hidden until an aim has a count.
            aim.OccurenceBadge.SetActive(false);
        }
        goal.GoalCompletionImage = BuildHelper.ImageChild(row, "GoalCompletionImage");
        // The completion icon starts hidden.
        goal.GoalCompletionImage.gameObject.SetActive(false);
        goal.CompletedSprite = BuildHelper.Blank("GoalCompleted");
        goal.UnknownSprite = BuildHelper.Blank("GoalUnknown");
        goal.WillFailSprite = BuildHelper.Blank("GoalWillFail");
        goal.WillSucceedSprite = BuildHelper.Blank("GoalWillSucceed");
    }

    // The win (or loss) screen that CutscenesManager shows, with Restart, Next and Level select
    private static GameObject BuildInfoPanel(GameObject canvas)
    {
        GameObject panel = Group(canvas, "InfoPanel");
        InfoPanel info = panel.AddComponent<InfoPanel>();
        // The next chapter's number, after a chapter's last level when a next chapter exists, and a post-game objective row (a stub: hidden)
        int chapter = UserDataManager.CurrentChapter;
        // With NbChapters 4, the last level of chapter 2 gets the panel, but the last level of
        // chapter 4 does not. Any level that is not the chapter's last gets no panel either.
        if (UserDataManager.CurrentLevel == UserDataManager.GetNumberOfLevelsInChapter(chapter) && chapter < AssetsBuilder.Settings.NbChapters)
        {
            GameObject nextChapter = BuildHelper.UIChild(panel, "NextChapterPanel");
            nextChapter.AddComponent<NextChapterNumberDisplay>().NextChapterText = BuildHelper.TextChild(nextChapter, "NextChapterText");
        }
        GameObject objectiveRow = BuildHelper.UIChild(panel, "ObjectiveContainerPanel");
        objectiveRow.AddComponent<CanvasGroup>();
        objectiveRow.AddComponent<ObjectiveContainerPanel>();
        info.LevelNumberText = BuildHelper.TextChild(panel, "InfoLevelNumberText");
        info.TitleText = BuildHelper.TextChild(panel, "InfoTitleText");
        // These buttons call the InfoPanel's own handlers, not the page's.
        info.RestartButton = BuildHelper.ButtonChild(panel, "InfoRestartButton", info, "RestartButtonHandler").gameObject;
        info.NextButton = BuildHelper.ButtonChild(panel, "InfoNextButton", info, "NextButtonHandler").gameObject;
        BuildHelper.ButtonChild(panel, "InfoLevelSelectButton", info, "LevelSelectButtonHandler");
        info.AnimationWin = BuildHelper.ImageChild(panel, "AnimationWin", "Win_0").gameObject;
        AnimationWinController win = info.AnimationWin.AddComponent<AnimationWinController>();
        win.Image = info.AnimationWin.GetComponent<Image>();
        // Two frames: the first reuses the image's Win_0 sprite and the second is Win_1; both keep
        // the default sequence.
        info.AnimationWin.AddComponent<MultipleSpritesController>().Data = new[] { new MultipleSpriteData { Sprite = win.Image.sprite }, new MultipleSpriteData { Sprite = BuildHelper.Blank("Win_1") } };
        info.AnimationWin.SetActive(false);
        info.AnimationLost = BuildHelper.UIChild(panel, "AnimationLost");
        info.AnimationLost.SetActive(false);
        // The panel is built off; the scene's cutscenes turn it on.
        panel.SetActive(false);
        return panel;
    }

    private static GameObject BuildRatingPanel(GameObject overCanvas, GamePage page)
    {
        GameObject panel = Group(overCanvas, "RatingPanel");
        RatingPanel rating = panel.AddComponent<RatingPanel>();
        // The background and the No button both just call Hide on the rating panel, while Yes goes
        // to the page's handler.
        rating.BackgroundButton = BuildHelper.BackgroundChild(panel, "RatingBackground", rating, "Hide");
        BuildHelper.ButtonChild(panel, "RateYesButton", page, "OnRateYesButtonClick");
        BuildHelper.ButtonChild(panel, "RateNoButton", rating, "Hide");
        panel.SetActive(false);
        return panel;
    }

    #endregion



    #region Helpers

    // A UI panel faded by its CanvasGroup (hidden until shown)
    private static GameObject Group(GameObject parent, string name)
    {
        GameObject panel = BuildHelper.UIChild(parent, name);
        // Alpha 0 hides the panel while it stays active, so its components still run.
        panel.AddComponent<CanvasGroup>().alpha = 0f;
        return panel;
    }

    // The background button of a panel, hidden until the panel opens
    private static GameObject Background(GameObject parent, string name, Object target, string methodName)
    {
        // Off until the panel opens, so it cannot catch clicks while closed.
        GameObject button = BuildHelper.BackgroundChild(parent, name, target, methodName);
        button.SetActive(false);
        return button;
    }

    private static void BuildPrefabs()
    {
        // A bag slot: its turning background, the molus picture and the uses badge
        _bagSlotPrefab = EngineHost.NewPrefab("BagSlot");
        _bagSlotPrefab.AddComponent<RectTransform>();
        // The slot's button starts not interactable.
        _bagSlotPrefab.AddComponent<Button>().interactable = false;
        BagItemController slot = _bagSlotPrefab.AddComponent<BagItemController>();
        slot.BackgroundImageTransform = BuildHelper.UIChild(_bagSlotPrefab, "SlotBackground").transform;
        slot.MolusImage = BuildHelper.UIChild(_bagSlotPrefab, "MolusImage").AddComponent<Image>();
        slot.BadgePanel = BuildHelper.UIChild(_bagSlotPrefab, "SlotBadge");
        // The uses badge starts fully transparent.
        slot.BadgePanel.AddComponent<CanvasGroup>().alpha = 0f;
        slot.BadgeText = BuildHelper.TextChild(slot.BadgePanel, "SlotBadgeText");

        // A target tile, clicked through its collider
        _selectableTilePrefab = EngineHost.NewPrefab("SelectableTile");
        _selectableTilePrefab.AddComponent<SpriteRenderer>().sprite = BuildHelper.Blank("SelectableTile");
        _selectableTilePrefab.AddComponent<BoxCollider>();
        _selectableTilePrefab.AddComponent<SelectableTileController>();

        _spriteOverallPrefab = EngineHost.NewPrefab("SpriteOverall");
        // Carries a SpriteRenderer with no sprite of its own.
        _spriteOverallPrefab.AddComponent<SpriteRenderer>();
    }

    #endregion
}
