// Stand-in for the UnityTimer package's Timer: a one-shot timer on the frame clock, ticked by a hidden object.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Timer
{
    readonly float endTime;
    readonly Action onComplete;
    bool cancelled;

    Timer(float duration, Action onComplete)
    {
        endTime = Time.time + duration;
        this.onComplete = onComplete;
    }

    // Fires onComplete once, at the first frame whose Time.time reaches now + duration.
    public static Timer Register(float duration, Action onComplete)
    {
        Timer timer = new Timer(duration, onComplete);
        Runner.Add(timer);
        return timer;
    }

    // A cancelled timer never fires.
    public void Cancel()
    {
        cancelled = true;
    }

    // Ticks the timers each frame; made on the first Register and kept across scene loads. Its list
    // goes with it, so a fresh player (EngineLoop.Reset) forgets pending timers.
    sealed class Runner : MonoBehaviour
    {
        static Runner instance;
        readonly List<Timer> timers = new List<Timer>();

        internal static void Add(Timer timer)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("TimerManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Runner>();
            }
            instance.timers.Add(timer);
        }

        void Update()
        {
            foreach (Timer timer in timers.ToArray())
            {
                if (timer.cancelled)
                {
                    timers.Remove(timer);
                }
                else if (Time.time + 1e-4f >= timer.endTime)
                {
                    timers.Remove(timer);
                    try
                    {
                        timer.onComplete?.Invoke();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
