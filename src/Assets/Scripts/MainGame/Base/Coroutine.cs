using System.Collections;

// A coroutine that gives back a value: the last T its routine yielded
public class Coroutine<T>
{
    #region Public members

    // What the caller yields on to wait for the routine's end
    public UnityEngine.Coroutine coroutine;

    public T Value { get; private set; }

    #endregion



    #region Public methods

    // Yielded T values are kept and not passed on; anything else is waited on by the engine as usual
    public IEnumerator InternalRoutine(IEnumerator routine)
    {
        while (routine.MoveNext())
        {
            object yielded = routine.Current;
            if (yielded is T)
            {
                Value = (T)yielded;
            }
            else
            {
                yield return yielded;
            }
        }
    }

    #endregion
}
