// Stand-in for the Unity engine: TextMesh (text and colour holder).
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}
