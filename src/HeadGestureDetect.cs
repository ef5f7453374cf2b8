using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Watches the head for a full nod or a full shake while detection is on. A full nod: from where
/// it was, the pitch goes down by NodAngle and comes back up to within half of it. A full shake:
/// the yaw turns one way by ShakeAngle from where it was and then the other way past it by
/// ShakeAngle. Both must happen within GestureTime seconds. Handlers stay set when detection stops.
/// </summary>
public static class HeadGestureDetect
{
    public static System.Action OnHeadFullNod;
    public static System.Action OnHeadFullShake;

    private const float NodAngle = 15f;
    private const float ShakeAngle = 15f;
    private const float GestureTime = 1.5f;

    private static HeadGestureRunner runner;
    private static List<HeadSample> samples = new List<HeadSample>();

    /// <summary>
    /// Turns detection on (a runner object reads the head each frame, earlier movement is
    /// forgotten) or off (the runner is destroyed).
    /// </summary>
    public static void Detect(bool isOn)
    {
        samples.Clear();
        if (isOn)
        {
            if (runner == null)
                runner = new GameObject("HeadGestureDetect").AddComponent<HeadGestureRunner>();
        }
        else if (runner != null)
        {
            Object.Destroy(runner.gameObject);
            runner = null;
        }
    }

    /// <summary>
    /// Adds this frame's head angles, drops those older than GestureTime and raises a found
    /// gesture once.
    /// </summary>
    private static void Tick()
    {
        Vector3 euler = GvrViewer.Instance.HeadPose.Orientation.eulerAngles;
        samples.Add(new HeadSample(Time.time, euler.x, euler.y));
        while (samples.Count > 0 && Time.time - samples[0].time > GestureTime)
        {
            samples.RemoveAt(0);
        }

        if (IsFullNod())
        {
            samples.Clear();
            LogUtil.Log("HeadGestureDetect: full nod");
            if (OnHeadFullNod != null)
                OnHeadFullNod();
        }
        else if (IsFullShake())
        {
            samples.Clear();
            LogUtil.Log("HeadGestureDetect: full shake");
            if (OnHeadFullShake != null)
                OnHeadFullShake();
        }
    }

    private static bool IsFullNod()
    {
        for (int i = 0; i < samples.Count; i++)
        {
            bool isDown = false;
            for (int j = i + 1; j < samples.Count; j++)
            {
                // Pitch grows when the head looks down.
                float offset = Mathf.DeltaAngle(samples[i].pitch, samples[j].pitch);
                if (!isDown)
                    isDown = offset >= NodAngle;
                else if (offset <= NodAngle * 0.5f)
                    return true;
            }
        }
        return false;
    }

    private static bool IsFullShake()
    {
        for (int i = 0; i < samples.Count; i++)
        {
            float side = 0f;
            for (int j = i + 1; j < samples.Count; j++)
            {
                float offset = Mathf.DeltaAngle(samples[i].yaw, samples[j].yaw);
                if (side == 0f)
                {
                    if (Mathf.Abs(offset) >= ShakeAngle)
                        side = Mathf.Sign(offset);
                }
                else if (offset * side <= -ShakeAngle)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private struct HeadSample
    {
        public float time;
        public float pitch;
        public float yaw;

        public HeadSample(float time, float pitch, float yaw)
        {
            this.time = time;
            this.pitch = pitch;
            this.yaw = yaw;
        }
    }

    /// <summary>
    /// The per-frame hook of the detection; lives while detection is on.
    /// </summary>
    private class HeadGestureRunner : MonoBehaviour
    {
        void Update()
        {
            Tick();
        }
    }
}
