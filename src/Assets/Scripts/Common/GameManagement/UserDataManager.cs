/*
 * Keeps the player's progress and settings in static state and moves it between memory and
 * persistent storage. Init must run first: it loads saved goal completion into the shared Mission,
 * then stat data, app data and preferences, creating empty objects when a load returns null, and
 * restores the current chapter. Gameplay code then reports results through
 * UpdateUserMissionCompletion and UpdateUserStatData, which also complete achievements through the
 * AchievementsManager given to Init, and calls the matching Save methods. Level navigation and
 * goal counts go through the same Mission instance, and ResetAndSave clears stored progress and
 * writes the emptied data back.
 */
using System.Collections.Generic;





public static class UserDataManager
{
    #region Public Fields


    /// <summary>
    /// Assigning a different value also copies it into UserAppData, so the next SaveUserAppData
    /// persists it; assigning the same value does nothing.
    /// </summary>
    public static int CurrentChapter
    {
        get { return _currentChapter; }
        set
        {
            if (value != _currentChapter)
            {
                _currentChapter = value;
                if (UserAppData != null)
                {
                    UserAppData.CurrentChapter = _currentChapter;
                }
            }
        }
    }
    /// <summary>
    /// Level index within CurrentChapter, starting at 1; DoNextLevelAction advances it and sets it
    /// back to 1 on a chapter change. Nothing in this class writes it to UserAppData.
    /// </summary>
    public static int CurrentLevel = 1;

    /// <summary>
    /// ResetAndSave puts these back to hour 0 and forward direction.
    /// </summary>
    public static float DayNightCurrentHour;
    public static bool DayNightIsGoingForward = true;

    public static string LastCutsceneName;

        /// <summary>
        /// Chapters 1, 2, 5 and 8 give SwimmingPool, 4 and 7 River, 3 and 6 Sea. Any other chapter,
        /// such as 0 or 9, logs an error and falls back to SwimmingPool instead of failing.
        /// </summary>
        public static LevelEnvironmentEnum CurrentLevelEnvironment
    {
        get
        {
            switch (_currentChapter)
            {
                case 1:
                case 2:
                case 5:
                case 8:
                    return LevelEnvironmentEnum.SwimmingPool;
                case 4:
                case 7:
                    return LevelEnvironmentEnum.River;
                case 3:
                case 6:
                    return LevelEnvironmentEnum.Sea;
                default:
                    DebugHelper.LogError("Unknown environment for chapter " + _currentChapter);
                    return LevelEnvironmentEnum.SwimmingPool;
            }
        }
    }
    #endregion //Public Fields

    #region Public Methods

    /// <summary>
    /// Order matters: completion is applied to the Mission first so goal counts are right, and
    /// _isInitialized stays false until every store has been loaded, so IsInitialized only reports
    /// true after a full run. Calling it again reloads everything and replaces the mission and
    /// achievements manager.
    /// </summary>
    public static void Init(Mission mission, AchievementsManager achievementsManager)
    {
        _isInitialized = false;

        _achievementsManager = achievementsManager;

        // Stays 0 when no completion save exists; ResetAndSave increments it and
        // SaveUserMissionCompletion writes it back.
        _currentUserCompletionResetVersion = 0;

        _mission = mission;
        UserSavedCompletion userCompletion = SaveGameHelper.Load<UserSavedCompletion>(ScriptableObjectsManager.Settings.UserCompletionFormat, 
                                                                                     ScriptableObjectsManager.Settings.UserCompletionContainer, 
                                                                                     ScriptableObjectsManager.Settings.UserCompletionFilenameOrKey);
        if (userCompletion != null && userCompletion.Completion != null)
        {
            _currentUserCompletionResetVersion = userCompletion.ResetVersion;

            foreach (UserMissionCompletion userLevelCompletion in userCompletion.Completion)
            {
                // Passes true here, where UpdateUserMissionCompletion passes false for goals
                // reported during play.
                _mission.SetCompletedGoals(userLevelCompletion.ChapterNumber, userLevelCompletion.LevelNumber, userLevelCompletion.CompletedGoalUIds, true);
            }
        }
        // The cloud is only asked when the settings allow it and it is available; the local copy
        // loaded above has already been applied either way.
        if (ScriptableObjectsManager.Settings.UserCompletionSaveToCloudIfPossible &&
            SaveGameHelper.IsCloudAvailable())
        {
            SaveGameHelper.LoadFromCloud(ScriptableObjectsManager.Settings.UserCompletionFormat, ScriptableObjectsManager.Settings.UserCompletionFilenameOrKey);
        }

        _userStatData = SaveGameHelper.Load<UserStatData>(ScriptableObjectsManager.Settings.UserStatDataFormat, 
                                                          ScriptableObjectsManager.Settings.UserStatDataContainer, 
                                                          ScriptableObjectsManager.Settings.UserStatDataFilenameOrKey);
        // A null result falls back to a fresh object, so once Init has run later code can use
        // _userStatData without a null check.
        if (_userStatData == null)
        {
            _userStatData = new UserStatData();
        }
        if(ScriptableObjectsManager.Settings.UserStatDataSaveToCloudIfPossible &&
           SaveGameHelper.IsCloudAvailable())
        {
            SaveGameHelper.LoadFromCloud(ScriptableObjectsManager.Settings.UserStatDataConsolidatedFormat, ScriptableObjectsManager.Settings.UserStatDataConsolidatedFilenameOrKey);
        }

        _userAppData = SaveGameHelper.Load<UserAppData>(ScriptableObjectsManager.Settings.UserAppDataFormat, 
                                                          ScriptableObjectsManager.Settings.UserAppDataContainer, 
                                                          ScriptableObjectsManager.Settings.UserAppDataFilenameOrKey);
        if (_userAppData == null)
        {
            _userAppData = new UserAppData();
        }

        _userPreferences = SaveGameHelper.Load<UserPreferences>(ScriptableObjectsManager.Settings.UserPreferencesFormat,
                                                              ScriptableObjectsManager.Settings.UserPreferencesContainer,
                                                              ScriptableObjectsManager.Settings.UserPreferencesFilenameOrKey);
        if (_userPreferences == null)
        {
            _userPreferences = new UserPreferences();
        }

        // A stored chapter of 0 or less leaves _currentChapter at its previous value, 1 by
        // default.
        if (UserAppData != null && UserAppData.CurrentChapter > 0)
        {
            _currentChapter = UserAppData.CurrentChapter;
        }

        _isInitialized = true;
    }

    /// <summary>
    /// Asks the cloud for completion data again, under the same setting and availability checks as
    /// Init; otherwise does nothing.
    /// </summary>
    public static void CheckForUserCompletionUpdateFromCloud()
    {
        if (ScriptableObjectsManager.Settings.UserCompletionSaveToCloudIfPossible &&
            SaveGameHelper.IsCloudAvailable())
        {
            SaveGameHelper.LoadFromCloud(ScriptableObjectsManager.Settings.UserCompletionFormat, ScriptableObjectsManager.Settings.UserCompletionFilenameOrKey);
        }
    }
    /// <summary>
    /// Copies the current chapter into app data and saves it, so the next Init resumes at this
    /// chapter.
    /// </summary>
    public static void Exit()
    {
        UserAppData.CurrentChapter = CurrentChapter;
        SaveUserAppData();
    }

    public static void ResetAndSave()
    {
        DebugHelper.Log("ResetAndSave", true);
        
        // Day Night
        DayNightCurrentHour = 0;
        DayNightIsGoingForward = true;

        // Deletes every PlayerPrefs key, not only this class's data, and writes the deletion out
        // at once.
        UnityEngine.PlayerPrefs.DeleteAll();
        UnityEngine.PlayerPrefs.Save();
        DebugHelper.Log("PlayerPrefs have been deleted", true);

        _mission.ResetUserCompletion();
        // Incremented before saving, so the written completion carries a higher reset version than
        // any copy saved before, e.g. 2 becomes 3.
        _currentUserCompletionResetVersion++;
        SaveUserMissionCompletion();

        // Stat counters are only reset and saved when the store reports stats; otherwise they
        // survive the reset. The new reset version is one more than the current one.
        if (StoreManager.HasStats)
        {
            _userStatData.Reset(_userStatData.ResetVersion + 1);
            SaveUserStatData();
        }

        _userAppData.Reset();
        SaveUserAppData();

        _userPreferences.Reset();
        SaveUserPreferences();
    }


    /// <summary>
    /// Always returns false, so every level counts as unlocked whatever the arguments.
    /// </summary>
    public static bool IsLevelLocked(int chapterNumber, int levelNumber)
    {
        return false;
    }


    /// <summary>
    /// Adds the given amounts to the stat counters, then requests an achievement for each objective
    /// threshold reached. Returns after a log when stat data is null, which only happens before
    /// Init.
    /// </summary>
    public static void UpdateUserStatData(int nbMovesToAdd, int nbObjectivesToAdd, int nbSwimOutToAdd)
    {
        if (_userStatData == null)
        {
            DebugHelper.Log("UpdateUserStatData : _userStatData is null", false);
            return;
        }

        _userStatData.UpdateNbMoveInputs(nbMovesToAdd);
        _userStatData.UpdateNbObjectives(nbObjectivesToAdd);
        _userStatData.UpdateNbSwimOut(nbSwimOutToAdd);
        DebugHelper.Log("UpdateUserStatData(" + nbMovesToAdd + "," + nbObjectivesToAdd + "," + nbSwimOutToAdd + ")", false);

        // Thresholds are tested separately, not as an else chain, so going from 148 to 153
        // objectives requests 150, 100 and 50 in one call, and every later call above a threshold
        // requests it again.
        if (_userStatData.NbObjectives >= 150)
        {
            _achievementsManager.CompleteAchievement(AchievementEnum.Objectives_150);
        }
        if (_userStatData.NbObjectives >= 100)
        {
            _achievementsManager.CompleteAchievement(AchievementEnum.Objectives_100);
        }
        if (_userStatData.NbObjectives >= 50)
        {
            _achievementsManager.CompleteAchievement(AchievementEnum.Objectives_50);
        }
    }

    public static void SaveUserStatData()
    {
        if (_userStatData == null)
        {
            DebugHelper.Log("SaveUserStatData : _userStatData is null", false);
            return;
        }

        // Nothing is written when the stat object reports no pending changes. When cloud saving is
        // enabled and available only the cloud call runs and the local Save is skipped.
        if (_userStatData.HasUnsavedChanges())
        {
            if (ScriptableObjectsManager.Settings.UserStatDataSaveToCloudIfPossible &&
                SaveGameHelper.IsCloudAvailable())
            {
                SaveGameHelper.LoadFromCloud(ScriptableObjectsManager.Settings.UserStatDataConsolidatedFormat, ScriptableObjectsManager.Settings.UserStatDataConsolidatedFilenameOrKey);
            }
            else
            {
                _userStatData.Save();
            }
        }
    }

    /// <summary>
    /// Only ever raises the stored objective count: stats saying 40 with 45 goals completed across
    /// chapters become 45, while a higher stored count is left alone. Needs Init to have run.
    /// </summary>
    public static void CheckUserStatDataConsistency()
    {
        int totalNbObjectivesFulfiled = GetNumberOfGoalsCompletedInAllChapters();
        if (_userStatData.NbObjectives < totalNbObjectivesFulfiled)
        {
            DebugHelper.LogWarning("NbObjectives fulfiled in UserStatData (" + _userStatData.NbObjectives + ") is less than " +
                             "totalNbObjectivesFulfiled (" + totalNbObjectivesFulfiled + ") " +
                             "==> settings it to " + totalNbObjectivesFulfiled);
            _userStatData.SetNbObjectives(totalNbObjectivesFulfiled);
        }
    }


    /// <summary>
    /// Returns the new count of levels won kept in app data, e.g. 2 becomes 3 and 3 is returned;
    /// returns -1 without incrementing when stat data is null.
    /// </summary>
    public static int IncrementNbLevelsWonSinceLastUpdate()
    {
        if (_userStatData == null)
        {
            DebugHelper.Log("IncrementNbLevelsWonSinceLastUpdate : _userStatData is null", false);
            return -1;
        }

        _userAppData.NbLevelsWonSinceLastUpdate++;

        return _userAppData.NbLevelsWonSinceLastUpdate;
    }

    /// <summary>
    /// On a failed save only an error is logged; the app data in memory is kept as it is.
    /// </summary>
    public static void SaveUserAppData()
    {
        bool saveResult = SaveGameHelper.Save(UserAppData, ScriptableObjectsManager.Settings.UserAppDataFormat, ScriptableObjectsManager.Settings.UserAppDataContainer, ScriptableObjectsManager.Settings.UserAppDataFilenameOrKey);
    
        if (!saveResult)
        {
            DebugHelper.LogError("Error while saving user data. They have been reseted.");
        }
    }

    /// <summary>
    /// Records the newly completed goals for the level, then checks the chapter achievement. A null
    /// or empty list does nothing, not even the achievement check.
    /// </summary>
    public static void UpdateUserMissionCompletion(int chapterNumber, int levelNumber, List<int> newlyCompletedGoalUIds)
    {
        if (newlyCompletedGoalUIds != null && newlyCompletedGoalUIds.Count > 0)
        {
            _mission.SetCompletedGoals(chapterNumber, levelNumber, newlyCompletedGoalUIds, false);

            bool foundChapter = true;
            AchievementEnum? achievement = null;
            // Chapters 1 to 7 map to chapter achievements; any other number, 8 included, still
            // records the goals but grants no chapter achievement.
            if (chapterNumber == 1)
            {
                achievement = AchievementEnum.Chapter_I;
            }
            else if (chapterNumber == 2)
            {
                achievement = AchievementEnum.Chapter_II;
            }
            else if (chapterNumber == 3)
            {
                achievement = AchievementEnum.Chapter_III;
            }
            else if (chapterNumber == 4)
            {
                achievement = AchievementEnum.Chapter_IV;
            }
            else if (chapterNumber == 5)
            {
                achievement = AchievementEnum.Chapter_V;
            }
            else if (chapterNumber == 6)
            {
                achievement = AchievementEnum.Chapter_VI;
            }
            else if (chapterNumber == 7)
            {
                achievement = AchievementEnum.Chapter_VII;
            }
            else
            {
                foundChapter = false;
            }
            // foundChapter guarantees achievement has a value here; it is completed only once the
            // Mission reports every swim-out goal of that chapter done.
            if (foundChapter &&
                _mission.UserHasCompletedEverySwimOutGoalInChapter(chapterNumber))
            {
                _achievementsManager.CompleteAchievement(achievement.Value);
            }
        }
    }

    /// <summary>
    /// With cloud saving enabled and available only the cloud call runs; otherwise the Mission's
    /// current completion list and the reset version are bundled and saved locally.
    /// </summary>
    public static void SaveUserMissionCompletion()
    {
        if (ScriptableObjectsManager.Settings.UserCompletionSaveToCloudIfPossible &&
            SaveGameHelper.IsCloudAvailable())
        {
            SaveGameHelper.LoadFromCloud(ScriptableObjectsManager.Settings.UserCompletionFormat, ScriptableObjectsManager.Settings.UserCompletionFilenameOrKey);
        }
        else
        {
            var userCompletion = new UserSavedCompletion(_currentUserCompletionResetVersion, _mission.GetUserMissionCompletion());
            userCompletion.Save();
        }
    }

    /// <summary>
    /// Never returns null: creates an empty UserAppData on first access when Init has not supplied
    /// one.
    /// </summary>
    public static UserAppData UserAppData
    {
        get
        {
            if (_userAppData == null)
            {
                _userAppData = new UserAppData();
            }
            return _userAppData;
        }
    }

    public static UserPreferences UserPreferences
    {
        get
        {
            if (_userPreferences == null)
            {
                _userPreferences = new UserPreferences();
            }
            return _userPreferences;
        }
    }
    /// <summary>
    /// Unlike SaveUserAppData, a failed save also changes the in-memory state, so callers see
    /// default preferences afterwards.
    /// </summary>
    public static void SaveUserPreferences()
    {
        bool saveResult = SaveGameHelper.Save(UserPreferences, ScriptableObjectsManager.Settings.UserPreferencesFormat, ScriptableObjectsManager.Settings.UserPreferencesContainer, ScriptableObjectsManager.Settings.UserPreferencesFilenameOrKey);

        if (!saveResult)
        {
            //For any reason the game is unable to save user preferences, we reset user current data
            DebugHelper.LogError("Error while saving user preferences. They have been reseted.");
            UserPreferences.Reset();
        }
    }
    #endregion //Public Methods


    /// <summary>
    /// These pass straight through to the Mission set in Init and throw a NullReferenceException if
    /// Init has not run.
    /// </summary>
    public static int GetNumberOfLevelsInChapter(int chapterNumber)
    {
        return _mission.GetNumberOfLevelsInChapter(chapterNumber);
    }

    public static LevelMission GetLevelMission(int chapterNumber, int levelNumber)
    {
        return _mission.GetLevelMission(chapterNumber, levelNumber);
    }
    public static int GetNumberOfGoalsInChapter(int chapterNumber)
    {
        return _mission.GetNumberOfGoalsInChapter(chapterNumber);
    }

    public static int GetNumberOfGoalsCompletedInChapter(int chapterNumber)
    {
        return _mission.GetNumberOfGoalsCompletedInChapter(chapterNumber);
    }

    /// <summary>
    /// Chapters are numbered from 1 to NbChapters inclusive; with 3, 0 and 5 goals done in the
    /// first three chapters and none elsewhere it returns 8.
    /// </summary>
    public static int GetNumberOfGoalsCompletedInAllChapters()
    {
        int totalNbObjectivesFulfiled = 0;
        for (int i = 1; i <= ScriptableObjectsManager.Settings.NbChapters; i++)
        {
            totalNbObjectivesFulfiled += GetNumberOfGoalsCompletedInChapter(i);
        }

        return totalNbObjectivesFulfiled;
    }

    /// <summary>
    /// Counts the entries in the Mission's completion list, not the number of goals.
    /// </summary>
    public static int GetNumberOfLevelsCompleted()
    {
        return _mission.GetUserMissionCompletion().Count;
    }

    /// <summary>
    /// With 10 levels in the chapter, level 4 goes to level 5; level 10 of chapter 3 goes to
    /// chapter 4 level 1 when NbChapters is at least 4, saving the chapter first; level 10 of the
    /// last chapter returns to the level select scene.
    /// </summary>
    public static void DoNextLevelAction()
    {
        bool goToNextLevel = GetNumberOfLevelsInChapter(CurrentChapter) > CurrentLevel;

        if (!goToNextLevel)
        {
            if (ScriptableObjectsManager.Settings.NbChapters >= CurrentChapter + 1)
            {
                // The setter already copies the chapter into app data; the explicit copy and save
                // put it in storage before the scene loads.
                CurrentChapter++;
                CurrentLevel = 1;
                UserDataManager.UserAppData.CurrentChapter = CurrentChapter;
                UserDataManager.SaveUserAppData();
                ApplicationHelper.LoadScene("GameScene");

            }
            else
            {
                ApplicationHelper.LoadScene("LevelSelectScene");
            }
        }
        else
        {
            CurrentLevel++;
            ApplicationHelper.LoadScene("GameScene");
        }
    }

    public static bool IsInitialized
    {
        get { return _isInitialized; }
    }

    #region Privates

    /// <summary>
    /// Backs CurrentChapter; starts at 1 and Init replaces it with the saved chapter when that is
    /// above 0.
    /// </summary>
    static int _currentChapter = 1;

    static int _currentUserCompletionResetVersion;

    static Mission _mission;
    static UserAppData _userAppData;
    static UserStatData _userStatData;
    static UserPreferences _userPreferences;
    static AchievementsManager _achievementsManager;

    /// <summary>
    /// False before and during Init, so IsInitialized lets other code wait for loading to finish.
    /// </summary>
    static bool _isInitialized = false;
    #endregion //Privates
}
