// Stand-in for the Unity engine: Screen (a fixed portrait phone screen the host may change).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 440f;
        public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }
    }
}
