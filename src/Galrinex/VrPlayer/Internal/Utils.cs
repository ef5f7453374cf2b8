using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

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

        /// <summary>
        /// The VideoData field name holding a quality's link; Auto and unknown values give "".
        /// </summary>
        public static string GetDefinitionStr(Definition definition)
        {
            switch (definition)
            {
                case Definition.SD:
                    return "sd_url";
                case Definition.HD:
                    return "hd_url";
                case Definition.UHD:
                    return "uhd_url";
            }
            return string.Empty;
        }

        /// <summary>
        /// Milliseconds as zero-padded "HH:MM:SS": 3723000 gives "01:02:03"; negative counts as 0.
        /// </summary>
        public static string ConvertTimeIntToStr(float ms)
        {
            long seconds = Math.Max(0L, (long)(ms / 1000f));
            return string.Format("{0:d2}:{1:d2}:{2:d2}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
        }

        /// <summary>
        /// A request token: the hex SHA-256 of the device id and the current Unix time in seconds.
        /// </summary>
        public static string EncryptToken()
        {
            string source = SystemInfo.deviceUniqueIdentifier + ":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(source))).ToLowerInvariant();
        }

        /// <summary>
        /// Base64 to UTF-8 text; invalid Base64 throws FormatException.
        /// </summary>
        public static string DecodeBase64(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        /// <summary>
        /// A hash that is the same in every run: the first 8 bytes of the SHA-256 of the UTF-8 text.
        /// </summary>
        public static long GetInt64HashCode(string text)
        {
            return BitConverter.ToInt64(SHA256.HashData(Encoding.UTF8.GetBytes(text)), 0);
        }

        /// <summary>
        /// The network is taken as always usable, so onOk is called at once.
        /// </summary>
        public static void CheckNetState(Action onOk)
        {
            if (onOk != null)
            {
                onOk();
            }
        }

        /// <summary>
        /// Loads a material from Resources by its name.
        /// </summary>
        public static T LoadMaterial<T>(string name) where T : UnityEngine.Object
        {
            return Resources.Load<T>(name);
        }

        /// <summary>
        /// Loads an audio clip from Resources by its name.
        /// </summary>
        public static T LoadAudio<T>(string name) where T : UnityEngine.Object
        {
            return Resources.Load<T>(name);
        }

        /// <summary>
        /// The display name of a projection, as the player's type menu shows it; Common2D is "原片2D".
        /// </summary>
        public static string ParseVideoTypeName(VideoType type)
        {
            switch (type)
            {
                case VideoType.LeftRight360:
                    return "左右360";
                case VideoType.TopBottom360:
                    return "上下360";
                case VideoType.LeftRight180:
                    return "左右180";
                case VideoType.TopBottom180:
                    return "上下180";
                case VideoType.LeftRight3D:
                    return "左右3D";
                case VideoType.TopBottom3D:
                    return "上下3D";
                case VideoType.Common2D:
                    return "原片2D";
                case VideoType.Cinema2D:
                    return "影院2D";
            }
            return "全景";
        }

        /// <summary>
        /// The inverse of ParseVideoTypeName: a type string that GetVideoTypeByString maps back to
        /// the same projection (the server's string where there is one, else the enum name). An
        /// unknown label gives "".
        /// </summary>
        public static string ParseNativeVideoType(string label)
        {
            switch (label)
            {
                case "全景":
                    return "vr";
                case "左右360":
                    return VideoType.LeftRight360.ToString();
                case "上下360":
                    return "3dvr";
                case "左右180":
                    return VideoType.LeftRight180.ToString();
                case "上下180":
                    return VideoType.TopBottom180.ToString();
                case "左右3D":
                    return "3d_left_right";
                case "上下3D":
                    return VideoType.TopBottom3D.ToString();
                case "原片2D":
                    return VideoType.Common2D.ToString();
                case "影院2D":
                    return "2d";
            }
            return string.Empty;
        }
    }
}
