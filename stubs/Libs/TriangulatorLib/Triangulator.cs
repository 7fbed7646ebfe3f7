// Stand-in for TriangulatorLib: triangulates a simple polygon via Poly2Tri, triangles in clockwise (Unity front-facing) order.
using System.Collections.Generic;
using System.Linq;
using Poly2Tri;
using UnityEngine;

namespace TriangulatorLib
{
    public class Triangulator
    {
        Vector2[] points;

        public Triangulator(Vector2[] points) { this.points = points; }

        public int[] Triangulate()
        {
            List<int> indices = new List<int>();
            if (points.Length < 3) return indices.ToArray();
            Polygon polygon = new Polygon(points.Select((p, i) => new PolygonPoint(p.x, p.y, i)).ToList());
            P2T.Triangulate(polygon);
            foreach (DelaunayTriangle t in polygon.Triangles)
            {
                TriangulationPoint a = t.Points[0], b = t.Points[1], c = t.Points[2];
                bool ccw = (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X) > 0;
                indices.Add(a.Index);
                indices.Add(ccw ? c.Index : b.Index);
                indices.Add(ccw ? b.Index : c.Index);
            }
            return indices.ToArray();
        }
    }
}
