/*
 * Describes one video item as serializable public fields, with Tag and Video as small nested
 * records for its tag list and its individual video entries; the same DetailModel shape is nested
 * inside brand, recommendation, panorama and subject responses.
 */
using System;

namespace Galrinex.VrPlayer.Model
{
    /// <summary>
    /// Video model.
    /// </summary>
    [Serializable]
    public class DetailModel
    {
        public string id;
        public string name;
        public string[] post_url;
        public string desc;
        public string updated_at;
        public string actors;
        public string director;
        public string published_at;
        public string video_time;
        public string description;
        public string name_en;
        public Tag[] tags;
        public Video[] videos;
        public string vertical_post;
        public int numbers;
        public string type;
        public bool is_interaction;
        public string area;
        public string from;
        public string author;
        public float rating;
    }

    [Serializable]
    public class Tag
    {
        public string id;
        public string title;
    }

    [Serializable]
    public class Video
    {
        public string id;
        public string name;
        public int sort;
    }
}
