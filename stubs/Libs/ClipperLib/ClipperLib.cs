// Stand-in for ClipperLib (Clipper 6): the calls the game makes, handed on to Clipper2.
using System.Collections.Generic;
using System.Linq;
using C2 = Clipper2Lib;

namespace ClipperLib
{
    public struct IntPoint
    {
        public long X;
        public long Y;

        public IntPoint(long x, long y) { X = x; Y = y; }
    }

    public enum PolyType { ptSubject, ptClip }
    public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor }
    public enum JoinType { jtSquare, jtRound, jtMiter }
    public enum EndType { etClosedPolygon, etClosedLine, etOpenButt, etOpenSquare, etOpenRound }

    internal static class Convert
    {
        public static C2.Path64 ToPath(List<IntPoint> p) { return new C2.Path64(p.Select(q => new C2.Point64(q.X, q.Y))); }

        public static C2.Paths64 ToPaths(List<List<IntPoint>> ps) { return new C2.Paths64(ps.Select(ToPath)); }

        public static void Fill(C2.Paths64 from, List<List<IntPoint>> to)
        {
            to.Clear();
            foreach (C2.Path64 p in from) to.Add(p.Select(q => new IntPoint(q.X, q.Y)).ToList());
        }
    }

    public class Clipper
    {
        C2.Paths64 subject = new C2.Paths64();
        C2.Paths64 clip = new C2.Paths64();

        /// <summary>
        /// The closed flag is ignored, so every path is added as closed, and the call always
        /// returns true. Clipper 6 keeps open subject paths open and returns false when no path
        /// could be added.
        /// </summary>
        public bool AddPaths(List<List<IntPoint>> paths, PolyType polyType, bool closed)
        {
            (polyType == PolyType.ptSubject ? subject : clip).AddRange(Convert.ToPaths(paths));
            return true;
        }

        public bool Execute(ClipType clipType, List<List<IntPoint>> solution)
        {
            C2.Clipper64 c = new C2.Clipper64();
            c.AddSubject(subject);
            c.AddClip(clip);
            C2.Paths64 result = new C2.Paths64();
            bool ok = c.Execute((C2.ClipType)((int)clipType + 1), C2.FillRule.EvenOdd, result);
            Convert.Fill(result, solution);
            return ok;
        }

        public static bool Orientation(List<IntPoint> poly) { return C2.Clipper.IsPositive(Convert.ToPath(poly)); }
    }

    public class ClipperOffset
    {
        C2.ClipperOffset offset;

        public ClipperOffset(double miterLimit = 2.0, double arcTolerance = 0.25) { offset = new C2.ClipperOffset(miterLimit, arcTolerance); }

        public void AddPaths(List<List<IntPoint>> paths, JoinType joinType, EndType endType)
        {
            C2.JoinType j = joinType == JoinType.jtMiter ? C2.JoinType.Miter : joinType == JoinType.jtRound ? C2.JoinType.Round : C2.JoinType.Square;
            C2.EndType e = endType == EndType.etClosedPolygon ? C2.EndType.Polygon : endType == EndType.etClosedLine ? C2.EndType.Joined
                : endType == EndType.etOpenButt ? C2.EndType.Butt : endType == EndType.etOpenSquare ? C2.EndType.Square : C2.EndType.Round;
            offset.AddPaths(Convert.ToPaths(paths), j, e);
        }

        public void Execute(ref List<List<IntPoint>> solution, double delta)
        {
            C2.Paths64 result = new C2.Paths64();
            offset.Execute(delta, result);
            Convert.Fill(result, solution);
        }
    }
}
