// Stand-in for the Unity engine: Shader, Material and MaterialPropertyBlock (values kept in dictionaries).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> _found = new Dictionary<string, Shader>();

        public static int PropertyToID(string name)
        {
            lock (_ids)
            {
                if (!_ids.TryGetValue(name, out int id)) { id = _ids.Count + 1; _ids[name] = id; }
                return id;
            }
        }

        /// <summary>
        /// Any name gives a shader here, created once and then cached; Unity's Shader.Find returns
        /// null for a shader it can't find.
        /// </summary>
        public static Shader Find(string name)
        {
            lock (_found)
            {
                if (!_found.TryGetValue(name, out Shader s)) { s = new Shader { name = name }; _found[name] = s; }
                return s;
            }
        }
    }

    // Property values keyed by Shader.PropertyToID; ints are kept as floats, as Unity does.
    [System.Serializable]
    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        readonly Dictionary<int, Color> _colors = new Dictionary<int, Color>();
        readonly Dictionary<int, Texture> _textures = new Dictionary<int, Texture>();

        public void Clear() { _floats.Clear(); _colors.Clear(); _textures.Clear(); }

        internal void CopyFrom(MaterialPropertyBlock o)
        {
            Clear();
            foreach (var kv in o._floats) _floats[kv.Key] = kv.Value;
            foreach (var kv in o._colors) _colors[kv.Key] = kv.Value;
            foreach (var kv in o._textures) _textures[kv.Key] = kv.Value;
        }

        public void SetFloat(string name, float v) => _floats[Shader.PropertyToID(name)] = v;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int id) => _floats.TryGetValue(id, out float v) ? v : 0f;
        public void SetInt(string name, int v) => SetFloat(name, v);
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetColor(string name, Color c) => _colors[Shader.PropertyToID(name)] = c;
        public void SetTexture(string name, Texture t) => _textures[Shader.PropertyToID(name)] = t;
    }

    public class Material : Object
    {
        readonly MaterialPropertyBlock _p = new MaterialPropertyBlock();
        public Shader shader;

        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; _p.CopyFrom(source._p); }

        public void SetFloat(string name, float v) => _p.SetFloat(name, v);
        public float GetFloat(string name) => _p.GetFloat(name);
        public void SetInt(string name, int v) => _p.SetInt(name, v);
        public int GetInt(string name) => _p.GetInt(name);
        public void SetColor(string name, Color c) => _p.SetColor(name, c);
    }
}
