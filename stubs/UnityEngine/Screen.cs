// Stand-in for Unity's engine: the screen's size, set by the host.
namespace UnityEngine
{
    public sealed class Screen
    {
        static int s_Width = 1280, s_Height = 720;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
        }

        internal static void ResetState()
        {
            s_Width = 1280;
            s_Height = 720;
        }
    }
}
