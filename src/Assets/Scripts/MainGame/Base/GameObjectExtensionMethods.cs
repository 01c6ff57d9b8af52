using UnityEngine;

public static class GameObjectExtensionMethods
{
    // GetComponent that gives null when absent (or without a GameObject), and says so if asked
    public static T SafeGetComponent<T>(this GameObject gameObject, bool errorIfNotFound = true)
    {
        if (gameObject == null)
        {
            if (errorIfNotFound)
            {
                DebugHelper.LogError("SafeGetComponent<" + typeof(T).Name + ">: no GameObject");
            }
            return default(T);
        }

        T component = gameObject.GetComponent<T>();
        // Casting to UnityEngine.Object uses Unity's null check, so a missing or destroyed
        // component counts as null and gives default(T).
        if (component as Object == null)
        {
            if (errorIfNotFound)
            {
                DebugHelper.LogError("No " + typeof(T).Name + " on " + gameObject.name, gameObject);
            }
            return default(T);
        }

        return component;
    }

    public static bool HasComponent<T>(this GameObject gameObject)
    {
        // Passes false, so a missing component is only a false result and is not logged.
        return gameObject.SafeGetComponent<T>(false) != null;
    }

    // Children leave the parent at once (callers count and fill it again in the same frame) and are destroyed at the end of the frame
    public static void DestroyChildren(this GameObject gameObject)
    {
        Transform parent = gameObject.transform;
        // Runs backwards because each SetParent removes the child from the list, which shrinks
        // childCount and shifts later indices.
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Transform child = parent.GetChild(i);
            child.SetParent(null, false);
            Object.Destroy(child.gameObject);
        }
    }

    // Layer by name, on the object and all its children
    public static void SetLayer(this GameObject gameObject, string layerName)
    {
        gameObject.layer = LayerMask.NameToLayer(layerName);
        Transform parent = gameObject.transform;
        for (int i = 0; i < parent.childCount; i++)
        {
            parent.GetChild(i).gameObject.SetLayer(layerName);
        }
    }

    public static void SetGameObjectSortingLayerRecursively(this GameObject gameObject, string sortingLayerName)
    {
        // GetComponentsInChildren includes this object's own renderers but, by default, skips
        // inactive children.
        foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>())
        {
            renderer.sortingLayerName = sortingLayerName;
        }
    }
}
