using UnityEngine;

// The ScriptableObject assets as their .asset files would hold them: made once, shared by every scene.
public static class AssetsBuilder
{
    #region Private members

    private static SettingsSO _settings;
    private static PrefabLibrarySO _prefabLibrary;
    private static EffectsSO _effects;

    #endregion



    #region Assets

    // Only the values that have no default in SettingsSO (the save containers and formats), the chapters, and a rating threshold the 8 levels reach
    public static SettingsSO Settings
    {
        get
        {
            if (_settings == null)
            {
                _settings = Create<SettingsSO>("Settings");
                _settings.UserAppDataContainer = SaveGameContainer.File;
                _settings.UserStatDataContainer = SaveGameContainer.File;
                _settings.UserCompletionContainer = SaveGameContainer.File;
                _settings.LocalAchievementsResultContainer = SaveGameContainer.File;
                _settings.UserPreferencesFormat = SaveGameFormat.Json;
                _settings.NbChapters = 4;
                _settings.NbLevelsWonToAskForRating = 5;
            }
            return _settings;
        }
    }

    public static PrefabLibrarySO PrefabLibrary
    {
        get
        {
            if (_prefabLibrary == null)
            {
                _prefabLibrary = Create<PrefabLibrarySO>("PrefabLibrary");
                // each builder fills its part of the library
                LevelPrefabsBuilder.Fill(_prefabLibrary);
                PoolObjectPrefabsBuilder.Fill(_prefabLibrary); // after the hero prefabs: the equipment moluses use them
                NPCPrefabsBuilder.Fill(_prefabLibrary); // after the objects' builder: emitters use its moving moluses
            }
            return _prefabLibrary;
        }
    }

    public static EffectsSO Effects
    {
        get
        {
            if (_effects == null)
            {
                _effects = Create<EffectsSO>("Effects");
                _effects.VignetteShader = Shader.Find("Hidden/Vignette");
                _effects.FreezeMaterial = new Material(Shader.Find("Sprites/Freeze")) { name = "Freeze" };
                _effects.FreezeDisabledMaterial = new Material(Shader.Find("Sprites/Default")) { name = "FreezeDisabled" };
                _effects.UnderwaterMaterial = new Material(Shader.Find("Sprites/Underwater")) { name = "Underwater" };
                _effects.ShadowOnWaterMaterial = new Material(Shader.Find("Sprites/Default")) { name = "ShadowOnWater" };
            }
            return _effects;
        }
    }

    #endregion



    #region Helpers

    public static T Create<T>(string name) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    #endregion
}
