// Stand-in for the Unity player loop: lifecycle messages, coroutines, Invoke, deferred Destroy and
// scene loads, one frame per Frame() call with a fixed time step, so runs are repeatable. The host
// and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
        }

        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly System.Collections.Concurrent.ConcurrentQueue<Action> posted = new System.Collections.Concurrent.ConcurrentQueue<Action>();

        // Seconds each frame advances the clock.
        public static float FixedStep = 0.02f;

        public static void Frame()
        {
            Time.frameCount++;
            // deltaTime is always FixedStep in this stub, while Unity measures it from the real
            // length of the previous frame.
            Time.deltaTime = FixedStep;
            Time.time += FixedStep;
            SceneManager.LoadPending();
            while (posted.TryDequeue(out Action action))
            {
                action();
            }
            List<MonoBehaviour> live = LiveBehaviours();
            foreach (MonoBehaviour mb in live)
            {
                if (!mb.started && IsLive(mb))
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame here, just before Update, whereas Unity runs
            // it zero or more times per frame on its own fixed timestep.
            foreach (string message in new[] { "FixedUpdate", "Update" })
            {
                foreach (MonoBehaviour mb in live)
                {
                    if (mb.started && IsLive(mb))
                    {
                        Call(mb, message);
                    }
                }
            }
            RunInvokes();
            ResumeCoroutines(false);
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.started && IsLive(mb))
                {
                    Call(mb, "LateUpdate");
                }
            }
            ResumeCoroutines(true);
            FlushDestroy();
            Input.EndFrame();
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FixedStep - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        // Runs work handed over from another thread (the phone app's messages) at the next frame.
        internal static void Post(Action action)
        {
            posted.Enqueue(action);
        }

        // Destroys every object and forgets all pending work: a fresh player, for tests.
        public static void Reset()
        {
            foreach (GameObject root in GameObject.roots.ToArray())
            {
                root.DestroyNow();
            }
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            while (posted.TryDequeue(out Action _))
            {
            }
            SceneManager.Reset();
            Time.time = 0f;
            Time.frameCount = 0;
            Input.Clear();
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.SceneObjects())
            {
                if (go.activeInHierarchy)
                {
                    live.AddRange(go.components.OfType<MonoBehaviour>());
                }
            }
            return live;
        }

        static bool IsLive(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.isActiveAndEnabled;
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (!methodCache.TryGetValue((type, name, args), out MethodInfo found))
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
                    if (found != null)
                    {
                        break;
                    }
                }
                methodCache[(type, name, args)] = found;
            }
            return found;
        }

        static void Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, 0);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                // The engine logs an exception thrown by a script and goes on with the frame.
                Debug.LogException(e.InnerException);
            }
        }

        // Brings the behaviours of a component or of a GameObject's hierarchy in line with their
        // active state: Awake once when first active, then OnEnable or OnDisable on each change.
        internal static void RefreshLifecycle(Object target)
        {
            IEnumerable<MonoBehaviour> behaviours = target is GameObject go
                ? GameObject.Walk(go).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()
                : target is MonoBehaviour single ? new[] { single } : Enumerable.Empty<MonoBehaviour>();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.destroyed || mb.gameObject.isAsset)
                {
                    continue;
                }
                bool goActive = mb.gameObject.activeInHierarchy;
                if (goActive && !mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
                bool shouldRun = goActive && mb.enabled && !mb.destroyed;
                if (shouldRun && !mb.onEnableCalled)
                {
                    mb.onEnableCalled = true;
                    Call(mb, "OnEnable");
                }
                else if (!shouldRun && mb.onEnableCalled)
                {
                    mb.onEnableCalled = false;
                    Call(mb, "OnDisable");
                }
                if (!goActive)
                {
                    // Deactivating a GameObject stops the coroutines of its behaviours.
                    coroutines.RemoveAll(c => c.owner == mb);
                }
            }
        }

        internal static void Disable(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnableCalled)
                {
                    mb.onEnableCalled = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken)
                {
                    Call(mb, "OnDestroy");
                }
                coroutines.RemoveAll(co => co.owner == mb);
                invokes.RemoveAll(i => i.owner == mb);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void FlushDestroy()
        {
            foreach (KeyValuePair<Object, float> pair in pendingDestroy.Where(p => p.Value <= Time.time).ToList())
            {
                pendingDestroy.Remove(pair);
                if (pair.Key)
                {
                    pair.Key.DestroyNow();
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToList())
            {
                if (!invokes.Contains(inv) || inv.due > Time.time + 1e-4f)
                {
                    continue;
                }
                if (inv.repeat > 0f)
                {
                    inv.due += inv.repeat;
                }
                else
                {
                    invokes.Remove(inv);
                }
                if (inv.owner)
                {
                    Call(inv.owner, inv.method);
                }
            }
        }

        // Runs a new coroutine at once up to its first yield, as the engine does.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // Unlike Unity, which refuses with an error to start a coroutine when the owner's
            // GameObject is inactive, this stub starts and runs it regardless.
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Coroutine which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner && (which == null || which == c)).ToList())
            {
                co.Finish();
                coroutines.Remove(co);
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (coroutines.Contains(co) && co.Ready(endOfFrame))
                {
                    Advance(co);
                }
            }
        }

        static void Advance(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    // A coroutine that throws is logged and ends, as in the engine.
                    Debug.LogException(e);
                    co.Finish();
                    coroutines.Remove(co);
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.Finish();
                        coroutines.Remove(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.Wait(y);
                return;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool finished;
        object waitingOn;
        int waitFrame;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Finish()
        {
            finished = true;
        }

        internal void Wait(object y)
        {
            waitingOn = y;
            waitFrame = Time.frameCount;
            if (y is WaitForSeconds w)
            {
                resumeAt = Time.time + w.seconds;
            }
        }

        internal bool Ready(bool endOfFrame)
        {
            if (waitingOn is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            switch (waitingOn)
            {
                case WaitForSeconds _:
                    return Time.time + 1e-4f >= resumeAt;
                case Coroutine c:
                    return c.finished;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return Time.frameCount > waitFrame;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 0.02f;
        public static int frameCount { get; internal set; }

        // Follows the frame clock, so timings are repeatable.
        public static float realtimeSinceStartup
        {
            // In Unity this reads real elapsed time and moves even within a frame; here it stays
            // at Time.time until the next Frame call.
            get { return time; }
        }
    }
}
