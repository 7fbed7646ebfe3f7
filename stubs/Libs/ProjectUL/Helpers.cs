// Stand-in for ProjectUL: the list, mesh, vector and delayed-call helpers that the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class MathHelper
{
    public static T RandomElementFromList<T>(List<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static void ShuffleList<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            (list[i], list[j]) = (list[j], list[i]);
        }
    }

    public static float TruncatedPart(float value)
    {
        return value - (float)Math.Truncate(value);
    }
}

public static class MeshHelper
{
    /// <summary>UVs spanning 0..1 over the vertices' bounding box in x and y.</summary>
    public static Vector2[] CreateFlatGeometryUVs(Vector3[] vertices)
    {
        float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
        foreach (Vector3 v in vertices)
        {
            minX = Math.Min(minX, v.x); maxX = Math.Max(maxX, v.x);
            minY = Math.Min(minY, v.y); maxY = Math.Max(maxY, v.y);
        }
        var uvs = new Vector2[vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            uvs[i] = new Vector2(maxX > minX ? (vertices[i].x - minX) / (maxX - minX) : 0f, maxY > minY ? (vertices[i].y - minY) / (maxY - minY) : 0f);
        }
        return uvs;
    }
}

public static class MonoBehaviourHelper
{
    public static void Invoke(MonoBehaviour owner, Action action, float delay)
    {
        owner.StartCoroutine(DoInvoke(action, delay));
    }

    private static IEnumerator DoInvoke(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
}

public static class VectorHelperExtensions
{
    public static Vector3[] ConvertToVector3Array(this Vector2[] points, float z)
    {
        return Array.ConvertAll(points, p => new Vector3(p.x, p.y, z));
    }

    public static void Deconstruct(this Vector3 v, out float x, out float y, out float z)
    {
        x = v.x; y = v.y; z = v.z;
    }
}
