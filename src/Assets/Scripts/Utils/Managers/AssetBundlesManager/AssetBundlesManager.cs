using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Loads the sprite bundles (StreamingAssets/<name>.<variant>) in the variant that suits the screen, and serves them by name
public static class AssetBundlesManager
{
    #region Private members

    private const string SD_VARIANT_NAME = "sd";

    // SD sprites have half the pixels of the HD ones, so they are drawn twice as large
    private const float SD_SCALE_FACTOR = 2f;

    private static readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Null until Init runs, and set only there.
    /// </summary>
    private static string _variant;

    #endregion



    #region Public members

    // 1 for the default variant (and before boot)
    public static float ScaleFactor
    {
        // With the sd variant, a sprite half the pixel size of its HD form is drawn at scale 2, so
        // both end up the same size on screen.
        get { return _variant == SD_VARIANT_NAME ? SD_SCALE_FACTOR : 1f; }
    }

    #endregion



    #region Public methods

    // The variant is chosen once, from the settings and the screen width at boot
    public static void Init()
    {
        _variant = ChooseVariant();
    }

    public static void LoadBundle(string bundleName)
    {
        // Each name is loaded at most once; an existing entry is kept.
        if (HasLoadedBundle(bundleName))
        {
            return;
        }

        // For example, "ui" with variant "sd" reads StreamingAssets/ui.sd. A null result from a
        // failed load is stored too, so HasLoadedBundle becomes true and the load is not retried.
        _bundles[bundleName] = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, bundleName + "." + _variant));
    }

    public static bool HasLoadedBundle(string bundleName)
    {
        return _bundles.ContainsKey(bundleName);
    }

    public static string GetVariant()
    {
        return _variant;
    }

    // Loaded again if it was unloaded meanwhile (Exit on pause)
    public static AssetBundle Get(string bundleName)
    {
        LoadBundle(bundleName);
        return _bundles[bundleName];
    }

    // On pause and quit; what was loaded from the bundles stays in use
    public static void Exit()
    {
        // Passing false frees the bundles but keeps the assets already loaded from them. Clear
        // then lets Get reload on demand.
        foreach (AssetBundle bundle in _bundles.Values)
        {
            bundle.Unload(false);
        }
        _bundles.Clear();
    }

    #endregion



    #region Private methods

    private static string ChooseVariant()
    {
        SettingsSO settings = ScriptableObjectsManager.Settings;
        switch (settings.VariantSelection)
        {
            case AssetBundleVariantSettingEnum.ForceSD:
                return SD_VARIANT_NAME;
            case AssetBundleVariantSettingEnum.Auto:
                // The maximum is inclusive: a width of 1280 with a maximum of 1280 gives sd.
                return Screen.width <= settings.MaximumSDWidthIncluded ? SD_VARIANT_NAME : settings.DefaultAssetBundleVariantName;
            // ForceHD ends up here along with any other value.
            default:
                return settings.DefaultAssetBundleVariantName;
        }
    }

    #endregion
}
