/*
 * Drops the z of a Vector3, keeping x and y.
 */
using UnityEngine;

public static class VectorExtensionMethods
{
    public static Vector2 ToVector2(this Vector3 vector)
    {
        return new Vector2(vector.x, vector.y);
    }
}
