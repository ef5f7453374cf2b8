// Stand-in for the Unity engine's Input: keys, axes and touches are fed by the stand-in console and
// by tests. A key press is seen as down in the next frame and as released in the frame after.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public enum TouchPhase
    {
        Moved
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touches = new Touch[0];
        static int pressFrame = -1;

        public static void PressKey(KeyCode key)
        {
            queued.Add(key);
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static void SetTouches(params Touch[] current)
        {
            touches = current;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            BeginFrame();
            return up.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float v) ? v : 0f;
        }

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        // Key states change once per frame, at the first read of the frame.
        static void BeginFrame()
        {
            if (pressFrame == Time.frameCount)
            {
                return;
            }
            pressFrame = Time.frameCount;
            foreach (KeyCode k in held)
            {
                if (!queued.Contains(k))
                {
                    up.Add(k);
                }
            }
            held.ExceptWith(up);
            foreach (KeyCode k in queued)
            {
                held.Add(k);
            }
            queued.Clear();
        }

        internal static void EndFrame()
        {
            BeginFrame();
            up.Clear();
        }

        internal static void Clear()
        {
            queued.Clear();
            held.Clear();
            up.Clear();
            axes.Clear();
            touches = new Touch[0];
        }
    }
}
