// Stand-in for TriangulatorLib: triangulates a simple polygon by ear clipping (collinear points allowed), triangles in clockwise (Unity front-facing) order.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TriangulatorLib
{
    public class Triangulator
    {
        Vector2[] points;

        public Triangulator(Vector2[] points) { this.points = points; }

        float Cross(int a, int b, int c)
        {
            return (points[b].x - points[a].x) * (points[c].y - points[a].y) - (points[b].y - points[a].y) * (points[c].x - points[a].x);
        }

        bool Inside(int p, int a, int b, int c)
        {
            return Cross(a, b, p) >= 0f && Cross(b, c, p) >= 0f && Cross(c, a, p) >= 0f;
        }

        public int[] Triangulate()
        {
            var indices = new List<int>();
            List<int> left = Enumerable.Range(0, points.Length).ToList();
            float area = 0f;
            for (int i = 0; i < points.Length; i++) area += Cross(0, i, (i + 1) % points.Length);
            if (area < 0f) left.Reverse(); // counter-clockwise from here on
            while (left.Count > 2)
            {
                int ear = -1, flat = -1;
                for (int i = 0; i < left.Count && ear < 0; i++)
                {
                    int a = left[(i + left.Count - 1) % left.Count], b = left[i], c = left[(i + 1) % left.Count];
                    float turn = Cross(a, b, c);
                    if (Mathf.Abs(turn) <= 1e-7f) { flat = i; continue; }
                    if (turn > 0f && !left.Any(p => p != a && p != b && p != c && points[p] != points[a] && points[p] != points[b] && points[p] != points[c] && Inside(p, a, b, c)))
                    {
                        ear = i;
                        indices.AddRange(new[] { a, c, b });
                    }
                }
                if (ear < 0 && flat < 0) break;
                left.RemoveAt(ear >= 0 ? ear : flat);
            }
            return indices.ToArray();
        }
    }
}
