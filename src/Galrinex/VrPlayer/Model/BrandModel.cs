/*
 * Plain serializable record for one brand-wall entry, carrying its videos nested as a DetailModel
 * array in medias alongside its counts and image paths.
 */
using System;

namespace Galrinex.VrPlayer.Model
{
    /// <summary>
    /// 品牌下包含的品牌墙数据结构，其中包含视频数据。
    /// </summary>
    [Serializable]
    public class BrandModel
    {
        public string id;
        public string title;
        public string image;
        public string logo;
        public string desc;
        public string description;
        public int total;
        public int status;
        public string logo2;
        public DetailModel[] medias;
    }
}
