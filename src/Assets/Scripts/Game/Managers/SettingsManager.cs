/*
 * Adjusts graphics quality at runtime between levels 2 and 5 based on the measured frame rate, and
 * applies saved audio volumes. Update averages the frame rate over one-second intervals;
 * AdaptSettings lowers the level after sustained low rates, while the TryToImproveQuality
 * coroutine periodically raises it and records failed attempts in user preferences.
 * SetSettingsQualityLevel turns the level into three saved effect flags, which
 * UpdateQualitySettings applies to the main camera's vignette and to the GameView passed to
 * SetGameView. Init loads the saved level, starts the coroutine and resets the timers, and all
 * state is kept in static fields.
 */
using System.Collections;
using UnityEngine;

public class SettingsManager : MonoBehaviourSingleton<SettingsManager>
{
    public bool TestMode;
    [Header("Autosettings")]
    [Tooltip("Minimum Frame Rate")]
    public int MinimumFrameRate = 25;
    [Tooltip("Seconds With Low Frame Rate Before Adapting")]
    public int SecondsWithLowFrameRateBeforeAdapting = 5;
    [Tooltip("Seconds Before Starting To Check")]
    public float SecondsBeforeStartingToCheck = 3f;
    [ConditionalHide("TestMode", true)]
    public int TestModeIncreaseSpeed = 500;

    private const int MIN_QUALITY_LEVEL = 2;
    private const int MAX_QUALITY_LEVEL = 5;
    private static SoundManager _soundManager;
    private static GameView _gameView;
    private static float _currentFrameRate;
    private static float _accum;
    private static int _frames;
    private static float _timeleft;
    /// <summary>
    /// Number of further low-frame-rate intervals tolerated before a downgrade; it counts down once
    /// per interval.
    /// </summary>
    private static int _secondsBeforeDecreasingQuality;
    private static ParticleSystem _testParticleSystem;
    static int _currentQualityLevel = MAX_QUALITY_LEVEL;
    /// <summary>
    /// Measurement intervals per second, so a value of 1 gives one-second intervals.
    /// </summary>
    static float _updateRate = 1.0f;

    public int CurrentQualityLevel
    {
        get { return _currentQualityLevel; }
    }

    public void Init()
    {
        // The saved level is loaded before SetSettingsQualityLevel derives the effect flags from
        // it. Volumes and effects are then applied, and the frame-rate timers are reset.
        _currentQualityLevel = UserDataManager.UserPreferences.AutosettingsLevel;
        StartCoroutine(TryToImproveQuality());
        Instance.SetSettingsQualityLevel(_currentQualityLevel);
        Instance.UpdateAudioSettings();
        Instance.UpdateQualitySettings();
        Instance.ResetAutoSettings();
    }

    public void SwitchToWindowedMode()
    {
        // Windowed mode uses 80% of the native display size, rounded down: 1920x1080 gives
        // 1536x864.
        var width = Mathf.FloorToInt(Display.main.systemWidth * 0.8f);
        var height = Mathf.FloorToInt(Display.main.systemHeight * 0.8f);
        Screen.SetResolution(width, height, false);
    }

    public void SwitchToFullscreenMode()
    {
        Screen.SetResolution(Display.main.systemWidth, Display.main.systemHeight, true);
    }

    IEnumerator TryToImproveQuality()
    {
        while (true)
        {
            // An attempt is made only below the top level and while failed attempts are under the
            // configured cap. A successful attempt resets the count to 0.
            if (_currentQualityLevel < MAX_QUALITY_LEVEL && UserDataManager.UserPreferences.AutosettingsNbChecks < ScriptableObjectsManager.Settings.AutosettingsMaxNbCheckes)
            {
                var nbMinutesSinceReferenceDate = GameDataHelper.NbMinutesSinceReferenceDay;

                // Example: with the last failed check at minute 1000 and a 30-minute interval, the
                // next attempt is allowed from minute 1030.
                if (UserDataManager.UserPreferences.LastAutosettingsCheckMinute + ScriptableObjectsManager.Settings.NbOfMinutesBeforeTryingToIncreaseSettingsQualityLevel <= nbMinutesSinceReferenceDate)
                {
                    ChangeQuality(false);
                    DebugHelper.Log("Trying to increase settings level to level " + _currentQualityLevel);
                    // The raised level is kept for this many seconds, then the latest one-second
                    // average decides the outcome. A low rate records the attempt as failed, and
                    // AdaptSettings lowers the level again if low rates continue.
                    yield return new WaitForSeconds(SecondsWithLowFrameRateBeforeAdapting);

                    if (_currentFrameRate < MinimumFrameRate)
                    {
                        DebugHelper.Log("Current Framerate (" + _currentFrameRate + ") is less than minimum (" + MinimumFrameRate + ") => stop trying to improve");
                        UserDataManager.UserPreferences.LastAutosettingsCheckMinute = nbMinutesSinceReferenceDate;
                        UserDataManager.UserPreferences.AutosettingsNbChecks++;
                    }
                    else
                        UserDataManager.UserPreferences.AutosettingsNbChecks = 0;

                    UserDataManager.SaveUserPreferences();
                }
            }
            // Checks again once per interval; the interval is in minutes, so it is converted to
            // seconds for the wait.
            yield return new WaitForSeconds(ScriptableObjectsManager.Settings.NbOfMinutesBeforeTryingToIncreaseSettingsQualityLevel * 60);
        }
    }

    public void SetGameView(GameView gameView)
    {
        _gameView = gameView;
    }

    void Update()
    {
        _timeleft -= Time.deltaTime;
        // Adds this frame's rate, scaled by timeScale; dividing by the frame count gives the
        // average. Example: 60 frames of 1/60 s at timeScale 1 sum to 3600, so the average is 60.
        _accum += Time.timeScale / Time.deltaTime;
        ++_frames;

        if (_timeleft <= 0.0)
        {
            Instance.StartNewInterval();
        }
    }

    void StartNewInterval()
    {
        _currentFrameRate = _accum / _frames;
        Instance.ResetTimeLeft();
        _accum = 0.0f;
        _frames = 0;

        Instance.AdaptSettings();
    }

    void ResetTimeLeft()
    {
        _timeleft = 1.0f / _updateRate;
    }

    void ResetAutoSettings()
    {
        Instance.ResetTimeLeft();
        Instance.ResetQualityDowngradeTimer();
    }

    void ResetQualityDowngradeTimer()
    {
        _secondsBeforeDecreasingQuality = SecondsWithLowFrameRateBeforeAdapting;
    }

    void AdaptSettings()
    {
        // With the countdown reset to 5, the level drops on the sixth consecutive low interval,
        // when the counter reaches -1. A rate at or above the minimum restores the countdown.
        if (_currentFrameRate < MinimumFrameRate)
        {
            _secondsBeforeDecreasingQuality--;
            if (_secondsBeforeDecreasingQuality < 0)
                Instance.ChangeQuality(true);
        }
        else
            Instance.ResetQualityDowngradeTimer();
    }

    public void ChangeQuality(bool isDecreasing)
    {
        var previousLevel = _currentQualityLevel;
        // The level is kept within 2..5. At either end the call changes nothing, so the timer is
        // not reset and nothing is saved.
        if (isDecreasing && _currentQualityLevel > MIN_QUALITY_LEVEL)
            _currentQualityLevel--;
        else if (!isDecreasing && _currentQualityLevel < MAX_QUALITY_LEVEL)
            _currentQualityLevel++;

        if (previousLevel != _currentQualityLevel)
        {
            Instance.SetSettingsQualityLevel(_currentQualityLevel);
            Instance.ResetQualityDowngradeTimer();
            UserDataManager.SaveUserPreferences();
        }
    }

    void SetSettingsQualityLevel(int level)
    {
        // An out-of-range level, such as a bad saved value, falls back to 5.
        if (level > MAX_QUALITY_LEVEL || level < MIN_QUALITY_LEVEL)
        {
            DebugHelper.LogError("Wrong settings quality level, resetting it to " + MAX_QUALITY_LEVEL);
            level = _currentQualityLevel = MAX_QUALITY_LEVEL;
        }

        DebugHelper.Log("Settings quality level : " + level);
        // Level 5 enables all three effect groups, level 4 enables water and environment, level 3
        // environment only, and level 2 none.
        UserDataManager.UserPreferences.AreVignetteAndBlurEffectsEnabled = (level >= MAX_QUALITY_LEVEL);
        UserDataManager.UserPreferences.AreWaterEffectsEnabled = (level >= MAX_QUALITY_LEVEL - 1);
        UserDataManager.UserPreferences.AreEnvironementEffectsEnabled = (level >= MAX_QUALITY_LEVEL - 2);

        Instance.UpdateQualitySettings();
        UserDataManager.UserPreferences.AutosettingsLevel = _currentQualityLevel;
        UserDataManager.SaveUserPreferences();
    }

    public void UpdateQualitySettings()
    {
        Instance.UpdateQualitySettings(UserDataManager.UserPreferences.AreVignetteAndBlurEffectsEnabled, UserDataManager.UserPreferences.AreWaterEffectsEnabled, UserDataManager.UserPreferences.AreEnvironementEffectsEnabled);
    }

    public void UpdateQualitySettings(bool areVignetteAndBlurEffectsEnabled, bool areWaterEffectsEnabled, bool areEnvironementEffectsEnabled)
    {
        // Only the vignette is toggled on the camera; on large screens its intensity is also taken
        // from settings.
        var vignette = Camera.main.gameObject.SafeGetComponent<Vignette>(false);
        if (vignette != null)
        {
            vignette.enabled = areVignetteAndBlurEffectsEnabled;
            if (GameDataHelper.IsLargeScreen)
            {
                vignette.Intensity = ScriptableObjectsManager.Settings.LargeScreenVignetteIntensity;
            }
        }

        // Until SetGameView is called, the water and environment flags are only stored in
        // preferences.
        if (_gameView != null)
        {
            _gameView.SetCurrentPoolWaterEffectsEnablement(areWaterEffectsEnabled);
            _gameView.SetEnvironementEffectsEnablement(areEnvironementEffectsEnabled);
        }
    }

    public void UpdateAudioSettings()
    {
        Instance.UpdateAudioSettings(UserDataManager.UserPreferences.MusicVolume, UserDataManager.UserPreferences.AmbienceVolume, UserDataManager.UserPreferences.SoundsVolume);
    }

    public void UpdateAudioSettings(float musicVolume, float ambienceVolume, float soundsVolume)
    {
        // The SoundManager is looked up on this GameObject once and cached in a static field.
        if (_soundManager == null)
        {
            _soundManager = gameObject.SafeGetComponent<SoundManager>(true);
        }

        _soundManager.SetMusicVolume(musicVolume);
        _soundManager.SetAmbienceVolume(ambienceVolume);
        _soundManager.SetSoundVolume(soundsVolume);
    }
}
