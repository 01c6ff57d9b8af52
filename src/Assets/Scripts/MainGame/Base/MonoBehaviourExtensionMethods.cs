using System.Collections;
using UnityEngine;

public static class MonoBehaviourExtensionMethods
{
    // Starts a routine whose yielded T ends up in Value (see Coroutine<T>)
    public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour obj, IEnumerator coroutine)
    {
        Coroutine<T> coroutineObject = new Coroutine<T>();
        coroutineObject.coroutine = obj.StartCoroutine(coroutineObject.InternalRoutine(coroutine));
        return coroutineObject;
    }
}
