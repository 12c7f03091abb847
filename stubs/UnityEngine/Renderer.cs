// Stand-in for Unity's engine: Renderer and SpriteRenderer (values only; bounds from the sprite).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        [SerializeField] internal int m_SortingLayerID;
        [SerializeField] internal int m_SortingOrder;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] internal Sprite m_Sprite;
        [SerializeField] internal Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }

        public override Bounds bounds
        {
            get
            {
                if (m_Sprite == null) return new Bounds(transform.position, Vector3.zero);
                // Bounds are centred on the transform position and ignore its rotation and the
                // sprite's pivot, both of which Unity's sprite bounds reflect.
                Vector3 size = Vector3.Scale(new Vector3(m_Sprite.rect.width, m_Sprite.rect.height, 0f) / m_Sprite.pixelsPerUnit, transform.lossyScale);
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x), Math.Abs(size.y), 0f));
            }
        }
    }
}
