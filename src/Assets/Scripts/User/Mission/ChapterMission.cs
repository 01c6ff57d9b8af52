/*
 * Holds one chapter's level missions in a list where level N sits at index N-1. It forwards
 * completion updates, resets and queries to those levels. Goal counts and completion lists are
 * worked out on each call by walking every level; nothing is cached.
 */
using System.Collections.Generic;

public class ChapterMission
{
    // ------------------------------------------------------------------------
    // ATTRIBUTES & PROPERTIES
    // ------------------------------------------------------------------------
    #region ATTRIBUTES & PROPERTIES

    private int _chapterNumber;
    /// <summary>
    /// Levels must be added in level-number order starting at 1, because lookups use levelNumber -
    /// 1 as the index.
    /// </summary>
    private List<LevelMission> _levelMissions;

    #endregion

    // ------------------------------------------------------------------------
    // CONSTRUCTORS
    // ------------------------------------------------------------------------
    #region CONSTRUCTORS
    public ChapterMission(int chapterNumber)
    {
        _chapterNumber = chapterNumber;
        _levelMissions = new List<LevelMission>();
    }
    #endregion

    // ------------------------------------------------------------------------
    // PROPERTIES & FIELDS
    // ------------------------------------------------------------------------
    #region PROPERTIES & FIELDS
    public int NumberOfLevels
    {
        get { return _levelMissions.Count; }
    }

    public int Number
    {
        get { return _chapterNumber; }
    }

    #endregion

    // ------------------------------------------------------------------------
    // METHODS
    // ------------------------------------------------------------------------
    #region METHODS

    public void AddLevel(LevelMission levelMission)
    {
        _levelMissions.Add(levelMission);
    }

    public void SetCompletedGoals(int levelNumber, List<int> goalUIds, bool possibleMismatch = false)
    {
        // With possibleMismatch false there is no check, so a level number above the count throws.
        // With it true, only the upper bound is checked: with 3 levels, level 5 is skipped.
        if (!possibleMismatch || _levelMissions.Count >= levelNumber) // may be mismatch as level missions stats can be get lower
            _levelMissions[levelNumber - 1].SetCompletedGoals(goalUIds, possibleMismatch);
    }

    public void ResetUserCompletion()
    {
        foreach (LevelMission levelMission in _levelMissions)
        {
            levelMission.ResetUserCompletion();
        }
    }

    /// <summary>
    /// Adds one entry per level that has at least one completed goal. Levels with none are left
    /// out, so an empty list means nothing in the chapter is completed.
    /// </summary>
    public List<UserMissionCompletion> GetUserMissionCompletion()
    {
        List<UserMissionCompletion> missionCompletion = new List<UserMissionCompletion>();
        foreach (LevelMission levelMission in _levelMissions)
        {
            List<int> goalUIdSwimOuts = levelMission.GetUserMissionCompletion();
            if (goalUIdSwimOuts.Count> 0)
            {
                missionCompletion.Add(new UserMissionCompletion(_chapterNumber, levelMission.Number, goalUIdSwimOuts));
            }
        }
        return missionCompletion;
    }

    public LevelMission GetLevelMission(int levelNumber)
    {
        // Level numbers are 1-based. Zero or a number above NumberOfLevels throws
        // ArgumentOutOfRangeException.
        return _levelMissions[levelNumber-1];
    }

    public int GetNumberOfGoals()
    {
        int nbGoals = 0;
        foreach (LevelMission levelMission in _levelMissions)
        {
            // Counts every goal of every level, completed or not.
            nbGoals += levelMission.NumberOfGoals;
        }
        return nbGoals;
    }

    public int GetNumberOfGoalsCompleted()
    {
        int nbGoals = 0;
        foreach (LevelMission levelMission in _levelMissions)
        {
            // Builds each level's list of completed ids only to count it.
            nbGoals += levelMission.GetUserMissionCompletion().Count;
        }
        return nbGoals;
    }

    /// <summary>
    /// Returns true only if every level has at least one completed goal, not every goal. A chapter
    /// with no levels returns true.
    /// </summary>
    public bool UserHasCompletedEverySwimOutGoal()
    {
        foreach (LevelMission levelMission in _levelMissions)
        {
            List<int> goalUIdSwimOuts = levelMission.GetUserMissionCompletion();
            if (goalUIdSwimOuts.Count == 0)
                return false;
        }
        return true;
    }
    #endregion

}
