// Stand-in for Unity's engine: Font (a name only) and FontStyle.
namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }
}
