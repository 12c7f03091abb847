// Stand-in for Unity's UI: Button (with its click event), SpriteState and Slider.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
    }

    /// <summary>
    /// Nothing here raises onClick; in Unity, clicking an interactable button invokes it.
    /// </summary>
    public class Button : MonoBehaviour
    {
        readonly UnityEvent m_OnClick = new UnityEvent();
        [SerializeField] internal Image m_Image;
        [SerializeField] internal SpriteState m_SpriteState;
        [SerializeField] internal bool m_Interactable = true;

        public UnityEvent onClick { get { return m_OnClick; } }

        public Image image
        {
            get
            {
                if (m_Image == null) m_Image = GetComponent<Image>();
                return m_Image;
            }
            set { m_Image = value; }
        }

        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public class Slider : MonoBehaviour
    {
        [SerializeField] internal float m_Value;

        public float value { get { return m_Value; } set { m_Value = value; } }
    }
}
