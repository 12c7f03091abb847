// Stand-in for Unity's UI: Graphic, Text and Image (values only, nothing drawn).
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] internal Color m_Color = Color.white;

        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] internal string m_Text = "";
        [SerializeField] internal Font m_Font;
        [SerializeField] internal FontStyle m_FontStyle;

        /// <summary>
        /// Null is stored as null here; Unity's Text stores an empty string instead.
        /// </summary>
        public string text { get { return m_Text; } set { m_Text = value; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }

        protected virtual void OnEnable() { }
    }

    public class Image : Graphic
    {
        [SerializeField] internal Sprite m_Sprite;
        [SerializeField] internal float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }
}
