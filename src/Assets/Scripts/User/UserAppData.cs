/*
 * Serializable record of app-wide user state: whether level 1 is finished, the current chapter,
 * levels won since the last update, the last version string used, and whether the rating prompt
 * was shown. The constructor and Reset share one set of defaults. ToString builds a tab-separated
 * line with bold tags for log output.
 */
using System;
using UnityEngine;

[Serializable]
public class UserAppData
{
    // ------------------------------------------------------------------------
    // PROPERTIES & FIELDS
    // ------------------------------------------------------------------------
    #region PROPERTIES & FIELDS

    public bool HasFinishedLevel1 = false;

    /// <summary>
    /// Starts at 1, the first chapter.
    /// </summary>
    public int CurrentChapter = 1;
    public int NbLevelsWonSinceLastUpdate = 0;
    /// <summary>
    /// Stays null until a version is recorded. Concatenating null in ToString prints an empty
    /// value.
    /// </summary>
    public string LastVersionNbUsed = null;
    public bool HasBeenAskedToRateThisVersion = false;
    #endregion

    // ------------------------------------------------------------------------
    // CONSTRUCTORS
    // ------------------------------------------------------------------------
    #region CONSTRUCTORS
    public UserAppData()
    {
        // Reset repeats the field initializer values, so the two must be changed together.
        Reset();
    }
    #endregion

    // ------------------------------------------------------------------------
    // METHODS
    // ------------------------------------------------------------------------
    #region METHODS
    public void Reset()
    {
        HasFinishedLevel1 = false;
        CurrentChapter = 1;
        NbLevelsWonSinceLastUpdate = 0;
        LastVersionNbUsed = null;
        HasBeenAskedToRateThisVersion = false;
    }
    #endregion

    // ------------------------------------------------------------------------
    // OVERRIDEN METHODS
    // ------------------------------------------------------------------------
    #region OVERRIDEN METHODS

    public override string ToString()
    {
        string stringToReturn = string.Empty;
        stringToReturn += "\t<b>HasFinishedLevel1</b>:" + HasFinishedLevel1;
        stringToReturn += "\t<b>CurrentChapter</b>:" + CurrentChapter;
        stringToReturn += "\t<b>NbLevelsWonSinceLastUpdate</b>:" + NbLevelsWonSinceLastUpdate;
        stringToReturn += "\t<b>LastVersionNbUsed</b>:" + LastVersionNbUsed;
        // Labelled HasRatedThisVersion in the output, although the field is
        // HasBeenAskedToRateThisVersion.
        stringToReturn += "\t<b>HasRatedThisVersion</b>:" + HasBeenAskedToRateThisVersion;
        return stringToReturn;
    }
    #endregion
}
