using UnityEngine;
using UnityEngine.UI;

// Scene 0 as the Unity scene holds it: the Global Controllers, the loading page and the main camera.
public static class LoadingSceneBuilder
{
    public static void Build()
    {
        // Global Controllers (kept across scenes by its singletons)
        GameObject globalControllers = new GameObject("Global Controllers");
        globalControllers.tag = AssetsBuilder.Settings.GlobalControllersTag;
        Main main = globalControllers.AddComponent<Main>();
        main.SettingsSO = AssetsBuilder.Settings;
        main.PrefabLibrarySO = AssetsBuilder.PrefabLibrary;
        main.EffectsSO = AssetsBuilder.Effects;
        main.BadgesSO = AssetsBuilder.Create<BadgesSO>("Badges");
        main.DemoLevelsSO = AssetsBuilder.Create<DemoLevelsSO>("DemoLevels");
        globalControllers.AddComponent<TmxController>();
        globalControllers.AddComponent<AchievementsManager>();
        globalControllers.AddComponent<SettingsManager>();
        SoundLibraryBuilder.Fill(globalControllers.AddComponent<SoundManager>());
        globalControllers.AddComponent<CutscenesManager>();
        // The build's watermark at the bottom of every screen, and the (empty) debug overlay
        globalControllers.AddComponent<BuildName>();
        globalControllers.AddComponent<DebugMonitor>();

        // Loading page with its progress bar
        GameObject loadingPage = new GameObject("LoadingPage");
        LoadingPage page = loadingPage.AddComponent<LoadingPage>();
        page.ProgressBar = BuildHelper.Add<Slider>(loadingPage, "ProgressBar");
        page.GlobalControllers = globalControllers;

        // Main camera, after the page: the vignette reads the effects asset that Main publishes on the page's start
        BuildHelper.MainCamera();
    }
}
