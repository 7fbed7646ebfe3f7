/*
 * Small Vector3 helpers for dropping z, testing per-axis proximity and clamping each axis
 * separately.
 */
using UnityEngine;

public static class Vector3ExtensionMethods
{
    public static Vector2 ToVector2(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }

    /// <summary>
    /// Tests each axis separately, a box rather than a sphere, with strict less-than, so a
    /// threshold of 0 never matches.
    /// </summary>
    public static bool IsNearby(this Vector3 v1, Vector3 v2, float threshold)
    {
        return Mathf.Abs(v2.x - v1.x) < threshold &&
               Mathf.Abs(v2.y - v1.y) < threshold &&
               Mathf.Abs(v2.z - v1.z) < threshold;
    }

    /// <summary>
    /// Each bounds vector holds the minimum in x and the maximum in y, and a null bound leaves that
    /// axis unchanged; boundsX of (0, 10) turns x of 12 into 10.
    /// </summary>
    public static Vector3 Clamp(this Vector3 v, Vector2? boundsX, Vector2? boundsY = null, Vector2? boundsZ = null)
    {
        var vector3 = new Vector3(v.x, v.y, v.z);

        if (boundsX != null)
        {
            vector3.x = Mathf.Clamp(vector3.x, boundsX.Value.x, boundsX.Value.y);
        }

        if (boundsY != null)
        {
            vector3.y = Mathf.Clamp(vector3.y, boundsY.Value.x, boundsY.Value.y);
        }

        if (boundsZ != null)
        {
            vector3.z = Mathf.Clamp(vector3.z, boundsZ.Value.x, boundsZ.Value.y);
        }

        return vector3;
    }
}
