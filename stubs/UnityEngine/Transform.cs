// Stand-in for the Unity engine's Transform and RectTransform: the hierarchy (Find/FindChild by path,
// parent, children, sibling order) and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return parentT == null ? this : parentT.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            Detach();
            parentT = p;
            if (p != null)
            {
                p.children.Add(this);
                SetAsset(gameObject, p.gameObject.isAsset);
            }
            else if (!gameObject.isAsset)
            {
                GameObject.roots.Add(gameObject);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                EngineLoop.RefreshLifecycle(gameObject);
            }
        }

        static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        static void SetAsset(GameObject go, bool asset)
        {
            foreach (GameObject g in GameObject.Walk(go))
            {
                g.isAsset = asset;
            }
        }

        internal void Detach()
        {
            if (parentT != null)
            {
                parentT.children.Remove(this);
                parentT = null;
            }
            else
            {
                GameObject.roots.Remove(gameObject);
            }
        }

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place in this stub, whereas Unity also reorders root objects
            // within the scene.
            if (parentT != null)
            {
                parentT.children.Remove(this);
                parentT.children.Insert(System.Math.Min(index, parentT.children.Count), this);
            }
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        // Finds a child by name or path. Under a placeholder, missing children along the path are
        // made blank, so pages built on placeholder prefabs find what they look up.
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    if (!current.gameObject.isPlaceholder)
                    {
                        return null;
                    }
                    next = new GameObject(part, current.gameObject.isAsset, true).transform;
                    next.gameObject.layer = current.gameObject.layer;
                    next.SetParent(current, false);
                }
                current = next;
            }
            return current;
        }

        public Transform FindChild(string path)
        {
            return Find(path);
        }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
        }

        /// <summary>
        /// Read-only in this stub, while Unity's eulerAngles and forward also have setters.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        public Vector3 TransformDirection(Vector3 d)
        {
            return rotation * d;
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        }

        public void Rotate(float x, float y, float z)
        {
            localRotation = localRotation * Quaternion.Euler(x, y, z);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(dir);
            }
        }

        internal override void DestroyNow()
        {
            // A Transform goes only with its GameObject.
            gameObject.DestroyNow();
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Unity's Edge also has Bottom, which this stub lacks.
        /// </summary>
        public enum Edge
        {
            Left,
            Right,
            Top
        }

        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        // Anchors the rectangle to one edge of its parent, inset from it, with the given size along
        // that axis.
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool end = edge == Edge.Right || edge == Edge.Top;
            float anchor = end ? 1f : 0f;
            if (edge == Edge.Left || edge == Edge.Right)
            {
                anchorMin = new Vector2(anchor, anchorMin.y);
                anchorMax = new Vector2(anchor, anchorMax.y);
                sizeDelta = new Vector2(size, sizeDelta.y);
                anchoredPosition = new Vector2(end ? -inset - size * (1f - pivot.x) : inset + size * pivot.x, anchoredPosition.y);
            }
            else
            {
                anchorMin = new Vector2(anchorMin.x, anchor);
                anchorMax = new Vector2(anchorMax.x, anchor);
                sizeDelta = new Vector2(sizeDelta.x, size);
                anchoredPosition = new Vector2(anchoredPosition.x, end ? -inset - size * (1f - pivot.y) : inset + size * pivot.y);
            }
        }

        // Swaps a GameObject's plain Transform for a RectTransform in place, as the engine does when
        // a RectTransform is added.
        internal static RectTransform Ensure(GameObject go)
        {
            if (go.components[0] is RectTransform rt)
            {
                return rt;
            }
            Transform old = go.transform;
            rt = new RectTransform();
            rt.owner = go;
            rt.parentT = old.parentT;
            rt.children = old.children;
            rt.localPosition = old.localPosition;
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            if (old.parentT != null)
            {
                List<Transform> siblings = old.parentT.children;
                siblings[siblings.IndexOf(old)] = rt;
            }
            foreach (Transform child in rt.children)
            {
                child.parentT = rt;
            }
            go.components[0] = rt;
            return rt;
        }
    }
}
