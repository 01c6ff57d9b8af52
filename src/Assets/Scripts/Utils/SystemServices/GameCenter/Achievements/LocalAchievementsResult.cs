/*
 * Stores a progress value for each achievement in a serializable list; SetProgress keeps at most
 * one entry per achievement. GetProgress and IsCompleted read that list and treat a missing list
 * or entry as zero progress. SetProgress creates the list and its entries on demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class LocalSingleAchievementResult
{
    // ------------------------------------------------------------------------
    // PROPERTIES & FIELDS
    // ------------------------------------------------------------------------
    #region PROPERTIES & FIELDS
    public AchievementEnum Achievement;
    /// <summary>
    /// Compared against 100 by IsCompleted; nothing here clamps or checks the range.
    /// </summary>
    public float Progress;
    #endregion

    // ------------------------------------------------------------------------
    // CONSTRUCTORS
    // ------------------------------------------------------------------------
    #region CONSTRUCTORS
    public LocalSingleAchievementResult(AchievementEnum achievement, float progress)
    {
        Achievement = achievement;
        Progress = progress;
    }

    #endregion

    // ------------------------------------------------------------------------
    // OVERRIDEN METHODS
    // ------------------------------------------------------------------------
    #region OVERRIDEN METHODS
    public override string ToString()
    {
        return Achievement.ToString();
    }
    #endregion
}

[Serializable]
public class LocalAchievementsResult
{
    // ------------------------------------------------------------------------
    // PROPERTIES & FIELDS
    // ------------------------------------------------------------------------
    #region PROPERTIES & FIELDS
    public List<LocalSingleAchievementResult> Results;
    #endregion

    // ------------------------------------------------------------------------
    // METHODS
    // ------------------------------------------------------------------------
    #region METHODS
    public float GetProgress(AchievementEnum achievement)
    {
        if (Results != null)
        {
            // SingleOrDefault throws if the list holds two entries for the same achievement, which
            // SetProgress avoids by updating an existing entry instead of adding one.
            LocalSingleAchievementResult result = Results.SingleOrDefault(a => a.Achievement == achievement);
            if (result != null)
            {
                return result.Progress;
            }
        }
        return 0f;
    }

    public void SetProgress(AchievementEnum achievement, float progress)
    {
        if (Results == null)
        {
            Results = new List<LocalSingleAchievementResult>();
        }
        // Updating in place keeps the one-entry-per-achievement rule that the SingleOrDefault
        // lookups rely on; progress may go down as well as up.
        LocalSingleAchievementResult result = Results.SingleOrDefault(a => a.Achievement == achievement);
        if (result != null)
        {
            result.Progress = progress;
        }
        else
        {
            Results.Add(new LocalSingleAchievementResult(achievement, progress));
        }
    }

    public bool IsCompleted(AchievementEnum achievement)
    {
        // E.g. 99.5 is not completed but 100 or 150 is; an achievement with no entry reads as 0
        // and is never completed.
        return GetProgress(achievement) >= 100f;
    }

    public void Reset()
    {
        // Replaces the list rather than clearing it, so afterwards Results is empty, not null.
        Results = new List<LocalSingleAchievementResult>();
        DebugHelper.Log("Local achievements results have been resetted");
    }
    #endregion

    // ------------------------------------------------------------------------
    // OVERRIDEN METHODS
    // ------------------------------------------------------------------------
    #region OVERRIDEN METHODS
    public override string ToString()
    {
        string stringResult= "Completed achievements: ";
        // Lists the achievement name of every stored entry whatever its progress, separated by
        // commas, or (none) when the list is null or empty.
        if (Results != null && Results.Count > 0)
        {
            for (int i = 0; i < Results.Count; i++)
            {
                stringResult += Results[i];
                if (i < Results.Count - 1)
                {
                    stringResult += ", ";
                }
            }
        }
        else
        {
            stringResult += "(none)";      
        }

        return stringResult;
    }
    #endregion

}
