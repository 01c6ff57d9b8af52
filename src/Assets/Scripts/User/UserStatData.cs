/*
 * Tracks three per-user counters (move inputs, objectives, swim outs), each kept as a running
 * total plus a count since the last consolidation, and saves them. Reset, UpdateAfterConsolidation
 * and the Update methods raise a private unsaved flag when they change data. Save writes the
 * object through SaveGameHelper only while that flag is set, then clears it. A failed write sets
 * every counter to zero with version 0, which raises the flag again, so the next Save retries with
 * the zeroed data.
 */
using System;
using UnityEngine;

[Serializable]
public class UserStatData
{
    // ------------------------------------------------------------------------
    // PROPERTIES & FIELDS
    // ------------------------------------------------------------------------
    #region PROPERTIES & FIELDS
    private bool _hasUnsavedChanges;
    public int ResetVersion { get; private set; }
    public int NbMoveInputs { get; private set; }
    public int NbMoveInputsSinceLastConsolidation { get; private set; }
    public int NbObjectives { get; private set; }
    public int NbObjectivesSinceLastConsolidation { get; private set; }
    public int NbSwimOut { get; private set; }
    public int NbSwimOutSinceLastConsolidation { get; private set; }
    #endregion

    #region CONSTRUCTORS
    public UserStatData()
    {
        // Reset raises the unsaved flag, so the flag is cleared afterwards to keep a freshly built
        // object from being written by Save before anything changes.
        Reset(0);
        _hasUnsavedChanges = false;
    }
    #endregion

    #region METHODS
    /// <summary>
    /// The flag is cleared only by the constructor and by Save; every mutator except
    /// SetNbObjectives can raise it.
    /// </summary>
    public bool HasUnsavedChanges()
    {
        return _hasUnsavedChanges;
    }

    public void Reset(int resetVersion)
    {
        ResetVersion = resetVersion;
        NbMoveInputs = 0;
        NbMoveInputsSinceLastConsolidation = 0;
        NbObjectives = 0;
        NbObjectivesSinceLastConsolidation = 0;
        NbSwimOut = 0;
        NbSwimOutSinceLastConsolidation = 0;
        _hasUnsavedChanges = true;
    }

    /// <summary>
    /// Takes on the consolidated totals and starts the since-last counters again from zero; e.g.
    /// consolidating 40 moves leaves NbMoveInputs at 40 and NbMoveInputsSinceLastConsolidation at
    /// 0.
    /// </summary>
    public void UpdateAfterConsolidation(int resetVersion, int nbMoveInputConsolidated, int nbObjectivesConsolidated, int nbSwimOutConsolidated)
    {
        ResetVersion = resetVersion;
        NbMoveInputs = nbMoveInputConsolidated;
        NbMoveInputsSinceLastConsolidation = 0;
        NbObjectives = nbObjectivesConsolidated;
        NbObjectivesSinceLastConsolidation = 0;
        NbSwimOut = nbSwimOutConsolidated;
        NbSwimOutSinceLastConsolidation = 0;
        _hasUnsavedChanges = true;
    }

    public void UpdateNbMoveInputs(int nbMovesToAdd)
    {
        // Zero and negative amounts are ignored. Each counter is guarded on its own with a strict
        // comparison, so an addition that would reach exactly Int32.MaxValue is also skipped. With
        // NbMoveInputs at MaxValue-5, adding 5 fails the test and the total stays put, while the
        // since-last counter may still grow.
        if (nbMovesToAdd > 0)
        {
            if (NbMoveInputs < Int32.MaxValue - nbMovesToAdd)
            {
                NbMoveInputs += nbMovesToAdd;
                _hasUnsavedChanges = true;
            }

            if (NbMoveInputsSinceLastConsolidation < Int32.MaxValue - nbMovesToAdd)
            {
                NbMoveInputsSinceLastConsolidation += nbMovesToAdd;
                _hasUnsavedChanges = true;
            }
        }
    }

    public void UpdateNbObjectives(int nbObjectivesToAdd)
    {
        // Same rules as UpdateNbMoveInputs: only positive amounts count, and each counter stops
        // short of Int32.MaxValue independently of the other.
        if (nbObjectivesToAdd > 0)
        {
            if (NbObjectives < Int32.MaxValue - nbObjectivesToAdd)
            {
                NbObjectives += nbObjectivesToAdd;
                _hasUnsavedChanges = true;
            }
            if (NbObjectivesSinceLastConsolidation < Int32.MaxValue - nbObjectivesToAdd)
            {
                NbObjectivesSinceLastConsolidation += nbObjectivesToAdd;
                _hasUnsavedChanges = true;
            }
        }
    }

    /// <summary>
    /// Overwrites the total with no range check and, unlike the Update methods, leaves the unsaved
    /// flag and the since-last counter untouched.
    /// </summary>
    public void SetNbObjectives(int nbObjectives)
    {
        NbObjectives = nbObjectives;
    }

    public void UpdateNbSwimOut(int nbSwimOutToAdd)
    {
        if (nbSwimOutToAdd > 0)
        {
            if (NbSwimOut < Int32.MaxValue - nbSwimOutToAdd)
            {
                NbSwimOut += nbSwimOutToAdd;
                _hasUnsavedChanges = true;
            }
            if (NbSwimOutSinceLastConsolidation < Int32.MaxValue - nbSwimOutToAdd)
            {
                NbSwimOutSinceLastConsolidation += nbSwimOutToAdd;
                _hasUnsavedChanges = true;
            }
        }
    }

    public void Save()
    {
        // Nothing is written while the flag is down, so repeated Save calls without changes do no
        // I/O.
        if (_hasUnsavedChanges)
        {
            bool saveCheck = SaveGameHelper.Save(this , ScriptableObjectsManager.Settings.UserStatDataFormat , ScriptableObjectsManager.Settings.UserStatDataContainer , ScriptableObjectsManager.Settings.UserStatDataFilenameOrKey);
            _hasUnsavedChanges = false;
            if (!saveCheck)
            {
                DebugHelper.LogError("Error while saving user data. They have been reseted.");
                Reset(0);
            }
            DebugHelper.Log(this, true);
        }
    }
    #endregion

    // ------------------------------------------------------------------------
    // OVERRIDEN METHODS
    // ------------------------------------------------------------------------
    #region OVERRIDEN METHODS
    public override string ToString()
    {
        string stringToReturn = string.Empty;
        // Builds one tab-separated line with Unity rich-text bold labels for each field.
        stringToReturn += "\t<b>ResetVersion</b>:" + ResetVersion;
        stringToReturn += "\t<b>NbMoveInputs</b>:" + NbMoveInputs;
        stringToReturn += "\t<b>NbMoveInputsSinceLastConsolidation</b>:" + NbMoveInputsSinceLastConsolidation;
        stringToReturn += "\t<b>NbObjectives</b>:" + NbObjectives;
        stringToReturn += "\t<b>NbObjectivesSinceLastConsolidation</b>:" + NbObjectivesSinceLastConsolidation;
        stringToReturn += "\t<b>NbSwimOut</b>:" + NbSwimOut;
        stringToReturn += "\t<b>NbSwimOutSinceLastConsolidation</b>:" + NbSwimOutSinceLastConsolidation;
        return stringToReturn;
    }
    #endregion

}
