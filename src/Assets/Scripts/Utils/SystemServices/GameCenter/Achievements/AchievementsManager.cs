/*
 * Keeps this device's achievement progress and reports new completions. Init must run before any
 * other call, because it loads the saved record or creates a reset one. CompleteAchievement sets
 * an achievement to full progress and saves it. For mapped chapters it also tells the store, and
 * it shows the scene's notification. IsCompleted and GetTitle serve the panels that list them.
 */
using UnityEngine;

// On the Global Controllers object: the achievements won, kept in LocalAchievementsResult and passed on to the store
public class AchievementsManager : MonoBehaviour
{
    #region Private members

    /// <summary>
    /// Progress value written for a completed achievement.
    /// </summary>
    private const float COMPLETED_PROGRESS = 100f;

    private LocalAchievementsResult _localAchievementsResult;

    #endregion



    #region Public methods

    // Loads the achievements saved on this device
    public void Init()
    {
        SettingsSO settings = ScriptableObjectsManager.Settings;
        _localAchievementsResult = SaveGameHelper.Load<LocalAchievementsResult>(settings.LocalAchievementsResultFormat,
                                                                                settings.LocalAchievementsResultContainer,
                                                                                settings.LocalAchievementsResultFilenameOrKey);
        // No saved record, for instance on a first run, so progress starts from a freshly reset
        // record.
        if (_localAchievementsResult == null)
        {
            _localAchievementsResult = new LocalAchievementsResult();
            _localAchievementsResult.Reset();
        }

        DebugHelper.Log(_localAchievementsResult);
    }

    public bool IsCompleted(AchievementEnum achievement)
    {
        return _localAchievementsResult.IsCompleted(achievement);
    }

    // Once per achievement: saved, sent to the store, announced by the scene's notification panel
    public void CompleteAchievement(AchievementEnum achievement)
    {
        // Repeated calls return here, so the save, the store call and the notification happen once
        // per achievement in the record.
        if (_localAchievementsResult.IsCompleted(achievement))
        {
            return;
        }

        _localAchievementsResult.SetProgress(achievement, COMPLETED_PROGRESS);
        SettingsSO settings = ScriptableObjectsManager.Settings;
        // A failed save is only logged. The in-memory progress stays set, so this session still
        // treats the achievement as completed.
        if (!SaveGameHelper.Save(_localAchievementsResult, settings.LocalAchievementsResultFormat, settings.LocalAchievementsResultContainer, settings.LocalAchievementsResultFilenameOrKey))
        {
            DebugHelper.LogError("Error while saving achievement " + achievement);
        }
        DebugHelper.Log("Achievement completed: " + achievement, true);

        string storeId = GetStoreId(achievement);
        // Only the seven chapter achievements have a store id; the others stay local.
        if (storeId != null)
        {
            StoreManager.CompleteAchievement(storeId);
        }

        // Inactive objects are searched too, because the notification panel is built inactive and
        // only shows itself on Show.
        AchievementsNotificationPanel notificationPanel = FindObjectOfType<AchievementsNotificationPanel>(true);
        if (notificationPanel != null)
        {
            notificationPanel.Show("Achievement unlocked: " + GetTitle(achievement));
        }
    }

    // The store's own list where it has one, and the scene's list of every achievement
    public void DisplayAchievementsList()
    {
        StoreManager.DisplayAchievementsList();

        AchievementsListPanel listPanel = FindObjectOfType<AchievementsListPanel>(true);
        listPanel.Show(this);
    }

    // Chapter_I -> "Chapter I"
    public string GetTitle(AchievementEnum achievement)
    {
        return achievement.ToString().Replace('_', ' ');
    }

    #endregion



    #region Private methods

    // Google Play ids: chapters only
    private static string GetStoreId(AchievementEnum achievement)
    {
        switch (achievement)
        {
            case AchievementEnum.Chapter_I: return GPGSIds.achievement_i;
            case AchievementEnum.Chapter_II: return GPGSIds.achievement_ii;
            case AchievementEnum.Chapter_III: return GPGSIds.achievement_iii;
            case AchievementEnum.Chapter_IV: return GPGSIds.achievement_iv;
            case AchievementEnum.Chapter_V: return GPGSIds.achievement_v;
            case AchievementEnum.Chapter_VI: return GPGSIds.achievement_vi;
            case AchievementEnum.Chapter_VII: return GPGSIds.achievement_vii;
            default: return null;
        }
    }

    #endregion
}
