// Stand-in for the engine: Matrix4x4, only the scale entry that the game reads.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00;
    }
}
