// Stand-in for the Unity engine's GameObject: active state, layer, tag, components, Find, SendMessage,
// and the placeholder rules that answer for missing scene art and prefabs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Roots of the running scene, in creation order.
        internal static readonly List<GameObject> roots = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool isPlaceholder;
        internal bool keepOnLoad;
        bool active = true;

        /// <summary>
        /// Any string is kept here, while Unity throws when a tag that is not defined in the
        /// project is assigned.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer;

        public GameObject(string name) : this(name, false, false)
        {
        }

        internal GameObject(string name, bool asset, bool placeholder)
        {
            this.name = name;
            isAsset = asset;
            isPlaceholder = placeholder;
            Transform t = placeholder ? new RectTransform() : new Transform();
            t.owner = this;
            components.Add(t);
            if (!asset)
            {
                roots.Add(this);
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.active)
                    {
                        return false;
                    }
                }
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            EngineLoop.RefreshLifecycle(this);
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        // On a placeholder a missing component is added blank, so pages built on placeholder prefabs
        // find every component they look up.
        public Component GetComponent(Type type)
        {
            // Unity's GetComponent returns null for a missing component and never adds one. Here
            // only a placeholder object that is not destroyed adds a missing non-abstract
            // Component type, and any other object gives null as Unity does.
            Component c = FindComponent(type);
            if (c == null && isPlaceholder && !destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                c = AddComponent(type);
            }
            return c;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Walk(this))
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    found.AddRange(go.components.OfType<T>());
                }
            }
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform))
            {
                return transform;
            }
            if (type == typeof(RectTransform))
            {
                return RectTransform.Ensure(this);
            }
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (FindComponent(req.type) == null)
                {
                    AddComponent(req.type);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            c.name = name;
            components.Add(c);
            if (!isAsset)
            {
                EngineLoop.RefreshLifecycle(c);
            }
            return c;
        }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo m = EngineLoop.FindMethod(mb.GetType(), methodName, 1);
                if (m != null)
                {
                    m.Invoke(mb, new[] { value });
                    received = true;
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Finds an active object by name or path. When no scene object carries the path's first name,
        // that piece of scene art is missing and a blank placeholder with the path is made.
        public static GameObject Find(string name)
        {
            // Unity's GameObject.Find returns null when nothing matches and never creates an
            // object. Here a first name that no scene object carries yields a new placeholder
            // root, while a name that exists but is inactive along the path still gives null.
            string[] parts = name.Trim('/').Split('/');
            List<GameObject> named = SceneObjects().Where(go => go.name == parts[0]).ToList();
            if (named.Count == 0)
            {
                GameObject art = new GameObject(parts[0], false, true);
                return parts.Length == 1 ? art : art.transform.Find(string.Join("/", parts.Skip(1))).gameObject;
            }
            foreach (GameObject go in named.Where(g => g.activeInHierarchy))
            {
                Transform t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
                t = FindActive(go.transform, parts, 1);
                if (t != null)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        // The path through active objects only, whichever of same-named siblings is active (two pages
        // built from one prefab share a name).
        static Transform FindActive(Transform t, string[] parts, int i)
        {
            if (i == parts.Length)
            {
                return t;
            }
            foreach (Transform child in t.children.Where(c => c.name == parts[i] && c.gameObject.activeInHierarchy).ToArray())
            {
                Transform found = FindActive(child, parts, i + 1);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject root in roots.ToArray())
            {
                foreach (GameObject go in Walk(root))
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<GameObject> Walk(GameObject go)
        {
            if (go.destroyed)
            {
                yield break;
            }
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                foreach (GameObject g in Walk(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            for (int i = components.Count - 1; i >= 1; i--)
            {
                components[i].DestroyNow();
            }
            destroyed = true;
            transform.destroyed = true;
            transform.Detach();
        }

        // Deep copy for Instantiate: object references inside the copied hierarchy are pointed at
        // their copies, as the engine does.
        internal GameObject CloneIntoScene()
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(this, map);
            copy.name = name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component src)
                {
                    ((Component)pair.Value).CopyFrom(src, map);
                }
            }
            // The copy starts as a root: the original's parent was copied with the transform's fields.
            copy.transform.parentT = null;
            EngineLoop.RefreshLifecycle(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(src.name, false, src.isPlaceholder);
            copy.active = src.active;
            copy.tag = src.tag;
            copy.layer = src.layer;
            map[src] = copy;
            if (src.transform is RectTransform)
            {
                RectTransform.Ensure(copy);
            }
            map[src.transform] = copy.transform;
            foreach (Component c in src.components.Skip(1))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.owner = copy;
                cc.name = c.name;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }
}
