/*
 * Converts a Vector2 to a Vector3 with z set to 0.
 */
using UnityEngine;

public static class Vector2ExtensionMethods
{
    public static Vector3 ToVector3(this Vector2 v)
    {
        return new Vector3(v.x, v.y, 0);
    }
}
