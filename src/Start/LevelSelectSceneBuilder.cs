/*
 * Builds the level select scene in code: a camera, an event system, and a page object whose
 * LevelSelectPage receives a reference to each child it drives. Buttons get persistent listeners
 * to handler methods named by string on the page, the achievements list or the level button, so
 * those names must exist on their targets. The achievements row and level button prefabs are
 * cached in static fields. They are built on the first call only, and later builds attach the same
 * prefab objects.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The level select scene as the Unity scene holds it: the page with its navigation, panels and over-panels, and the prefabs it uses.
public static class LevelSelectSceneBuilder
{
    #region Private members

    /// <summary>
    /// Null until the first build; it holds the one level button prefab every page receives.
    /// </summary>
    private static GameObject _levelControlPrefab;
    private static GameObject _singleAchievementResultPrefab;

    #endregion



    public static void Build()
    {
        // The camera comes with the vignette and the disabled blur.
        BuildHelper.MainCamera();
        // Without an EventSystem, UI buttons receive no clicks.
        new GameObject("EventSystem").AddComponent<EventSystem>();

        // The RectTransform is given at construction, so the page is a UI object from the start.
        GameObject pageObject = new GameObject("LevelSelectPage", typeof(RectTransform));
        pageObject.AddComponent<CanvasScaler>();
        pageObject.AddComponent<LargeScreenCanvasScaler>();
        LevelSelectPage page = pageObject.AddComponent<LevelSelectPage>();
        // The navigation controller is pointed at the page component just added.
        pageObject.AddComponent<NavigationController>().LevelSelectPage = page;

        // Chapter title, level buttons, chapter navigation and counter
        page.Title = BuildHelper.TextChild(pageObject, "Title");
        page.LevelsPanel = BuildHelper.UIChild(pageObject, "LevelsPanel");
        // A CanvasGroup lets the panel's alpha and interactivity be set as a whole.
        page.LevelsPanel.AddComponent<CanvasGroup>();
        // The handler is named by string, so it must match a method on the page.
        page.PreviousButton = BuildHelper.ButtonChild(pageObject, "PreviousButton", page, "PreviousButtonClickHandler").gameObject;
        page.NextButton = BuildHelper.ButtonChild(pageObject, "NextButton", page, "NextButtonClickHandler").gameObject;
        page.ObjectivesCounterPanel = BuildHelper.UIChild(pageObject, "ObjectivesCounterPanel");
        page.ObjectivesCounterPanel.AddComponent<CanvasGroup>();
        page.ObjectivesCounterText = BuildHelper.TextChild(page.ObjectivesCounterPanel, "ObjectivesCounterText");

        // Menu buttons
        BuildHelper.ButtonChild(pageObject, "AchievementsButton", page, "AchievementsButtonClickHandler");
        BuildHelper.ButtonChild(pageObject, "SettingsButton", page, "SettingsButtonClickHandler");
        page.FullProductPageButton = BuildHelper.ButtonChild(pageObject, "FullProductPageButton", page, "OnFullProductPageButtonClicked").gameObject;
        // The product button gets its own controller, which swaps the sprites below on its
        // slideshow image.
        FullProductButtonController fullProduct = page.FullProductPageButton.AddComponent<FullProductButtonController>();
        fullProduct.SlideshowImage = BuildHelper.ImageChild(page.FullProductPageButton, "SlideshowImage");
        // Placeholders named after the pictures they stand for.
        fullProduct.Sprites = new[] { BuildHelper.Blank("FullProduct_Pool"), BuildHelper.Blank("1x1_Game_52_02"), BuildHelper.Blank("1x1_Game_63_01") };

        // Over-panels (hidden), then the fading cover on top of everything
        page.OverCanvas = BuildHelper.UIChild(pageObject, "OverCanvas");
        // Inactive, so every over-panel built under it stays hidden until the canvas is shown.
        page.OverCanvas.SetActive(false);
        // The builder returns the panel component, and the page keeps its GameObject.
        page.SettingsPanel = SettingsPanelBuilder.Build(page.OverCanvas).gameObject;
        // The achievements panel is not stored on the page.
        BuildAchievementsListPanel(page.OverCanvas);
        // Added last, so it is the last sibling and draws above the other UI children.
        page.LoadingOverImage = BuildHelper.ImageChild(pageObject, "LoadingOverImage");

        page.LevelControlPrefab = LevelControlPrefab();
        page.InputManagerPrefab = BuildHelper.InputManagerPrefab();
    }



    #region Helpers

    private static void BuildAchievementsListPanel(GameObject overCanvas)
    {
        GameObject panel = BuildHelper.UIChild(overCanvas, "AchievementsListPanel");
        // Starts hidden.
        panel.SetActive(false);
        panel.AddComponent<CanvasGroup>();
        AchievementsListPanel list = panel.AddComponent<AchievementsListPanel>();
        // Clicking the clear background calls the list's Hide.
        list.BackgroundButton = BuildHelper.BackgroundChild(panel, "AchievementsBackground", list, "Hide");
        list.AchievementsPanel = BuildHelper.UIChild(panel, "AchievementsPanel");

        // One row: its title and its icon (frame 0 not won, frame 1 won)
        if (_singleAchievementResultPrefab == null)
        {
            // Built on the first call only; later calls skip to assigning the cached prefab.
            _singleAchievementResultPrefab = EngineHost.NewPrefab("SingleAchievementResult");
            Text text = BuildHelper.TextChild(_singleAchievementResultPrefab, "Text");
            Image image = BuildHelper.ImageChild(_singleAchievementResultPrefab, "Image", "AchievementLocked");
            // Frame 0 reuses the image's own placeholder sprite, named AchievementLocked, and
            // frame 1 is the AchievementWon placeholder.
            image.gameObject.AddComponent<MultipleSpritesController>().Data = new[]
            {
                new MultipleSpriteData { Sprite = image.sprite },
                new MultipleSpriteData { Sprite = BuildHelper.Blank("AchievementWon") }
            };
            SingleAchievementDisplayInList row = _singleAchievementResultPrefab.AddComponent<SingleAchievementDisplayInList>();
            row.Text = text;
            row.Image = image;
        }
        list.SingleAchievementResultPrefab = _singleAchievementResultPrefab;
    }

    // A level button: rotating background, number, one completion indicator per goal; fades in, highlighted by its animator
    private static GameObject LevelControlPrefab()
    {
        // Cached, so the prefab and its listener are set up only once.
        if (_levelControlPrefab != null)
        {
            return _levelControlPrefab;
        }

        _levelControlPrefab = EngineHost.NewPrefab("LevelControl");
        LevelButtonController level = _levelControlPrefab.AddComponent<LevelButtonController>();
        level.Image = BuildHelper.UIChild(_levelControlPrefab, "Image");
        level.NumberText = BuildHelper.TextChild(_levelControlPrefab, "NumberText");
        level.ObjectivesPanel = BuildHelper.UIChild(_levelControlPrefab, "ObjectivesPanel").transform;
        // This shared indicator prefab is also cached by BuildHelper, so other buttons get the
        // same object.
        level.ObjectiveFulfilIndicatorPrefab = BuildHelper.ObjectiveIndicatorPrefab();
        // The click goes to the LevelButtonController on the same object, through its
        // ClickHandler.
        _levelControlPrefab.AddComponent<Button>().onClick.AddPersistentListener(level, "ClickHandler");
        _levelControlPrefab.AddComponent<CanvasGroup>();
        _levelControlPrefab.AddComponent<Animator>();
        return _levelControlPrefab;
    }

    #endregion
}
