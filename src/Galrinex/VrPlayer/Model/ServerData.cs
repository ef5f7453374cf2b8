/*
 * Defines the response envelopes read from the server: ServerData carries the shared code, message
 * and total fields, and each subclass adds one typed data field holding a single model or an array
 * of them. The second region holds records kept on the device, such as cached downloads, local
 * video files and viewing records, which reuse the same envelope so they are stored and read in
 * the same shape. Everything is [Serializable] with public fields, the form Unity's JsonUtility
 * maps by field name.
 */
using System;
namespace Galrinex.VrPlayer.Model
{
    /// <summary>
    /// 所有服务器数据结构中公共部分。
    /// </summary>
    [Serializable]
    public class ServerData
    {
        public int code;
        public string message;
        public int total;
    }

    #region common struct

    /// <summary>
    /// 影院的所有大厅数据
    /// </summary>
    [Serializable]
    public class CinemaHallData : ServerData
    {
        public HallModel[] data;
    }
    /// <summary>
    /// 单一大厅的信息请求数据
    /// </summary>
    [Serializable]
    public class SingleCinemaHallData : ServerData
    {
        public SingleHallModel data;
    }

    /// <summary>
    /// 推荐页面的json数据结构：
    /// 
    /// </summary>
    [Serializable]
    public class RecommandData : ServerData
    {
        public HotModel data;
    }

    /// <summary>
    /// 全景数据结构
    /// </summary>
    [Serializable]
    public class PanoramaData : ServerData
    {
        public DetailModel[] data;
    }

    /// <summary>
    /// 品牌数据结构 分页 
    /// </summary>
    [Serializable]
    public class BrandData : ServerData
    {
        public BrandModel[] data;
    }

    /// <summary>
    /// 专题列表数据 分页
    /// </summary>
    [Serializable]
    public class SubjectData : ServerData
    {
        public SubjectModel[] data;
    }

    /// <summary>
    /// 专题详情数据
    /// </summary>
    [Serializable]
    public class SubjectDetailData : ServerData
    {
        public SubjectDetailModel data;
    }

    /// <summary>
    /// 专题详情数据
    /// </summary>
    [Serializable]
    public class SubjectDetailModel
    {
        /// <summary>
        /// The subject detail wraps its videos under videosets, so callers read data.videosets
        /// instead of a bare array.
        /// </summary>
        public DetailModel[] videosets;
    }

    /// <summary>
    /// 视频详情数据接口
    /// </summary>
    [Serializable]
    public class DetailData : ServerData
    {
        public DetailModel data;
    }

    /// <summary>
    /// vedioSet中某一个video的信息。
    /// </summary>
    [Serializable]
    public class VideoModelData : ServerData
    {
        public VideoData data;
    }
    #endregion

    #region private struct

    /// <summary>
    /// cacheDays is static, so JsonUtility leaves it out of the JSON and one value is shared by
    /// every instance; changing it at run time affects all later freshness checks.
    /// </summary>
    [Serializable]
    public class CacheData : ServerData
    {
        /// <summary>
        /// Days a cached texture file stays fresh.
        /// </summary>
        public static int cacheDays = 7;
        public CacheModel[] data;
    }

    [Serializable]
    public class LocalData : ServerData
    {
        public LocalModel[] data;
    }
    [Serializable]
    public class LocalRecordData : ServerData
    {
        public LocalRecordModel[] data;
    }
    [Serializable]
    public class LocalRecordModel
    {
        public string id;
        public string videoId;
        public string description;
        public string imagePath;
        public bool isSelect;
        /// <summary>
        /// Held as a long so a numeric timestamp round-trips through JSON without parsing; its unit
        /// is whatever the writer stores.
        /// </summary>
        public long updateTime;
        public string videoName;
    }
    /// <summary>
    /// Every field, including counts, progress and the state names, is a string, so any numeric
    /// comparison needs parsing first.
    /// </summary>
    [Serializable]
    public class CacheModel
    {
        public string id;
        public string DOWNLOADING;
        public string FINISH;
        public string PAUSE;
        public string WAITING;
        public string curState;
        public string current;
        public string downloadId;
        public string downloadSuccessed;
        public string image;
        public string isDownloading;
        public string localurl;
        public string parameter1;
        public string parameter2;
        public string parameter3;
        public string pecent;
        public string qingxidu;
        public string scripts;
        public string speed;
        public string state;
        public string time;
        public string title;
        public string total;
        public string url;
        public string vid;
    }

    [Serializable]
    public class LocalModel
    {
        /// <summary>
        /// Paths on the device to one video file and its preview image, paired per entry.
        /// </summary>
        public string videoPath;
        public string videoName;
        public string imagePath;
    }

    #endregion
}
