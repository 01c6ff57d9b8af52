/*
 * Groups a goal's aims with its index, a unique id and a completion state. Setup restores a saved
 * completion value. A WillFail or WillSucceed state is set only by explicit calls. The copy
 * constructor deep-clones every aim, so a copy's counts advance separately from the original's.
 */
using System.Collections.Generic;




public class AimedGoal
{
    public int Index
    {
        get { return _index; }
    }
    public int UniqueId
    {
        get { return _versionUniqueId; }
    }

    public GoalCompletionEnum GoalCompletion
    {
        get { return _goalCompletion; }
    }

    public List<IAim> Aims;

    public AimedGoal(int index, int versionUniqueId)
    {
        _index = index;
        _versionUniqueId = versionUniqueId;
        Aims = new List<IAim>();
    }

    public AimedGoal(AimedGoal original)
        : this(original.Index, original.UniqueId)
    {
        _goalCompletion = original.GoalCompletion;
        foreach(IAim aim in original.Aims)
        {
            Aims.Add(aim.Clone());
        }
    }

    public void Setup(GoalCompletionEnum savedCompletionValue)
    {
        _goalCompletion = savedCompletionValue;
    }

    public void SetCompletionToWillFail()
    {
        _goalCompletion = GoalCompletionEnum.WillFail;
    }

    /// <summary>
    /// Returns false for swim-out-only goals. Otherwise it passes only if every Mandatory BaseAim
    /// has reached its target; non-mandatory aims are ignored, and a goal with no aims passes. A
    /// false result leaves the current completion unchanged.
    /// </summary>
    public bool CheckAndSetCompletionToWillSucceed()
    {
        if (IsSwimOutOnly())
        {
            return false;
        }

        bool isCompletedNow = true;

        foreach (IAim aim in Aims)
        {
            BaseAim baseAim = aim as BaseAim;
            if (baseAim != null &&
                baseAim.RegulationType == AimRegulationTypeEnum.Mandatory &&
                !baseAim.HasReachedOccurenceNumber())
            {
                isCompletedNow = false;
                break;
            }
        }
        if (isCompletedNow)
        {
            _goalCompletion = GoalCompletionEnum.WillSucceed;
        }
        return isCompletedNow;
    }

    /// <summary>
    /// True only for exactly one aim that is a SwimOutAim; a SwimOutAim mixed with other aims does
    /// not count.
    /// </summary>
    public bool IsSwimOutOnly()
    {
        if (Aims.Count == 1 &&
            Aims[0] is SwimOutAim)
        {
            // The goal has only a swim-out aim, there is nothing to check or update
            return true;
        }

        return false;
    }

    public bool ContainsMoveInputAim()
    {
        foreach(IAim aim in Aims)
        {
            if (aim is MoveInputAim)
            {
                return true;
            }
        }
        return false;
    }

    private int _index;
    private GoalCompletionEnum _goalCompletion;
    private int _versionUniqueId;
}
