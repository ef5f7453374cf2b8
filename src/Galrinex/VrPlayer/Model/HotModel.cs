/*
 * Serializable recommendation block: a HotModel section lists ordered Resource entries, each of
 * which can embed the full DetailModel of the video it points to via media, next to its own image,
 * title and sort value.
 */
using System;

namespace Galrinex.VrPlayer.Model
{
    /// <summary>
    /// 包含轮播图以及模块化的内容
    /// </summary>
    [Serializable]
    public class HotModel
    {
        public string id;
        public string name;
        public string sub_name;
        public string type;
        public int sort;
        public string updated_at;
        public string logo;
        public string desc;
        public string background;
        public string position;
        public string platform;
        public Resource[] resources;
    }

    /// <summary>
    /// 包含CarouselModel的详情数据结构
    /// </summary>
    [Serializable]
    public class Resource
    {
        public string id;
        public string media_id;
        public string type;
        public string image;
        public string title;
        public string desc;
        public string rec_url;
        public int sort;
        public DetailModel media;
    }
}
