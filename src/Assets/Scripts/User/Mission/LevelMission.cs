/*
 * Tracks the goals of one level by unique id, each marked Unknown or Completed. Callers can mark
 * goals completed, clear all marks back to Unknown, and list the completed ids.
 */
using System.Collections.Generic;

public class LevelMission
{
    // ------------------------------------------------------------------------
    // ATTRIBUTES & PROPERTIES
    // ------------------------------------------------------------------------
    #region ATTRIBUTES & PROPERTIES

    private int _levelNumber;

    private Dictionary<int, GoalCompletionEnum> _goalMissions;   // Dictionary with key: UId; value: GoalCompletionEnum
    #endregion

    // ------------------------------------------------------------------------
    // CONSTRUCTORS
    // ------------------------------------------------------------------------
    #region CONSTRUCTORS
    public LevelMission(int levelNumber)
    {
        _levelNumber = levelNumber;
        _goalMissions = new Dictionary<int, GoalCompletionEnum>();
    }
    #endregion

    // ------------------------------------------------------------------------
    // PROPERTIES & FIELDS
    // ------------------------------------------------------------------------
    #region PROPERTIES & FIELDS
    public int NumberOfGoals
    {
        get { return _goalMissions.Count; }
    }

    public int Number
    {
        get { return _levelNumber; }
    }
    #endregion

    // ------------------------------------------------------------------------
    // METHODS
    // ------------------------------------------------------------------------
    #region METHODS

    public void AddGoal(int UId)
    {
        // Dictionary.Add throws if the same goal id is added twice.
        _goalMissions.Add(UId, GoalCompletionEnum.Unknown);
    }

    public void SetCompletedGoals(List<int> goalUIds, bool possibleMismatch = false)
    {
        foreach (int goalUId in goalUIds)
        {
            // Without possibleMismatch, an unknown id is added as a new Completed entry and raises
            // NumberOfGoals. With it, ids that are not already registered are ignored.
            if (!possibleMismatch || _goalMissions.ContainsKey(goalUId))
                _goalMissions[goalUId] = GoalCompletionEnum.Completed;
        }
    }

    public void ResetUserCompletion()
    {
        // The keys are copied first, because assigning into the dictionary while enumerating its
        // Keys can invalidate the enumerator.
        List<int> goalUIdKeys = new List<int>(_goalMissions.Keys);
        foreach (int goalUId in goalUIdKeys)
        {
                _goalMissions[goalUId] = GoalCompletionEnum.Unknown;
        }
    }

    public List<int> GetUserMissionCompletion()
    {
        // A new list is built on each call. ChapterMission uses its Count for totals and for the
        // every-level check.
        List<int> goalUIdSwimOuts = new List<int>();
        foreach (KeyValuePair<int, GoalCompletionEnum> goalCompletion in _goalMissions)
        {
            if (goalCompletion.Value == GoalCompletionEnum.Completed)
            {
                goalUIdSwimOuts.Add(goalCompletion.Key);
            }
        }
        return goalUIdSwimOuts;
    }

    public Dictionary<int, GoalCompletionEnum> GetGoalMissions()
    {
        // Returns the live dictionary, not a copy, so changes made by callers alter this level's
        // state.
        return _goalMissions;
    }

    #endregion

}
