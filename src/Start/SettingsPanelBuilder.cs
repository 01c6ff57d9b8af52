/*
 * Builds the settings panel and its About panel in code as two hidden siblings under the given
 * over-canvas, and returns the SettingsPanel with its fields filled. Each child is made through
 * BuildHelper with the panel component and a method name, so a click or value change calls that
 * method. ToggleChild adds the sound, music and fullscreen toggles. Sized fixes a button at 180 by
 * 180. The About panel is reached only through settings.AboutPanel.
 */
using UnityEngine;
using UnityEngine.UI;

// The settings over-panel and its About panel as the scenes hold them, under the scene's over-canvas (both hidden).
public static class SettingsPanelBuilder
{
    public static SettingsPanel Build(GameObject overCanvas)
    {
        GameObject panel = BuildHelper.UIChild(overCanvas, "SettingsPanel");
        // The panel is deactivated before any component is added, so Unity delays their Awake and
        // OnEnable until the panel is first shown. By then every field below is set.
        panel.SetActive(false);
        panel.AddComponent<CanvasGroup>();
        SettingsPanel settings = panel.AddComponent<SettingsPanel>();
        settings.BackgroundButton = BuildHelper.BackgroundChild(panel, "SettingsBackground", settings, "Hide");
        settings.SoundsButton = ToggleChild(panel, "SoundsButton", "SoundsOn", settings, "OnSoundsClicked");
        settings.MusicButton = ToggleChild(panel, "MusicButton", "MusicOn", settings, "OnMusicClicked");
        settings.FullscreenButton = ToggleChild(panel, "FullscreenButton", "FullscreenOn", settings, "OnFullscreenClicked");
        settings.AboutButton = BuildHelper.ButtonChild(panel, "AboutButton", settings, "OnAboutClicked").gameObject;
        Sized(settings.AboutButton);
        settings.QuitButton = BuildHelper.ButtonChild(panel, "QuitButton", settings, "OnQuitClicked").gameObject;
        // The On images use the same sprite names that ToggleChild starts the toggles with, which
        // matches their isOn of true.
        settings.SoundsOnImage = BuildHelper.Blank("SoundsOn");
        settings.SoundsOffImage = BuildHelper.Blank("SoundsOff");
        settings.MusicOnImage = BuildHelper.Blank("MusicOn");
        settings.MusicOffImage = BuildHelper.Blank("MusicOff");
        settings.FullscreenOnImage = BuildHelper.Blank("FullscreenOn");
        settings.FullscreenOffImage = BuildHelper.Blank("FullscreenOff");
        // enlarges the button a joystick selects
        panel.AddComponent<ButtonHighlighter>();

        // The About panel is a sibling of the settings panel, not its child, so hiding the
        // settings panel does not hide or show the About panel.
        GameObject aboutPanel = BuildHelper.UIChild(overCanvas, "AboutPanel");
        aboutPanel.SetActive(false);
        aboutPanel.AddComponent<CanvasGroup>();
        AboutPanel about = aboutPanel.AddComponent<AboutPanel>();
        about.BackgroundButton = BuildHelper.BackgroundChild(aboutPanel, "AboutBackground", about, "Hide");
        about.VersionText = BuildHelper.TextChild(aboutPanel, "VersionText");
        about.PublisherLogo = BuildHelper.UIChild(aboutPanel, "PublisherLogo");
        about.ThanksText = BuildHelper.UIChild(aboutPanel, "ThanksText");
        settings.AboutPanel = aboutPanel;
        return settings;
    }

    // A toggle button (on), its image swapped by the panel and resized back to its layout size
    private static GameObject ToggleChild(GameObject parent, string name, string spriteName, Object target, string methodName)
    {
        GameObject button = BuildHelper.ImageChild(parent, name, spriteName).gameObject;
        Toggle toggle = button.AddComponent<Toggle>();
        // This is set before the listener is added, so the initial value does not reach the
        // panel's handler.
        toggle.isOn = true;
        toggle.onValueChanged.AddPersistentListener(target, methodName);
        return Sized(button);
    }

    private static GameObject Sized(GameObject button)
    {
        LayoutElement layout = button.AddComponent<LayoutElement>();
        layout.preferredWidth = 180f;
        layout.preferredHeight = 180f;
        // Both the layout preference and the rect size are set, so the button is 180 by 180
        // whether or not a layout group drives it.
        button.GetComponent<RectTransform>().sizeDelta = new Vector2(180f, 180f);
        return button;
    }
}
