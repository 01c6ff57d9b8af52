/*
 * Serializable snapshot of mission completion tagged with a reset version. Save writes it through
 * SaveGameHelper, using the format, container and key from the project settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserSavedCompletion
{
    // ------------------------------------------------------------------------
    // PROPERTIES & FIELDS
    // ------------------------------------------------------------------------
    #region PROPERTIES & FIELDS
    public int ResetVersion;
    public List<UserMissionCompletion> Completion;
    #endregion

    #region CONSTRUCTORS
    public UserSavedCompletion()
    {
    }

    public UserSavedCompletion(int resetVersion, List<UserMissionCompletion> completion)
    {
        ResetVersion = resetVersion;
        Completion = completion;
    }
    #endregion

    public void Save()
    {
        // SaveGameHelper reports success as a bool. A failure is only logged, not thrown, so the
        // caller gets no signal.
        bool saveCheck = SaveGameHelper.Save(this , ScriptableObjectsManager.Settings.UserCompletionFormat , ScriptableObjectsManager.Settings.UserCompletionContainer, ScriptableObjectsManager.Settings.UserCompletionFilenameOrKey);
        if (!saveCheck)
        {
            DebugHelper.LogError("Error while saving user completion. completion have been reseted.");
        }
    }
}
