// Stand-in for the Unity engine: Mesh and MeshFilter (plain data holders, no drawing).

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        int[] _triangles = new int[0];
        /// <summary>
        /// uv, colors and normals are plain fields, so callers share these arrays; Unity's getters
        /// hand back copies.
        /// </summary>
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public Vector3[] normals = new Vector3[0];
        public Bounds bounds;

        public Mesh() { }

        public Vector3[] vertices
        {
            get => (Vector3[])_vertices.Clone();
            set { _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); }
        }
        public int[] triangles
        {
            get => (int[])_triangles.Clone();
            // Indices aren't checked against the vertex count here; Unity rejects a triangle array
            // that points past the last vertex and logs an error.
            set { _triangles = value == null ? new int[0] : (int[])value.Clone(); RecalculateBounds(); }
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = default; return; }
            Vector3 min = _vertices[0], max = _vertices[0];
            foreach (Vector3 v in _vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bounds = new Bounds(); bounds.SetMinMax(min, max);
        }

        // Shared arrays for the collider (no copies).
        internal Vector3[] VertexData => _vertices;
        internal int[] TriangleData => _triangles;

        internal Mesh Copy()
        {
            var m = new Mesh { _vertices = (Vector3[])_vertices.Clone(), _triangles = (int[])_triangles.Clone(), bounds = bounds };
            m.uv = (Vector2[])uv.Clone(); m.colors = (Color[])colors.Clone(); m.normals = (Vector3[])normals.Clone();
            m.name = name;
            return m;
        }
    }

    public class MeshFilter : Component
    {
        Mesh _shared;
        bool _instanced;

        public Mesh sharedMesh { get => _shared; set { _shared = value; _instanced = false; } }

        // Like Unity: the first read makes a per-filter copy (or a new empty mesh when none is set).
        public Mesh mesh
        {
            get
            {
                if (!_instanced)
                {
                    _shared = _shared == null ? new Mesh() : _shared.Copy();
                    if (_shared.name != null && !_shared.name.EndsWith(" Instance")) _shared.name += " Instance";
                    _instanced = true;
                }
                return _shared;
            }
            set { _shared = value; _instanced = true; }
        }
    }
}
