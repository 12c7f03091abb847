// Stand-in for Unity's engine: Camera (orthographic, camera rotation ignored).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] internal float m_OrthographicSize = 5f;

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.all)
                {
                    if (!go.activeInHierarchy || go.tag != "MainCamera") continue;
                    foreach (Camera cam in go.GetComponents<Camera>())
                        if (cam.enabled) return cam;
                }
                return null;
            }
        }

        float HalfHeight { get { return m_OrthographicSize; } }
        /// <summary>
        /// Aspect comes from the whole screen; Unity's camera uses its own viewport rect, so a
        /// partial-screen camera maps differently there.
        /// </summary>
        float HalfWidth { get { return m_OrthographicSize * Screen.width / Screen.height; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) / (2f * HalfWidth) + 0.5f,
                               (position.y - c.y) / (2f * HalfHeight) + 0.5f,
                               position.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - 0.5f) * 2f * HalfWidth,
                               c.y + (position.y - 0.5f) * 2f * HalfHeight,
                               c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }
    }
}
