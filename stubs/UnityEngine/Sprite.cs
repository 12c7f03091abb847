// Stand-in for Unity's engine: Sprite and Texture2D, blank placeholders with sizes only.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }

        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>
        /// The texture and pivot are ignored, while Unity's Sprite keeps both.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit };
        }
    }
}
