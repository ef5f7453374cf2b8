// Stand-in for the Unity engine's rendering, audio and physics objects. Nothing is drawn or played:
// materials hold their properties, meshes hold their arrays and compute bounds, cameras and
// renderers hold their fields, and Physics.Raycast hits only what the console's gaze command names.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }

    public enum ReflectionProbeUsage
    {
        Off,
        BlendProbes
    }
}

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        internal Texture2D() : this(2, 2)
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
        Dictionary<string, object> properties = new Dictionary<string, object>();

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { properties["_MainTex"] = value; }
        }

        public Texture GetTexture(string name)
        {
            return properties.TryGetValue(name, out object v) ? v as Texture : null;
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            properties[name + "_ST.scale"] = value;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            properties[name + "_ST.offset"] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            properties[name] = value;
        }

        // A copy holds its own properties.
        internal override Object CloneAsset()
        {
            Material copy = (Material)base.CloneAsset();
            copy.properties = new Dictionary<string, object>(properties);
            return copy;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];

        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0)
                {
                    return new Bounds(Vector3.zero, Vector3.zero);
                }
                Bounds b = new Bounds(vertices[0], Vector3.zero);
                foreach (Vector3 v in vertices)
                {
                    b.Encapsulate(v);
                }
                return b;
            }
        }
    }

    public class Renderer : Component
    {
        Material mat;
        bool ownMaterial;

        public bool enabled = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public bool receiveShadows = true;
        public bool useLightProbes = true;
        public Rendering.ReflectionProbeUsage reflectionProbeUsage = Rendering.ReflectionProbeUsage.BlendProbes;

        // As in the engine, the renderer's material is its own: a material assigned to it (a shared
        // asset) is copied on first use, and a renderer without one is given a default one.
        public Material material
        {
            get
            {
                if (mat == null)
                {
                    mat = new Material { name = "Default-Material" };
                }
                else if (!ownMaterial)
                {
                    string name = mat.name + " (Instance)";
                    mat = (Material)mat.CloneAsset();
                    mat.name = name;
                }
                ownMaterial = true;
                return mat;
            }
            set
            {
                mat = value;
                ownMaterial = false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        Mesh m;

        public Mesh mesh
        {
            get
            {
                if (m == null)
                {
                    m = new Mesh();
                }
                return m;
            }
            set { m = value; }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public static class Physics
    {
        // Colliders have no shapes here: what the viewer's gaze meets is set by the console's gaze
        // command, an object and a point in its own local space. Every ray hits that while the
        // object is active, and nothing otherwise.
        internal static Transform gazeTarget;
        internal static Vector3 gazePoint;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            if (gazeTarget == null || !gazeTarget.gameObject.activeInHierarchy)
            {
                return false;
            }
            hitInfo.transform = gazeTarget;
            hitInfo.point = gazeTarget.TransformPoint(gazePoint);
            return true;
        }
    }
}
