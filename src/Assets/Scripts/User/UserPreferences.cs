/*
 * Serializable user settings for visual effects, fullscreen, audio volumes and autosettings state.
 * Reset restores the same defaults as the field initializers and logs a warning.
 */
using System;

[Serializable]
public class UserPreferences
{
    // ------------------------------------------------------------------------
    // PROPERTIES & FIELDS
    // ------------------------------------------------------------------------
    #region PROPERTIES & FIELDS
    public int AutosettingsNbChecks = 0;
    public int AutosettingsLevel = 5;
    public bool AreVignetteAndBlurEffectsEnabled = true;
    public bool AreWaterEffectsEnabled = true;
    public bool AreEnvironementEffectsEnabled = true;
    /// <summary>
    /// Takes GameDataHelper's current minute count when the object is constructed.
    /// </summary>
    public double LastAutosettingsCheckMinute = GameDataHelper.NbMinutesSinceReferenceDay;
    public bool IsFullscreen = true;
    public float MusicVolume = 1f;
    public float AmbienceVolume = 1f;
    public float SoundsVolume = 1f;
    #endregion
    #region CONSTRUCTORS
    public UserPreferences()
    {
    }
    #endregion
    #region METHODS
    public void Reset()
    {
        // These values repeat the field initializers, and the two lists need to stay in step.
        AutosettingsLevel = 5;
        AreVignetteAndBlurEffectsEnabled = true;
        AreWaterEffectsEnabled = true;
        AreEnvironementEffectsEnabled = true;
        LastAutosettingsCheckMinute = GameDataHelper.NbMinutesSinceReferenceDay;
        AutosettingsNbChecks = 0;
        IsFullscreen = true;
        MusicVolume = 1f;
        AmbienceVolume = 1f;
        SoundsVolume = 1f;

        DebugHelper.LogWarning("User preferences have been resetted");
    }
    #endregion
}
