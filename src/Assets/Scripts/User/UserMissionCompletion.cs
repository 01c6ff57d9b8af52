/*
 * Serializable record of the completed goal ids for one chapter and level, as produced by
 * ChapterMission.GetUserMissionCompletion.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UserMissionCompletion
{
    // ------------------------------------------------------------------------
    // PROPERTIES & FIELDS
    // ------------------------------------------------------------------------
    #region PROPERTIES & FIELDS
    public int ChapterNumber;
    public int LevelNumber;
    public List<int> CompletedGoalUIds;
    #endregion

    #region CONSTRUCTORS
    /// <summary>
    /// Leaves CompletedGoalUIds null.
    /// </summary>
    public UserMissionCompletion()
    {
    }

    public UserMissionCompletion(int chapterNumber, int levelNumber, List<int> completedGoalUIds)
    {
        ChapterNumber = chapterNumber;
        LevelNumber = levelNumber;
        // Stores the caller's list itself, not a copy.
        CompletedGoalUIds = completedGoalUIds;
    }
    #endregion
}
