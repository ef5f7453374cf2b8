/*
 * Serializable records for a video entry and its advertisement, where selectedUrl chooses one of
 * three stream URLs by the selected definition and GetVideoType converts the type string through
 * Utils.
 */
using System;
using Galrinex.VrPlayer.Internal;
using UnityEngine;

[Serializable]
public class VideoData
{
    public string id;
    public string name;
    public string type;
    public string uhd_url;
    public string hd_url;
    public string sd_url;
    public bool is_interaction;
    public string scripts;
    public Advertisement ad;
    public string videoSetID;
    public Definition definition;
    public bool isLocal;
    public int targetSceneID;
    //视频预览首图
    public string imgURL;
    //简介
    public string info;

    public string selectedUrl
    {
        get
        {
            string url = string.Empty;
            // A definition other than SD, HD or UHD leaves the URL empty.
            switch (definition)
            {
                case Definition.SD:
                    url = sd_url;
                    break;
                case Definition.HD:
                    url = hd_url;
                    break;
                case Definition.UHD:
                    url = uhd_url;
                    break;
            }
            return url;
        }
    }

    public VideoType GetVideoType()
    {
        return Utils.GetVideoTypeByString(type);
    }
}

/// <summary>
/// Plain advertisement fields, held by VideoData through its ad field.
/// </summary>
[Serializable]
public class Advertisement
{
    public string id;
    public string title;
    public string desc;
    public string resource;
    public string type;
}
