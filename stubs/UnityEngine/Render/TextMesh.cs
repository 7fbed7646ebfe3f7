// Stand-in for the Unity engine: TextMesh (colour holder).
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public Color color = Color.white;
    }
}
