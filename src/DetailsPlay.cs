/*
 * Starts playback of a video chosen from one of three sources: a hot-list item, a locally recorded
 * item or a detail-page item. Each Play overload stores its item and cover texture, then posts the
 * same device and set parameters to the play endpoint with its own callback. Each callback parses
 * the response into videoJsonData, maps its stored item into detailData, picks a default
 * definition with InitToggle and passes StartPlay to Utils.CheckNetState. StartPlay builds a
 * VideoData whose URLs prefer downloaded copies, records watch history, publishes statistics and
 * the video through AppConst and loads the level for the video type.
 */
using System.Collections.Generic;
using UnityEngine;
using Galrinex.VrPlayer;
using Galrinex.VrPlayer.Model;
using System;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer.Internal;

public class DetailsPlay
{
    /// <summary>
    /// Filled by whichever response callback ran last, and read by StartPlay for the history entry,
    /// the statistics and the VideoData fields.
    /// </summary>
    private HomeToDetailsData detailData;
    /// <summary>
    /// Data part of the last play response; GetVideoUrl, GetLocalUrl and StartPlay all read it, so
    /// none of them can run before a response has arrived.
    /// </summary>
    private VideoData videoJsonData;
    public Texture2D CacheImage;
    /// <summary>
    /// 热门数据
    /// </summary>
    public Resource HotItemData;
    /// <summary>
    /// 本地数据
    /// </summary>
    public LocalRecordModel localItemData;

    public DetailModel DetailsItemData;
    /// <summary>
    /// Chosen by InitToggle in each response callback, then copied into VideoData and the
    /// statistics by StartPlay.
    /// </summary>
    private Definition selectedDefinition;
    Definition SelectedDefinition
    {
        get { return this.selectedDefinition; }
        set { this.selectedDefinition = value; }
    }

    /// <summary>
    /// 运行app时直接点击影片封面
    /// </summary>
    /// <param name="itemData"></param>
    /// <param name="cacheImage"></param>
    public void Play(Resource itemData, Texture2D cacheImage) {

        // Kept in a field because GetVideoData reads it later, when the response arrives; only the
        // media's first video is requested, so an empty videos array throws here.
        HotItemData = itemData;
        CacheImage = cacheImage;
        RequestVideos(itemData.media.id, itemData.media.videos[0].id);
    }

    /// <summary>
    /// 本地缓存视频播放
    /// </summary>
    /// <param name="itemData"></param>
    /// <param name="cacheImage"></param>
    public void Play(LocalRecordModel itemData, Texture2D cacheImage)
    {
        localItemData = itemData;
        CacheImage = cacheImage;
        LogUtil.Log("++++++++++++++data.videoId" + itemData.videoId);
        LogUtil.Log("++++++++++++++data.Id" + itemData.id);
        // The record's id is sent as the set id and its videoId as the video id.
        RequestLocalVideos(itemData.id, itemData.videoId);
    }
    /// <summary>
    /// 详情页面视频进入播放
    /// </summary>
    /// <param name="itemData"></param>
    /// <param name="cacheImage"></param>
    public void Play(DetailModel itemData, Texture2D cacheImage)
    {
        DetailsItemData = itemData;
        CacheImage = cacheImage;
        // As with the hot item, only the first video of the detail item is played.
        RequestDetailsVideos(itemData.id, itemData.videos[0].id);
    }
    private void RequestVideos(string videoSetId, string videoId) {

        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("package", "com.galrinex.vr");
        dict.Add("app_version", BaseDevice.GetDevice().GetAppVersion());
        dict.Add("device", BaseDevice.GetDevice().GetDeviceId());
        dict.Add("videoset_id", videoSetId);
        dict.Add("vid", videoId);

        // The video id goes both into the path and into the vid parameter; the three request
        // methods differ only in which item fields they pass and which callback receives the JSON.
        Singleton<NetworkManager>.Instance.Request("https://api.vrvideo.example/v1" + "/videoset/play/" + videoId, dict, GetVideoData);
    }

    private void GetVideoData(string json) {

        videoJsonData = JsonUtility.FromJson<VideoModelData>(json).data;

        HomeToDetailsData data = new HomeToDetailsData();
        data.videoId = HotItemData.media.videos[0].id;
        data.vSetId = HotItemData.media_id;
        data.title = HotItemData.title;
        data.videoImg = CacheImage;
        data.imgURL = HotItemData.image;
        // info takes media.desc while director takes media.description.
        data.info = HotItemData.media.desc;
        data.director = HotItemData.media.description;
        data.actors = HotItemData.media.actors;
        data.tags = HotItemData.media.tags;
        detailData = data;

        // InitToggle has to run before StartPlay so that SelectedDefinition is already set when
        // StartPlay copies it.
        InitToggle();
        Utils.CheckNetState(StartPlay);
    }

    /// <summary>
    ///  请求详情页面视频播放源
    /// </summary>
    /// <param name="videoSetId"></param>
    /// <param name="videoId"></param>
    private void RequestDetailsVideos(string videoSetId, string videoId)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        string appversion = BaseDevice.GetDevice().GetAppVersion();
        dict.Add("package", "com.galrinex.vr");
        dict.Add("app_version", appversion);
        dict.Add("device", BaseDevice.GetDevice().GetDeviceId());
        dict.Add("videoset_id", videoSetId);
        dict.Add("vid", videoId);

        Singleton<NetworkManager>.Instance.Request("https://api.vrvideo.example/v1" + "/videoset/play/" + videoId, dict, GetDetailsVideoData);
    }
    private void GetDetailsVideoData(string json)
    {
        videoJsonData = JsonUtility.FromJson<VideoModelData>(json).data;
        HomeToDetailsData data = new HomeToDetailsData();
        data.videoId = DetailsItemData.videos[0].id;
        data.vSetId = DetailsItemData.id;
        data.title = DetailsItemData.name;
        data.videoImg = CacheImage;
        string[] postUrls = DetailsItemData.post_url;
        // Prefers the second poster URL when there are at least two: [a, b, c] gives b and [a]
        // gives a, while an empty array throws on postUrls[0].
        data.imgURL = postUrls.Length < 2 ? postUrls[0].ToString() : postUrls[1].ToString();
        data.info = DetailsItemData.desc;
        data.director = DetailsItemData.director;
        data.actors = DetailsItemData.actors;
        data.tags = DetailsItemData.tags;
        detailData = data;

        InitToggle();
        Utils.CheckNetState(StartPlay);
    }


    /// <summary>
    /// 重新播放单集
    /// </summary>
    /// <param name="videoSetId"></param>
    /// <param name="videoId"></param>
    private void RequestLocalVideos(string videoSetId, string videoId)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("package", "com.galrinex.vr");
        dict.Add("app_version", BaseDevice.GetDevice().GetAppVersion());
        dict.Add("device", BaseDevice.GetDevice().GetDeviceId());
        dict.Add("videoset_id", videoSetId);
        dict.Add("vid", videoId);

        Singleton<NetworkManager>.Instance.Request("https://api.vrvideo.example/v1" + "/videoset/play/" + videoId, dict, GetLocalVideoData);
    }
    private void GetLocalVideoData(string json)
    {
        videoJsonData = JsonUtility.FromJson<VideoModelData>(json).data;
        HomeToDetailsData data = new HomeToDetailsData();
        data.videoId = localItemData.videoId;
        data.vSetId = localItemData.id;
        data.title = localItemData.videoName;
        data.videoImg = CacheImage;
        data.imgURL = localItemData.imagePath;
        data.info = localItemData.description;
        // The record supplies only a description, so info, director and actors all receive it, and
        // tags are left unset.
        data.director = localItemData.description;
        data.actors = localItemData.description;
        detailData = data;

        InitToggle();
        Utils.CheckNetState(StartPlay);
    }

    private void StartPlay()
    {
        VideoData data = new VideoData();
        data.name = videoJsonData.name.ToString();
        // Each definition's URL goes through GetLocalUrl, so a downloaded file path replaces the
        // remote URL wherever the device reports one.
        data.sd_url = GetLocalUrl(Definition.SD);
        data.hd_url = GetLocalUrl(Definition.HD);
        data.uhd_url = GetLocalUrl(Definition.UHD);
        LogUtil.Log("+++++++++++data.selectedUrl:" + data.selectedUrl);
        string type = videoJsonData.type.ToString();
        data.type = type;
        data.is_interaction = videoJsonData.is_interaction;
        data.scripts = videoJsonData.scripts;
        data.definition = SelectedDefinition;
        data.targetSceneID = (int)Scene.Start;
        // The history entry uses the response's name rather than the item title, and it is written
        // before any level is loaded.
        BaseDevice.GetDevice().AddWatchHistory(detailData.vSetId, data.name, detailData.imgURL,
            detailData.info, detailData.videoId);
        data.videoSetID = detailData.vSetId;
        data.imgURL = detailData.imgURL;
        data.info = detailData.info;
        data.id = detailData.videoId;
        data.scripts = videoJsonData.scripts;
        data.ad = videoJsonData.ad;
        // Statistics and the selected video are published through static AppConst fields rather
        // than being passed to the level.
        AppConst.statisticsData = new StatisticsModel(detailData, videoJsonData, SelectedDefinition);
        AppConst.selectedVideoData = data;
        // With an empty type string the data is still stored and the history still written, but no
        // level is loaded.
        if (type.Length > 0)
        {
            AppManager.LoadLevel(data.GetVideoType());
        }
    }
    private string GetLocalUrl(Definition definition)
    {
        // Asks the device whether this remote URL has been downloaded. A null or empty answer, or
        // the exact marker string compared below, keeps the remote URL; any other answer is
        // returned as the local path.
        string videoUrl = GetVideoUrl(definition);
        string videoName = videoJsonData.name.ToString();
        string downloadPath = BaseDevice.GetDevice().IsDownload(videoUrl);
        if (string.IsNullOrEmpty(downloadPath)) {
            return videoUrl;
        }else if (downloadPath.Equals("ios123")) {
            return videoUrl;
        }
        return downloadPath;
    }
    /// <summary>
    /// 获取选择画质的url
    /// </summary>
    /// <param name="definition"></param>
    /// <returns></returns>
    private string GetVideoUrl(Definition definition)
    {
        // The Definition is first turned into a field-name key; a key outside these three cases
        // leaves the result as an empty string.
        string definitionStr = Utils.GetDefinitionStr(definition);
        string url = string.Empty;
        switch (definitionStr)
        {
            case "sd_url":
                url = videoJsonData.sd_url.ToString();
                break;
            case "uhd_url":
                url = videoJsonData.uhd_url.ToString();
                break;
            case "hd_url":
                url = videoJsonData.hd_url.ToString();
                break;
        }
        return url;
    }

    /// <summary>
    /// 判断是否有相应的画质url，有设置为true,没有设置为false
    /// </summary>
    private void InitToggle()
    {
        // A definition counts as available when GetLocalUrl yields a non-empty string, so a
        // downloaded copy counts too. HD is preferred, then UHD, and SD is the fallback even when
        // its own URL is empty: with only uhd present the choice is UHD, and with none present it
        // is SD.
        string sd = GetLocalUrl(Definition.SD);
        string hd = GetLocalUrl(Definition.HD);
        string uhd = GetLocalUrl(Definition.UHD);
        bool showSd = !string.IsNullOrEmpty(sd);
        bool showHd = !string.IsNullOrEmpty(hd);
        bool showUhd = !string.IsNullOrEmpty(uhd);

        if (showHd)
            SelectedDefinition = Definition.HD;
        else if (showUhd)
            SelectedDefinition = Definition.UHD;
        else
            SelectedDefinition = Definition.SD;
    }
}
