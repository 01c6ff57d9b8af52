/*
 * Counts move inputs, objectives and swim-outs for one reset version. Each counter grows only
 * through its own Increment method. Reset sets the version and zeroes all three counters, and the
 * constructor starts at version 0.
 */
using System;
using UnityEngine;

/// <summary>
/// Class created to save recent user data in a file and make sure we can consolidate it online without counting it twice (by deleting it if it has already been consolidated)
/// </summary>
[Serializable]
public class UserStatDataConsolidated
{
    // ------------------------------------------------------------------------
    // PROPERTIES & FIELDS
    // ------------------------------------------------------------------------
    #region PROPERTIES & FIELDS
    public int ResetVersion;
    public int NbMoveInputsConsolidated;
    public int NbObjectivesConsolidated;
    public int NbSwimOutConsolidated;
    #endregion

    #region CONSTRUCTORS
    public UserStatDataConsolidated()
    {
        Reset(0);
    }
    #endregion
        
    #region METHODS
    /// <summary>
    /// Taking the new version here keeps the counts tied to the reset version they were gathered
    /// under.
    /// </summary>
    public void Reset(int resetVersion)
    {
        ResetVersion = resetVersion;
        NbMoveInputsConsolidated = 0;
        NbObjectivesConsolidated = 0;
        NbSwimOutConsolidated = 0;
    }

    public void IncrementNbMoveInputs(int nbMovesToAdd)
    {
        // The add happens only if the sum stays strictly below Int32.MaxValue. Otherwise the whole
        // increment is dropped, not clamped: at MaxValue - 5, adding 5 is refused and adding 4
        // gives MaxValue - 1.
        if (NbMoveInputsConsolidated < Int32.MaxValue - nbMovesToAdd)
        {
            NbMoveInputsConsolidated += nbMovesToAdd;
        }
    }

    public void IncrementNbObjectives(int nbObjectivesToAdd)
    {
        // Uses the same strict overflow guard as the move input counter.
        if (NbObjectivesConsolidated < Int32.MaxValue - nbObjectivesToAdd)
        {
            NbObjectivesConsolidated += nbObjectivesToAdd;
        }
    }

    public void IncrementNbSwimOut(int nbSwimOutToAdd)
    {
        // Uses the same guard; a refused increment leaves the counter unchanged.
        if (NbSwimOutConsolidated < Int32.MaxValue - nbSwimOutToAdd)
        {
            NbSwimOutConsolidated += nbSwimOutToAdd;
        }
    }
    #endregion

    // ------------------------------------------------------------------------
    // OVERRIDEN METHODS
    // ------------------------------------------------------------------------
    #region OVERRIDEN METHODS
    public override string ToString()
    {
        // ResetVersion is left out of the output.
        string stringToReturn = string.Empty;
        stringToReturn += "\t<b>NbMoveInputsConsolidated</b>:" + NbMoveInputsConsolidated;
        stringToReturn += "\t<b>NbObjectivesConsolidated</b>:" + NbObjectivesConsolidated;
        stringToReturn += "\t<b>NbSwimOutConsolidated</b>:" + NbSwimOutConsolidated;
        return stringToReturn;
    }
    #endregion


}
