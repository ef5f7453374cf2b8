/*
 * Collects playback statistics for one video and logs them as JSON. One constructor fills the
 * video fields for a local start, the other for an entry from the app with an explicit definition;
 * SendData adds device and session details at send time, updates the play time, fps and loading
 * time of the shared AppConst.statisticsData, and then logs this instance serialized by
 * JsonUtility with a "Statistics_" prefix.
 */
using Galrinex.VrPlayer.Device;
using UnityEngine;

public class StatisticsModel
{
    #region 上传统计数据所需字段
    /// <summary>
    /// 设备ID, 设备的唯一标示符
    /// </summary>
    public string device_id;
    /// <summary>
    ///会话ID,用户打开APP到退出之前的会话都是一样的
    /// </summary>
    public string session_id;
    /// <summary>
    /// 平台, IOS/android/windwos,返回首字母小写的字符串
    /// </summary>
    public string platform;
    /// <summary>
    /// Application 版本号
    /// </summary>
    public string version;
    /// <summary>
    /// 操作系统版本号，8.0v/android 7.0v/win10v
    /// </summary>
    public string os_type;
    /// <summary>
    /// 视频ID
    /// </summary>
    public string video_id;
    /// <summary>
    /// 视频专题ID，应用于统计专题页点击次数
    /// </summary>
    public string videoset_id;
    /// <summary>
    /// 开始日期时间
    /// </summary>
    public string start_time;
    /// <summary>
    /// 进入方式:unity/client
    /// </summary>
    public string enter_type;
    /// <summary>
    /// 视频类型 360_lie,720全景,180
    /// </summary>
    public string video_type;
    /// <summary>
    /// 播放过程中loading的次数
    /// </summary>
    public int loading_number;
    /// <summary>
    /// 播放过程中加载的时间
    /// </summary>
    public string loading_time;
    /// <summary>
    /// 视频级别hd,od,uhd
    /// </summary>
    public string video_level;
    /// <summary>
    /// 内存使用情况
    /// </summary>
    public string mem_usage;
    /// <summary>
    /// 帧率
    /// </summary>
    public string fps;
    /// <summary>
    /// 视频播放到当前的毫秒数据
    /// </summary>
    public string play_time;
    /// <summary>
    /// 是否播放完毕,true表示播放完毕
    /// </summary>
    public bool play_full;
    #endregion

    /// <summary>
    /// 本地调用初始化统计类
    /// </summary>
    /// <param name="data">Data.</param>
    public StatisticsModel(VideoData data)
    {
        loading_number = 0;
        video_id = data.id;
        videoset_id = data.videoSetID;
        // A local start is tagged client; the other constructor tags unity.
        enter_type = "client";
        video_type = data.type;
        // Uses definition's ToString() directly, unlike the lowercase mapping in the other
        // constructor.
        video_level = data.definition.ToString();
        play_full = false;
    }

    public StatisticsModel(HomeToDetailsData hData, VideoData vData, Definition defData)
    {
        loading_number = 0;
        video_id = hData.videoId;
        videoset_id = hData.vSetId;
        enter_type = "unity";
        video_type = vData.type.ToString();
        // Maps HD, SD and UHD to hd, sd and uhd; any other value leaves video_level null.
        switch (defData)
        {
            case Definition.HD:
                video_level = "hd";
                break;
            case Definition.SD:
                video_level = "sd";
                break;

            case Definition.UHD:
                video_level = "uhd";
                break;
        }
        play_full = false;
    }

    /// <summary>
    /// 发送数据
    /// </summary>
    public void SendData()
    {
        // Device fields are read at send time, not in the constructors, so each send reflects the
        // current session.
        device_id = SystemInfo.deviceUniqueIdentifier;
        session_id = BaseDevice.GetDevice().GetSystemSession();
        platform = BaseDevice.GetDevice().GetPlatform();
        version = BaseDevice.GetDevice().GetAppVersion();
        os_type = BaseDevice.GetDevice().GetSystemVersion();
        // Updates the shared AppConst.statisticsData, not necessarily this instance; reading the
        // play time needs MediaPlayerManager.MediaPlayer and its Control to be non-null.
        if(AppConst.statisticsData != null)
        {
            //update data
            AppConst.statisticsData.play_time = MediaPlayerManager.MediaPlayer.Control.GetCurrentTimeMs().ToString();
            AppConst.statisticsData.fps = LogFps.Instance.fps.ToString();
            AppConst.statisticsData.loading_time = LogFps.Instance.GetTimer().ToString();
        }

        // JsonUtility serializes the public fields listed above, so their names are the JSON keys.
        string jsonStr = JsonUtility.ToJson(this);
        LogUtil.Log("Statistics_" + jsonStr);
    }

    private void OnFinishedPlaying()
    {
        if (AppConst.statisticsData != null)
        {
            // Marks the shared record as fully played; nothing happens when no record exists.
            AppConst.statisticsData.play_full = true;
        }
    }

    private void SaveStartTime()
    {
        if (AppConst.statisticsData != null)
        {
            // Starts LogFps's keep timer and stamps start_time with the local clock, formatted in
            // the current culture.
            LogFps.Instance.StartKeepTimer();
            AppConst.statisticsData.start_time = System.DateTime.Now.ToString();
        }
    }
}
