// The ScriptableObject assets, set by Main.SetScriptableObjects at boot, read from everywhere
public static class ScriptableObjectsManager
{
    #region Public members

    public static SettingsSO Settings { get; set; }
    public static PrefabLibrarySO PrefabLibrary { get; set; }
    public static EffectsSO Effects { get; set; }
    public static BadgesSO Badges { get; set; }
    public static DemoLevelsSO DemoLevels { get; set; }

    #endregion
}
