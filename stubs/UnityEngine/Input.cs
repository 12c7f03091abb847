// Stand-in for Unity's engine: touch input set by the host; the mouse follows the first touch.
using System;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        int m_FingerId;
        Vector2 m_Position;
        TouchPhase m_Phase;

        public Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            m_FingerId = fingerId;
            m_Position = position;
            m_Phase = phase;
        }

        public int fingerId { get { return m_FingerId; } }
        public Vector2 position { get { return m_Position; } }
        public TouchPhase phase { get { return m_Phase; } }
    }

    public class Input
    {
        static Touch[] s_Touches = new Touch[0];
        static Vector3 s_MousePosition;

        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
            if (s_Touches.Length > 0) s_MousePosition = s_Touches[0].position;
        }

        public static int touchCount { get { return s_Touches.Length; } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Length) throw new ArgumentException("Index out of bounds.");
            return s_Touches[index];
        }

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        static bool FirstTouchIs(int button, params TouchPhase[] phases)
        {
            return button == 0 && s_Touches.Length > 0 && Array.IndexOf(phases, s_Touches[0].phase) >= 0;
        }

        public static bool GetMouseButton(int button)
        {
            return FirstTouchIs(button, TouchPhase.Began, TouchPhase.Moved, TouchPhase.Stationary);
        }

        public static bool GetMouseButtonDown(int button) { return FirstTouchIs(button, TouchPhase.Began); }

        public static bool GetMouseButtonUp(int button) { return FirstTouchIs(button, TouchPhase.Ended, TouchPhase.Canceled); }

        internal static void ResetState()
        {
            s_Touches = new Touch[0];
            s_MousePosition = Vector3.zero;
        }
    }
}
