/*
 * Serializable record of one panorama channel: its id, names, creation time held as an int, and
 * several logo image variants.
 */
using System;

namespace Galrinex.VrPlayer.Model
{
    [Serializable]
    public class PanoramaModel
    {
        public string id;
        public string name;
        public string name_en;
        public int created_at;
        public string channel_logo;
        public string logo_click;
        public string big_logo;
        public string unity_logo;
        public string small_logo;
        public string type;
    }
}
