/*
 * Serializable lens profile: an id and name, an array of distortion values and a field-of-view
 * value.
 */
using System;
using UnityEngine;
using Galrinex.VrPlayer.Model;
using Galrinex.VrPlayer.Internal;

[Serializable]
public class GlassInfo
{
    public string id;
    public string name;
    public float[] distortion;
    public int fov;
}
