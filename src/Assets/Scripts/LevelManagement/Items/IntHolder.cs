/*
 * The int form of GenericHolder, starting empty.
 */
using System;





[Serializable]
public class IntHolder : GenericHolder<int>
{
    #region Constructor
    public IntHolder()
    {

    }
    #endregion //Constructor
}
