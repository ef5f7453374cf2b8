using System;

namespace Galrinex.VrPlayer.Internal
{
    public static class Utils
    {
        /// <summary>
        /// Maps a server or local type string to a projection: "vr" and "interaction" are panoramas,
        /// "3dvr" is top/bottom 360, "3d" and "3d_left_right" are side-by-side 3D, "2d" is a flat video in
        /// the cinema; enum names are accepted in any case. Null, empty or unknown gives Panorama.
        /// </summary>
        public static VideoType GetVideoTypeByString(string type)
        {
            switch ((type ?? string.Empty).ToLowerInvariant())
            {
                case "3dvr":
                    return VideoType.TopBottom360;
                case "3d":
                case "3d_left_right":
                    return VideoType.LeftRight3D;
                case "2d":
                    return VideoType.Cinema2D;
            }
            VideoType videoType;
            if (Enum.TryParse(type, true, out videoType) && Enum.IsDefined(typeof(VideoType), videoType) && !char.IsDigit(type[0]))
            {
                return videoType;
            }
            return VideoType.Panorama;
        }
    }
}
