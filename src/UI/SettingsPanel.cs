/*
 * Settings overlay that stores sound, music and fullscreen choices in toggles, shows an on or off
 * sprite for each, and writes them to the user preferences. Show loads the saved preferences into
 * the toggles. Button handlers apply changes at once through a SettingsManager and a SoundManager
 * found by tag. Preferences are saved whenever the panel is disabled or Quit is pressed. The Menu
 * input closes this panel and the About panel.
 */
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SettingsPanel : OverBasePanel
{
    [Header("Elements")]
    public GameObject SoundsButton;
    public GameObject MusicButton;
    public GameObject FullscreenButton;
    public GameObject AboutButton;
    public GameObject AboutPanel;
    public GameObject QuitButton;
    public Sprite SoundsOnImage;
    public Sprite SoundsOffImage;
    public Sprite MusicOnImage;
    public Sprite MusicOffImage;
    public Sprite FullscreenOnImage;
    public Sprite FullscreenOffImage;

    private SettingsManager _settingsManager;
    private SoundManager _soundManager;
    private Toggle _soundsToggle;
    private Toggle _musicToggle;
    private Toggle _fullscreenToggle;
    private Player _player;

    private void Awake()
    {
        _soundsToggle = SoundsButton.GetComponent<Toggle>();
        _musicToggle = MusicButton.GetComponent<Toggle>();
        _fullscreenToggle = FullscreenButton.GetComponent<Toggle>();

        // Fullscreen has no meaning on mobile or tvOS, so its button is hidden there. Only mobile
        // hides Quit.
        if (Application.isMobilePlatform || Application.platform == RuntimePlatform.tvOS)
        {
            FullscreenButton.SetActive(false);
        }

        if (Application.isMobilePlatform)
        {
            QuitButton.SetActive(false);
        }

        _player = ReInput.players.GetPlayer(0);
    }

    private SettingsManager GetSettingsManager()
    {
        if (_settingsManager == null)
        {
            // Found lazily on the tagged global object and cached. If no object has the tag, this
            // returns null, and callers dereference it directly.
            var go = GameObject.FindGameObjectWithTag(
                ScriptableObjectsManager.Settings.GlobalControllersTag);

            if (go != null)
            {
                _settingsManager = go.SafeGetComponent<SettingsManager>();
            }
        }

        return _settingsManager;
    }

    private SoundManager GetSoundManager()
    {
        if (_soundManager == null)
        {
            var go = GameObject.FindGameObjectWithTag(
                ScriptableObjectsManager.Settings.GlobalControllersTag);

            if (go != null)
            {
                _soundManager = go.SafeGetComponent<SoundManager>();
            }
        }

        return _soundManager;
    }

    private void OnEnable()
    {
        // Runs when base.Show activates the object, before SetUIData. The images here reflect the
        // toggles' current state and are refreshed again after the preferences are loaded.
        UpdateImages();

        if (_player.controllers.joystickCount > 0)
        {
            EventSystem.current.SetSelectedGameObject(SoundsButton);
        }
    }

    private void OnDisable()
    {
        if (EventSystem.current != null)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }

        // Deactivating the panel, including through Hide's completion callback, persists the
        // current toggle state.
        SaveUserPreferences();
    }

    private void SaveUserPreferences()
    {
        UserDataManager.UserPreferences.MusicVolume = 
            _musicToggle.isOn ? 1f : 0f;
        // A single sounds toggle drives both ambience and sound effect volume, and every volume is
        // stored as either 0 or 1.
        UserDataManager.UserPreferences.AmbienceVolume = 
            _soundsToggle.isOn ? 1f : 0f;
        UserDataManager.UserPreferences.SoundsVolume = 
            _soundsToggle.isOn ? 1f : 0f;
        UserDataManager.UserPreferences.IsFullscreen = _fullscreenToggle.isOn;

        UserDataManager.SaveUserPreferences();
    }

    private void Update()
    {
        // Checked every frame while the panel is enabled, including after OnAboutClicked faded it
        // out, so Menu closes the About panel and this one.
        if (_player.GetButtonDown("Menu"))
        {
            AboutPanel.GetComponent<AboutPanel>().Hide();
            Hide();
        }
    }

    private void SetUIData()
    {
        if (UserDataManager.UserPreferences != null)
        {
            // Any volume above 0.5 counts as on. For example, 0.3 turns the toggle off.
            _musicToggle.isOn = UserDataManager.UserPreferences.MusicVolume > 0.5f;
            _soundsToggle.isOn = UserDataManager.UserPreferences.SoundsVolume > 0.5f;
            _fullscreenToggle.isOn = UserDataManager.UserPreferences.IsFullscreen;

            UpdateImages();
        }
    }

    private void ScaleBackToPreferedSize(GameObject button)
    {
        var rect = button.gameObject.GetComponent<RectTransform>();
        var layout = button.GetComponent<LayoutElement>();
        // Restores the button to its layout element's preferred size after the punch animation.
        rect.DOSizeDelta(new Vector2(layout.preferredWidth, 
            layout.preferredHeight), 0.2f);
    }

    public void OnSoundsClicked()
    {
        GetSoundManager().PlayButtonClickedSound();

        UpdateSoundsImage();
        OnAudioSettingsChanged();

        Image image = SoundsButton.GetComponent<Image>();

        // A 0.2 s punch with 10 vibrations and elasticity 1, after which the button size is reset.
        image.transform.DOPunchScale(new Vector3(0.3f, 0.3f), 0.2f, 10, 1)
            .OnComplete(() => ScaleBackToPreferedSize(SoundsButton));
    }

    public void OnMusicClicked()
    {
        GetSoundManager().PlayButtonClickedSound();

        UpdateMusicImage();
        OnAudioSettingsChanged();

        Image image = MusicButton.GetComponent<Image>();

        image.transform.DOPunchScale(new Vector3(0.3f, 0.3f), 0.2f, 10, 1)
            .OnComplete(() => ScaleBackToPreferedSize(MusicButton));
    }

    public void OnFullscreenClicked()
    {
        GetSoundManager().PlayButtonClickedSound();

        UpdateFullscreenImage();

        Image image = FullscreenButton.GetComponent<Image>();

        image.transform.DOPunchScale(new Vector3(0.3f, 0.3f), 0.2f, 10, 1)
            .OnComplete(() => ScaleBackToPreferedSize(FullscreenButton));

        // Reads the toggle's current state. Off switches to windowed mode and on switches to
        // fullscreen.
        if (!_fullscreenToggle.isOn)
        {
            GetSettingsManager().SwitchToWindowedMode();
        }
        else
        {
            GetSettingsManager().SwitchToFullscreenMode();
        }
    }

    public void OnAboutClicked()
    {
        Image image = AboutButton.GetComponent<Image>();
        image.transform.DOPunchScale(new Vector3(0.3f, 0.3f), 0.2f, 10, 1)
            .OnComplete(() => ScaleBackToPreferedSize(AboutButton));

        var canvasGroup = gameObject.SafeGetComponent<CanvasGroup>();
        if (canvasGroup != null)
        {
            // The panel stays active but is marked not displayed, and the About panel opens once
            // this one has faded out.
            canvasGroup.DOFade(0f, 0.2f).OnComplete(() => {
                IsDisplayed = false;
                this.AboutPanel.GetComponent<AboutPanel>().Show();
            });
        }
    }

    public void OnQuitClicked()
    {
        // Saves first, because quitting skips the usual save on disable.
        SaveUserPreferences();

        DebugHelper.Log("User pressed the quit button", true);
        Application.Quit();
    }

    private void OnAudioSettingsChanged()
    {
        GetSettingsManager().UpdateAudioSettings(_musicToggle.isOn ? 1f : 0f, 
            _soundsToggle.isOn ? 1f : 0f, _soundsToggle.isOn ? 1f : 0f);
    }

    private void UpdateSoundsImage()
    {
        Image image = SoundsButton.GetComponent<Image>();
        string imageName = _soundsToggle.isOn ? SoundsOnImage.name : SoundsOffImage.name;
        // Loads the sprite from the settings asset bundle, using the name of the assigned on or
        // off sprite.
        image.sprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(imageName);
    }

    private void UpdateMusicImage()
    {
        Image image = MusicButton.GetComponent<Image>();
        string imageName = _musicToggle.isOn ? MusicOnImage.name : MusicOffImage.name;
        image.sprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(imageName);
    }

    private void UpdateFullscreenImage()
    {
        // Skipped when the button was hidden on mobile or tvOS, or when the panel is inactive.
        if (FullscreenButton.activeInHierarchy)
        {
            Image image = FullscreenButton.GetComponent<Image>();
            string imageName = _fullscreenToggle.isOn ? FullscreenOnImage.name : FullscreenOffImage.name;
            image.sprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(imageName);
        }
    }

    private void UpdateImages()
    {
        UpdateSoundsImage();
        UpdateMusicImage();
        UpdateFullscreenImage();
    }

    public override void Show()
    {
        // Guarded so that repeated calls do not restart the animations or reload the preferences.
        if (!IsDisplayed)
        {
            base.Show();

            SetUIData();
        }
    }

    public void ShowOrHide()
    {
        if (IsDisplayed)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }
}
