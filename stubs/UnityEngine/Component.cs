// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: the lifecycle messages,
// coroutines and Invoke run by the frame loop in EngineLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner != null ? owner.name : base.name; }
            set
            {
                if (owner != null)
                {
                    owner.name = value;
                }
                base.name = value;
            }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            EngineLoop.Disable(this);
            destroyed = true;
            owner.components.Remove(this);
        }

        // Copies the serialized state of a prefab component: values, strings and engine objects, the
        // latter pointed at their copies when they lie in the copied hierarchy.
        internal virtual void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour))
                {
                    // The lifecycle state is the copy's own: it gets its Awake, OnEnable and Start.
                    continue;
                }
                // Unlike Unity's Instantiate, which copies only serialized fields (public or
                // marked SerializeField) but also copies serializable lists, arrays and classes,
                // this stub copies every instance field, private ones too, yet skips reference
                // values other than strings and engine objects, so those keep the copy's own
                // initial values.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(source);
                    if (value is Object o)
                    {
                        f.SetValue(this, o != null && map.TryGetValue(o, out Object mapped) ? mapped : o);
                    }
                    else if (value == null || f.FieldType.IsValueType || value is string)
                    {
                        f.SetValue(this, value);
                    }
                }
            }
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    EngineLoop.RefreshLifecycle(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && owner != null && owner.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool onEnableCalled;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            EngineLoop.StopCoroutines(this, routine);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            EngineLoop.CancelInvoke(this, null);
        }
    }
}
