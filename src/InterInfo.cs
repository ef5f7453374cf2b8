using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An interactive video's script as InterDirector reads it from VideoData.scripts:
/// {"points":[EventPoint, ...]}. Enums are written as numbers.
/// </summary>
[Serializable]
public class InterScript
{
    public List<EventPoint> points = new List<EventPoint>();
}

/// <summary>
/// A moment of the video where the viewer chooses. time is "hh:mm:ss" (see
/// InterDirector.ConversionTimeFrame); type picks GazeAction or ShakeAction; desc is the prompt a
/// shake point shows; the choice is saved under saveKey.
/// </summary>
[Serializable]
public class EventPoint
{
    public string time = string.Empty;
    public InterType type;
    public string desc = string.Empty;
    public string saveKey = string.Empty;
    public List<InterInfo> interInfos = new List<InterInfo>();
}

/// <summary>
/// One choice of an event point: where its gaze button stands, or which head gesture picks it,
/// the time to jump to, the value saved and the index of the event point to wait for next
/// (-1: none).
/// </summary>
[Serializable]
public class InterInfo
{
    public TransformInfo transformInfo = new TransformInfo();
    public string skipPoint = string.Empty;
    public string saveValue = string.Empty;
    public InterResult InterFunc;
    public int willIndex = -1;
    public ShakeHeadValue shakeValue;
}

/// <summary>
/// Local position and scale of a gaze button under "InterTran".
/// </summary>
[Serializable]
public class TransformInfo
{
    public Vector3 position;
    public Vector3 scale = Vector3.one;
}

/// <summary>
/// How an event point asks: gaze buttons (0) or a nod or shake of the head (1).
/// </summary>
public enum InterType
{
    Gaze,
    Shake
}

/// <summary>
/// What a choice does first: jump (0) or save its value (1); both do the other after.
/// </summary>
public enum InterResult
{
    PlayPoint,
    SaveState
}

/// <summary>
/// The head gesture that picks a shake point's choice.
/// </summary>
public enum ShakeHeadValue
{
    Nod,
    Shake
}
