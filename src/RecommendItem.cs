/*
 * Binds one recommended-video card to a DetailModel. The constructor finds child widgets by path,
 * and InitItem fills the text, picks the type dropdown entry and fetches the poster. A click on
 * the play button asks the server for playback details. The reply lands in a 3D or 2D callback
 * that stores the result in AppConst and swaps the recommend page for the matching player page.
 * The vrmode flags given to the constructor and to InitItem should agree, since the constructor
 * decides which widgets exist.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Galrinex.VrPlayer.Model;
using System.Collections.Generic;
using System;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Device;

/// <summary>
/// Video Type
/// _vr 全景
/// _3d 主播
/// _3dvr 主播全景
/// _interaction 互动全景
/// _2d 平面
/// </summary>

public class RecommendItem
{
    /// <summary>
    /// Order matters here: each member's position is the dropdown index, so _vr is 0 and _2d is 4,
    /// and names are matched against "_" plus the server's type string.
    /// </summary>
    public enum RecommendVideoType
    {
        _vr = 0,
        _3d,
        _3dvr,
        _interaction,
        _2d,
    }

    public GameObject ItemObj
    {
        get;
        private set;
    }

    public DetailModel ItemData
    {
        get;
        set;
    }

    public Texture2D CacheImage
    {
        get;
        protected set;
    }

    protected Texture DefaultImage
    {
        get;
        set;
    }

    /// <summary>
    /// Becomes true once the poster texture has arrived; nothing in this class sets it back to
    /// false.
    /// </summary>
    public bool loadFinished = false;

    private RawImage imgPic;
    private Button btnPlay;
    private Text txtTitle;
    private Text txtSubTitle;
    private Dropdown dropdownVideoType;
    /// <summary>
    /// Kept from the last click so the play reply, which carries only video data, can be tagged
    /// with its set ID.
    /// </summary>
    private string videoSetID;
    private string videoId;


    /// <summary>
    /// In VR mode only the cover and its child play button are looked up, and the text fields and
    /// dropdown stay null; otherwise the cover itself acts as the button. The cover's starting
    /// texture is kept as the placeholder that is never destroyed.
    /// </summary>
    public RecommendItem(GameObject obj, bool vrmode)
    {
        ItemObj = obj;
        if (vrmode)
        {
            imgPic = obj.transform.FindChild("imgVideoCover").GetComponent<RawImage>();
            btnPlay = obj.transform.FindChild("imgVideoCover/Image").GetComponent<Button>();
        }
        else
        {
            txtTitle = obj.transform.FindChild("txtTitle").GetComponent<Text>();
            txtSubTitle = obj.transform.FindChild("txtSubTitle").GetComponent<Text>();
            dropdownVideoType = obj.transform.FindChild("dropdownVideoType").GetComponent<Dropdown>();
            imgPic = obj.transform.FindChild("imgVideoCover").GetComponent<RawImage>();
            btnPlay = obj.transform.FindChild("imgVideoCover").GetComponent<Button>();
        }
        DefaultImage = imgPic.texture;
    }

    public void InitItem(DetailModel data, bool vrMode)
    {
        ItemData = data;

        // Cleared first, so an item filled again on a later showing still requests once per click.
        btnPlay.onClick.RemoveAllListeners();
        btnPlay.onClick.AddListener(() => OnClickItem(vrMode));

        if (null != txtTitle)
        {
            txtTitle.text = ItemData.name;
        }

        if (null != txtSubTitle)
        {
            txtSubTitle.text = ItemData.desc;
        }

        if (null != dropdownVideoType)
        {
            dropdownVideoType.value = getIndexByType(ItemData.type);
        }
        // Only the first poster URL is used, so post_url needs at least one entry. Any texture
        // being replaced, other than the placeholder, is destroyed at once to free its memory.
        NetworkManager.Instance.Request(ItemData.post_url[0], delegate (Texture2D tex)
        {
            if (imgPic.texture != DefaultImage)
            {
                UnityEngine.Object.DestroyImmediate(imgPic.texture, true);
            }
            imgPic.texture = tex;

            loadFinished = true;
        });
    }

    void OnClickItem(bool vrMode)
    {
        // Plays the first video of the set, so videos must not be empty.
        RequestDetails(ItemData.id, ItemData.videos[0].id, vrMode);
    }

    public void OnClickToPlay(bool vrMode)
    {
        OnClickItem(vrMode);
    }

    private void RequestDetails(string videoSetId, string videoId, bool vrMode)
    {
        this.videoSetID = videoSetId;
        this.videoId = videoId;

        Dictionary<string, string> args = new Dictionary<string, string>();
        args.Add("package", "com.galrinex.vr");
        args.Add("app_version", BaseDevice.GetDevice().GetAppVersion());
        args.Add("device", BaseDevice.GetDevice().GetDeviceId());
        args.Add("videoset_id", videoSetId);
        // Both branches send the same request; only the callback that handles the reply differs.
        if (vrMode)
        {
            NetworkManager.Instance.Request("https://app.vrplayer.example/v1" + "/videoset/play/" + videoId, args,
                GetDetailsData3d);
        }
        else
        {
            NetworkManager.Instance.Request("https://app.vrplayer.example/v1" + "/videoset/play/" + videoId, args,
                GetDetailsData2d);
        }
    }

    private void GetDetailsData3d(string data)
    {
        VideoData videoData = JsonUtility.FromJson<VideoModelData>(data).data;
        videoData.isLocal = false;
        videoData.videoSetID = videoSetID;
        // The scene ID is read from the previous selection before that selection is replaced, so
        // the chosen scene carries over to the new video.
        videoData.targetSceneID = AppConst.selectedVideoData.targetSceneID;
        AppConst.selectedVideoData = videoData;
        AppConst.statisticsData = new StatisticsModel(videoData);

        // at last 
        UIManager.ClosePage<Recommend3DPage>();
        UIManager.ShowPage<Player3DPage>();
    }

    private void GetDetailsData2d(string data)
    {
        VideoData videoData = JsonUtility.FromJson<VideoModelData>(data).data;
        videoData.isLocal = false;
        videoData.videoSetID = videoSetID;
        videoData.targetSceneID = AppConst.selectedVideoData.targetSceneID;
        AppConst.selectedVideoData = videoData;
        AppConst.statisticsData = new StatisticsModel(videoData);

        // The recommend page is closed before the player opens, in the same order as the 3D path.
        UIManager.ClosePage<Recommend2DPage>();
        UIManager.ShowPage<Player2DPage>();
    }

    private int getIndexByType(string videotype)
    {
        // Example: "3dvr" becomes "_3dvr", giving index 2; an unknown or differently cased string
        // returns 0, the same index as "vr".
        if (Enum.IsDefined(typeof(RecommendVideoType), "_" + videotype))
        {
            return (int)(RecommendVideoType)Enum.Parse(typeof(RecommendVideoType), "_" + videotype);
        }
        return 0;
    }
}
