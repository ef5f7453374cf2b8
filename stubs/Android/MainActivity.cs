// Stand-in for the phone app's activity that hosts the player: the Java methods the player calls
// through AndroidJavaObject. Favourites, history and downloads are kept by AppStore and Downloads;
// local videos are the video files in VRPLAYER_LOCAL_VIDEOS (default Application.persistentDataPath
// + "/videos"); VRPLAYER_APP_VERSION (default "1.0.0"), VRPLAYER_APP_PLATFORM (default "android") and
// VRPLAYER_SYSTEM_VERSION (default "7.1.1") answer the app's questions; VRPLAYER_PLAY_URL (a video URL
// or a local file path) is the video the app launches the player with. There is no microphone and no
// chat service: voice and chat answer at once through UnitySendMessage to "MsgRecevier".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace AndroidApp
{
    internal sealed class MainActivity
    {
        const string Receiver = "MsgRecevier";
        static readonly string[] VideoExtensions = { ".mp4", ".mkv", ".mov", ".avi", ".m4v", ".webm", ".flv", ".3gp", ".ts" };
        static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg" };

        readonly string session = Guid.NewGuid().ToString("N");
        float volume = 0.5f;
        string chatUser;

        // Favourites and history: newest first; "" when there are none.
        public string getMyCollect()
        {
            return Records(AppStore.Current.collect);
        }

        public string getWatchHistory()
        {
            return Records(AppStore.Current.history);
        }

        public void addCollect(string vid, string name, string imageUrl, string desc, string videoId)
        {
            AddRecord(s => s.collect, vid, name, imageUrl, desc, videoId);
        }

        public void addWatchHistory(string vid, string name, string imageUrl, string desc, string videoId)
        {
            AddRecord(s => s.history, vid, name, imageUrl, desc, videoId);
        }

        public void deleteCollect(string vid)
        {
            AppStore store = AppStore.Current;
            lock (AppStore.Sync)
            {
                store.collect.RemoveAll(r => r.id == vid);
            }
            store.Save();
        }

        public bool isCollected(string vid)
        {
            AppStore store = AppStore.Current;
            lock (AppStore.Sync)
            {
                return store.collect.Exists(r => r.id == vid);
            }
        }

        // The local file of a finished download of this URL, else "".
        public string isDownload(string url)
        {
            Download d = Downloads.Find(AppStore.Current, url);
            return d != null && d.state == 3 && File.Exists(d.localPath) ? d.localPath : string.Empty;
        }

        public void startDownload(string url, string title, string imageUrl, string vid, int definition, string type, bool isInteraction)
        {
            Downloads.Start(url, title, imageUrl, vid, definition, type, isInteraction);
        }

        public void pauseDownload(string url)
        {
            Downloads.Pause(url);
        }

        public void continueDownload(string url)
        {
            Downloads.Continue(url);
        }

        // Every download in the order started, as the CacheModel fields the player reads:
        // {"data":[...]}; "{}" when none.
        public string getLocalCache()
        {
            AppStore store = AppStore.Current;
            List<Dictionary<string, string>> items;
            lock (AppStore.Sync)
            {
                items = store.downloads.Select(d => new Dictionary<string, string>
                {
                    ["url"] = d.url,
                    ["title"] = d.title,
                    ["image"] = d.image,
                    ["parameter1"] = d.type,
                    ["state"] = d.state.ToString(),
                    ["pecent"] = d.percent.ToString(),
                    ["speed"] = d.speed,
                    ["localurl"] = d.localPath
                }).ToList();
            }
            return Data(items);
        }

        // The video files of the local folder by name, each with a poster of the same base name if
        // one lies beside it: {"data":[{videoPath, videoName, imagePath}]}; "{}" when none.
        public string getLocal()
        {
            string folder = AppStore.Setting("VRPLAYER_LOCAL_VIDEOS", Path.Combine(Application.persistentDataPath, "videos"));
            if (!Directory.Exists(folder))
            {
                return Data(new List<Dictionary<string, string>>());
            }
            List<Dictionary<string, string>> items = Directory.GetFiles(folder)
                .Where(f => VideoExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => new Dictionary<string, string>
                {
                    ["videoPath"] = Path.GetFullPath(f),
                    ["videoName"] = Path.GetFileNameWithoutExtension(f),
                    ["imagePath"] = Poster(f)
                }).ToList();
            return Data(items);
        }

        // The launch hands its video over once: the first call gives it, later calls give null.
        public string getPlayUrl()
        {
            AppStore store = AppStore.Current;
            lock (AppStore.Sync)
            {
                string url = store.launchTaken ? null : AppStore.Setting("VRPLAYER_PLAY_URL", null);
                store.launchTaken = true;
                return url;
            }
        }

        public string getAppVersion()
        {
            return AppStore.Setting("VRPLAYER_APP_VERSION", "1.0.0");
        }

        public string getDeviceId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        public string getPlatform()
        {
            return AppStore.Setting("VRPLAYER_APP_PLATFORM", "android");
        }

        // Made once when the app starts.
        public string getSystemSession()
        {
            return session;
        }

        public string getSystemVersion()
        {
            return AppStore.Setting("VRPLAYER_SYSTEM_VERSION", "7.1.1");
        }

        public float getVolumeNow()
        {
            return volume;
        }

        public void setVolume(float value)
        {
            volume = Mathf.Clamp01(value);
        }

        public void initVoice()
        {
        }

        // Nothing is heard here: talking starts and ends with no data.
        public void startTalk()
        {
            UnityPlayer.UnitySendMessage(Receiver, "OnStartTalking", string.Empty);
            UnityPlayer.UnitySendMessage(Receiver, "OnVioceError", "MSP_ERROR_NO_DATA");
        }

        public void initChat(string token)
        {
            chatUser = token;
        }

        // Rooms hold only this user: the token given to initChat, else the device id.
        public void joinRoom(string roomId)
        {
            UnityPlayer.UnitySendMessage(Receiver, "OnJoinRoom", ChatUser());
        }

        public void exitRoom(string roomId)
        {
            UnityPlayer.UnitySendMessage(Receiver, "OnExitRoom", ChatUser());
        }

        // The room holds only the sender, so nobody receives the message.
        public void sendChatMsg(string roomId, string msg)
        {
        }

        string ChatUser()
        {
            return string.IsNullOrEmpty(chatUser) ? getDeviceId() : chatUser;
        }

        // Replaces a record with the same id and puts it first.
        static void AddRecord(Func<AppStore, List<Record>> list, string vid, string name, string imageUrl, string desc, string videoId)
        {
            AppStore store = AppStore.Current;
            lock (AppStore.Sync)
            {
                List<Record> records = list(store);
                records.RemoveAll(r => r.id == vid);
                records.Insert(0, new Record
                {
                    id = vid, videoId = videoId, description = desc, imagePath = imageUrl, isSelect = false,
                    updateTime = AppStore.Now(), videoName = name
                });
            }
            store.Save();
        }

        static string Records(List<Record> records)
        {
            lock (AppStore.Sync)
            {
                return records.Count == 0 ? string.Empty : JsonSerializer.Serialize(new { data = records }, AppStore.Json);
            }
        }

        static string Data(List<Dictionary<string, string>> items)
        {
            return items.Count == 0 ? "{}" : JsonSerializer.Serialize(new { data = items }, AppStore.Json);
        }

        static string Poster(string video)
        {
            string stem = Path.Combine(Path.GetDirectoryName(video), Path.GetFileNameWithoutExtension(video));
            string found = ImageExtensions.Select(e => stem + e).FirstOrDefault(File.Exists);
            return found == null ? string.Empty : Path.GetFullPath(found);
        }
    }
}
