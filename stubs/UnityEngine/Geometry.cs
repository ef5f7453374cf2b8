// Stand-in for the Unity engine's geometry value types: real maths, only the members the project calls.
using System;

namespace UnityEngine
{
    // A half-line; only its origin is read here.
    public struct Ray
    {
        private Vector3 m_Origin;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
        }

        public Vector3 origin { get { return m_Origin; } }
    }

    // What a raycast hit: the console's gaze target and the world point on it.
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Transform transform { get; set; }
    }

    // An axis-aligned box, kept as centre and half-size.
    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 size { get { return m_Extents * 2f; } }
        public Vector3 min { get { return m_Center - m_Extents; } }
        public Vector3 max { get { return m_Center + m_Extents; } }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            m_Extents = (max - min) * 0.5f;
            m_Center = min + m_Extents;
        }

        // Grows the box to take in the point.
        public void Encapsulate(Vector3 point)
        {
            SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
        }
    }

    // Names the project's layers.
    public struct LayerMask
    {
        // The engine's built-in layers, then the project's own.
        private static readonly string[] LayerNames = CreateLayerNames();

        private static string[] CreateLayerNames()
        {
            string[] names = new string[32];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = "";
            }
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "LeftEye";
            names[9] = "RightEye";
            return names;
        }

        // The layer's number, or -1 for a name no layer has.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            return Array.IndexOf(LayerNames, layerName);
        }
    }
}
