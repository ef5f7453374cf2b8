/*
 * Serializable records for cinema halls: HallModel is the list entry with poster images and a
 * program schedule, and SingleHallModel extends it with stream addresses and room data for one
 * hall's detail response. HallPlayUrlModel holds an hd and an sd HallPlayModel, each offering the
 * stream as an RTMP URL, an HLS URL and a third URL, and HallRoomModel records a room's capacity,
 * open state and current online count.
 */
using System;

namespace Galrinex.VrPlayer.Model
{
    /// <summary>
    /// 大厅的图片数据。
    /// </summary>
    [Serializable]
    public class HallModel
    {
        public string id;
        public string title;
        public string desc;
        public HallPosterModel images;
        public int sort;
        public string type;
        public long online;
        public HallProgramModel[] program;
    }

    [Serializable]
    public class HallPosterModel
    {
        public string heng;
        public string shu;
    }

    [Serializable]
    public class SingleHallModel : HallModel
    {
        public HallPlayUrlModel play_url;
        public HallRoomModel[] rooms;
        public HallRoomModel current_room;

    }

    [Serializable]
    public class HallPlayUrlModel
    {
        public HallPlayModel hd;
        public HallPlayModel sd;
    }

    [Serializable]
    public class HallPlayModel
    {
        public string rtmp_url;
        public string hls_url;
        public string hdlp_url;
    }

    /// <summary>
    /// 房间的一些基本数据ID需要记录以便当前房间最大人数限制，playUrl为
    /// </summary>
    [Serializable]
    public class HallRoomModel
    {
        public int id;
        public int cinema_id;
        public int sort;
        public long max_user;
        public int status;//open = 1, close = 2
        public long online;
    }

    /// <summary>
    /// 节目列表信息
    /// </summary>
    [Serializable]
    public class HallProgramModel
    {
        public string id;
        public string start;
        public int status;
        public string title;
        public string desc;
        public string type;
        public string posts;
        public long video_length;
    }
}
