/*
 * Serializable record of one subject entry: title, image, separate web and mobile URLs, a sort
 * order, and a view count held as a string.
 */
using System;

namespace Galrinex.VrPlayer.Model
{
    /// <summary>
    /// 专题的数据结构
    /// </summary>
    [Serializable]
    public class SubjectModel
    {
        public string id;
        public string title;
        public string sub_title;
        public string image;
        public string url;
        public string mobile_url;
        public int sort;
        public string updated_at;
        public string views;
    }
}
