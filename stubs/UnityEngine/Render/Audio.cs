// Stand-in for the Unity engine: AudioClip (name and length, no samples).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
    }
}
