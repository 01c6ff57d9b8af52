/*
 * Serializable box for a value of T with an IsEmpty flag, so an unset value can be told apart from
 * default(T); new holders start empty.
 */
using System;





[Serializable]
public class GenericHolder<T>
{
    public GenericHolder()
    {
        Empty();
    }

    #region Public Fields
    public T Value;
    public bool IsEmpty;
    #endregion //Public Fields

    #region Public Functions

    public void SetValue(T value)
    {
        Value = value;
        IsEmpty = false;
    }

    public void Empty()
    {
        IsEmpty = true;
        Value = default(T);
    }
    #endregion //Public Functions
}
