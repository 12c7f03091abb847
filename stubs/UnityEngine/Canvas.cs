// Stand-in for Unity's engine: Canvas, CanvasGroup and CanvasRenderer (values only, nothing drawn).
namespace UnityEngine
{
    /// <summary>
    /// Empty here; Unity's Canvas properties do not exist on this one.
    /// </summary>
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Component
    {
        [SerializeField] internal float m_Alpha = 1f;
        [SerializeField] internal bool m_Interactable = true;
        [SerializeField] internal bool m_BlocksRaycasts = true;

        public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
    }

    public sealed class CanvasRenderer : Component
    {
    }
}
