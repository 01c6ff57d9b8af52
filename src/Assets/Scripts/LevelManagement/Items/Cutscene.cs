/*
 * Serializable holder for the name of a cutscene scene.
 */
using System;





[Serializable]
public class Cutscene
{
    public Cutscene()
    {
    }

    #region Public Fields
    public string SceneName;
    #endregion //Public Fields
}
