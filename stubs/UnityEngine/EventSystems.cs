// Stand-in for Unity's UnityEngine.EventSystems: the event system, event data and EventTrigger with
// its entries; the stand-in console plays the pointer's part.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter,
        PointerExit,
        PointerDown,
        PointerUp,
        PointerClick,
        BeginDrag,
        EndDrag
    }

    public class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

        public static EventSystem current
        {
            get { return enabledSystems.Count > 0 ? enabledSystems[0] : null; }
        }

        void OnEnable()
        {
            enabledSystems.Add(this);
        }

        void OnDisable()
        {
            enabledSystems.Remove(this);
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
            // Calls a prefab file gives, resolved on the trigger's own object when they run.
            internal readonly List<PrefabCall> calls = new List<PrefabCall>();
        }

        List<Entry> entries = new List<Entry>();

        public List<Entry> triggers
        {
            get { return entries; }
            set { entries = value; }
        }

        // Runs the entries for one event, as the event system does on a pointer event.
        internal void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in entries.ToArray())
            {
                if (entry.eventID != id)
                {
                    continue;
                }
                foreach (PrefabCall call in entry.calls)
                {
                    call.Run(gameObject);
                }
                entry.callback.Invoke(eventData);
            }
        }

        internal bool Handles(EventTriggerType id)
        {
            return entries.Exists(e => e.eventID == id);
        }

        // Prefab file entries live on in each copy; listeners added by code do not, as in the engine.
        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            base.CopyFrom(source, map);
            foreach (Entry e in ((EventTrigger)source).entries)
            {
                if (e.calls.Count > 0)
                {
                    Entry copy = new Entry();
                    copy.eventID = e.eventID;
                    copy.calls.AddRange(e.calls);
                    entries.Add(copy);
                }
            }
        }
    }

    // A call from a prefab file, `Child/Path.Method(argument)`: the method is looked up on the object
    // the path reaches from the trigger's object, then on that object's components.
    internal sealed class PrefabCall
    {
        readonly string path;
        readonly string method;
        readonly string argument;

        internal PrefabCall(string path, string method, string argument)
        {
            this.path = path;
            this.method = method;
            this.argument = argument;
        }

        internal void Run(GameObject self)
        {
            Transform t = string.IsNullOrEmpty(path) ? self.transform : self.transform.Find(path);
            if (t == null)
            {
                Debug.LogError("EventTrigger call: no " + path + " under " + self.name);
                return;
            }
            List<object> targets = new List<object> { t.gameObject };
            targets.AddRange(t.gameObject.components);
            foreach (object target in targets)
            {
                foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name != method || ps.Length != (argument == null ? 0 : 1))
                    {
                        continue;
                    }
                    object[] args = argument == null ? null : new[] { Prefab.ParseValue(argument, ps[0].ParameterType) };
                    m.Invoke(target, args);
                    return;
                }
            }
            Debug.LogError("EventTrigger call: no method " + method + " on " + t.name);
        }
    }
}
