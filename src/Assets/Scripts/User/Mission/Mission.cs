/*
 * Root of the mission tree: a list of chapters where chapter N sits at index N-1, each holding its
 * levels and goals. Every query takes 1-based chapter numbers and delegates to the matching
 * ChapterMission, which indexes its levels the same way. Reset and completion gathering walk all
 * chapters in the order they were added.
 */
using System.Collections.Generic;
public class Mission
{
    // ------------------------------------------------------------------------
    // PROPERTIES & FIELDS
    // ------------------------------------------------------------------------
    #region PROPERTIES & FIELDS

    private List<ChapterMission> _chapterMissions;

    #endregion

    // ------------------------------------------------------------------------
    // CONSTRUCTORS
    // ------------------------------------------------------------------------
    #region CONSTRUCTORS
    public Mission()
    {
        _chapterMissions = new List<ChapterMission>();
    }
    #endregion

    // ------------------------------------------------------------------------
    // METHODS
    // ------------------------------------------------------------------------
    #region METHODS

    public void AddChapter(ChapterMission chapterMission)
    {
        // Chapters must be added in number order from 1, since every lookup uses chapterNumber -
        // 1.
        _chapterMissions.Add(chapterMission);
    }

    public void ResetUserCompletion()
    {
        foreach (ChapterMission chapterMission in _chapterMissions)
        {
            chapterMission.ResetUserCompletion();
        }
    }

    public void SetCompletedGoals(int chapterNumber, int levelNumber, List<int> goalUIds, bool possibleMismatch = false)
    {
        // possibleMismatch guards only the chapter count here. It is passed on so the level and
        // goal checks apply the same leniency. With 3 chapters, chapter 4 is skipped.
        if (!possibleMismatch || _chapterMissions.Count >= chapterNumber) // may be mismatch as level missions stats can be get lower
            _chapterMissions[chapterNumber - 1].SetCompletedGoals(levelNumber, goalUIds, possibleMismatch);
    }

    public List<UserMissionCompletion> GetUserMissionCompletion()
    {
        List<UserMissionCompletion> missionCompletion = new List<UserMissionCompletion>();
        foreach (ChapterMission chapterMission in _chapterMissions)
        {
            // Flattens the per-chapter lists into one list of level entries, in chapter order and
            // then level order.
            missionCompletion.AddRange(chapterMission.GetUserMissionCompletion());
        }
        return missionCompletion;
    }

    public int GetNumberOfLevelsInChapter(int chapterNumber)
    {
        // These lookups have no bounds check, so an out-of-range chapter number throws.
        return _chapterMissions[chapterNumber-1].NumberOfLevels;
    }

    public LevelMission GetLevelMission(int chapterNumber, int levelNumber)
    {
        return _chapterMissions[chapterNumber-1].GetLevelMission(levelNumber);
    }

    public int GetNumberOfGoalsInChapter(int chapterNumber)
    {
        return _chapterMissions[chapterNumber-1].GetNumberOfGoals();
    }

    public int GetNumberOfGoalsCompletedInChapter(int chapterNumber)
    {
        return _chapterMissions[chapterNumber - 1].GetNumberOfGoalsCompleted();
    }

    public bool UserHasCompletedEverySwimOutGoalInChapter(int chapterNumber)
    {
        return _chapterMissions[chapterNumber-1].UserHasCompletedEverySwimOutGoal();
    }
    #endregion

}
