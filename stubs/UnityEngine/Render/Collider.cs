// Stand-in for the Unity engine: Collider and MeshCollider (ray tests against the mesh triangles).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        internal virtual bool Intersect(Ray ray, out float distance) { distance = 0; return false; }
    }

    public class MeshCollider : Collider
    {
        Mesh _mesh;
        bool _set;

        // Unity fills it from the MeshFilter when the collider is added; here it is taken on first use.
        public Mesh sharedMesh
        {
            get
            {
                if (!_set) { var mf = GetComponent<MeshFilter>(); if (mf != null) { _mesh = mf.sharedMesh; _set = true; } }
                return _mesh;
            }
            set { _mesh = value; _set = true; }
        }

        internal override bool Intersect(Ray ray, out float distance)
        {
            distance = float.PositiveInfinity;
            Mesh m = sharedMesh;
            if (m == null) return false;
            Vector3[] v = m.VertexData;
            int[] t = m.TriangleData;
            var w = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) w[i] = transform.TransformPoint(v[i]);
            bool any = false;
            for (int i = 0; i + 2 < t.Length; i += 3)
                if (Physics.RayTriangle(ray, w[t[i]], w[t[i + 1]], w[t[i + 2]], out float d) && d < distance) { distance = d; any = true; }
            return any;
        }
    }
}
