// Stand-in for the Unity engine: Renderer, MeshRenderer and SpriteRenderer (hold values, draw nothing).
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material _shared;
        bool _instanced;
        MaterialPropertyBlock _block = new MaterialPropertyBlock();

        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public bool receiveShadows = true;
        public LightProbeUsage lightProbeUsage = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbeUsage = ReflectionProbeUsage.BlendProbes;

        // Like Unity: the first read copies the shared material for this renderer only.
        public Material material
        {
            get
            {
                if (!_instanced && _shared != null) { var m = new Material(_shared); m.name = _shared.name + " (Instance)"; _shared = m; }
                _instanced = true;
                return _shared;
            }
            set { _shared = value; _instanced = true; }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) { _block = new MaterialPropertyBlock(); _block.CopyFrom(properties); }
        public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.CopyFrom(_block);
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }
}
