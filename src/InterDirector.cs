using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Plays an interactive video's script. It opens the video, watches its clock each frame and,
/// when the time of the event point it waits for comes, pauses the video and starts that point's
/// GazeAction or ShakeAction. A choice calls PlayByTimePoint, which jumps and plays on.
/// </summary>
public class InterDirector : Singleton<InterDirector>
{
    private List<EventPoint> points = new List<EventPoint>();
    /// <summary>
    /// Index of the event point waited for; out of range when none is left.
    /// </summary>
    private int nextIndex;
    /// <summary>
    /// True while an event point's choice is open; the clock is not watched then.
    /// </summary>
    private bool isWaiting;

    /// <summary>
    /// Reads the script ({"points":[EventPoint, ...]}, see InterScript) and opens the selected
    /// video; an empty or unreadable script leaves the video playing without events.
    /// </summary>
    public void StartAction(string scripts)
    {
        points.Clear();
        nextIndex = 0;
        isWaiting = false;

        InterScript script = null;
        if (!string.IsNullOrEmpty(scripts))
        {
            try
            {
                script = JsonUtility.FromJson<InterScript>(scripts);
            }
            catch (Exception e)
            {
                LogUtil.LogError("InterDirector: unreadable scripts:", e.Message);
            }
        }
        if (script != null && script.points != null)
        {
            points.AddRange(script.points);
        }
        LogUtil.Log("InterDirector: event points", points.Count);

        MediaPlayerManager.LoadVideo(AppConst.selectedVideoData.selectedUrl);
    }

    void Update()
    {
        if (isWaiting || nextIndex < 0 || nextIndex >= points.Count)
            return;
        var player = MediaPlayerManager.MediaPlayer;
        if (null == player || null == player.Control)
            return;

        EventPoint point = points[nextIndex];
        float time = ConversionTimeFrame(point.time);
        if (time < 0)
        {
            LogUtil.LogWarning("InterDirector: event point", nextIndex, "has no time, skipped");
            nextIndex++;
            return;
        }
        if (player.Control.GetCurrentTimeMs() < time)
            return;

        nextIndex++;
        RunPoint(point);
    }

    /// <summary>
    /// Pauses the video and hands the point to its action; a point without choices is passed by.
    /// </summary>
    private void RunPoint(EventPoint point)
    {
        if (point.interInfos == null || point.interInfos.Count == 0)
        {
            LogUtil.LogWarning("InterDirector: event point without choices, skipped:", point.saveKey);
            return;
        }
        LogUtil.Log("InterDirector: event point", point.type, point.saveKey);
        isWaiting = true;
        MediaPlayerManager.MediaPlayer.Control.Pause();

        BaseAction action;
        if (point.type == InterType.Shake)
            action = new ShakeAction(point.interInfos);
        else
            action = new GazeAction(point.interInfos);
        action.Action(point);
    }

    /// <summary>
    /// Turns a time of the script into milliseconds: "hh:mm:ss", "mm:ss" or "ss", seconds may have
    /// a fraction ("00:01:05.5" is 65500). Empty or unreadable gives -1.
    /// </summary>
    public float ConversionTimeFrame(string skipPoint)
    {
        if (string.IsNullOrEmpty(skipPoint))
            return -1f;
        string[] parts = skipPoint.Split(':');
        if (parts.Length > 3)
        {
            LogUtil.LogWarning("InterDirector: unreadable time:", skipPoint);
            return -1f;
        }
        float seconds = 0f;
        for (int i = 0; i < parts.Length; i++)
        {
            float value;
            if (!float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value) || value < 0f)
            {
                LogUtil.LogWarning("InterDirector: unreadable time:", skipPoint);
                return -1f;
            }
            seconds = seconds * 60f + value;
        }
        return seconds * 1000f;
    }

    /// <summary>
    /// Ends the open choice: head gestures are no longer watched, the video jumps to timePoint (ms;
    /// below 0 it goes on where it is) and plays, and event point willIndex is waited for next.
    /// </summary>
    public void PlayByTimePoint(float timePoint, int willIndex)
    {
        HeadGestureDetect.Detect(false);
        isWaiting = false;
        nextIndex = willIndex;
        LogUtil.Log("InterDirector: play from", timePoint, "next event point", willIndex);

        var player = MediaPlayerManager.MediaPlayer;
        if (null == player || null == player.Control)
            return;
        if (timePoint >= 0)
            player.Control.Seek(timePoint);
        player.Control.Play();
    }
}
