// Stand-in for the phone app's saved data: favourites, watch history and download records in one
// JSON file, app.json, under the app's data folder (VRPLAYER_APP_DATA, default
// Application.persistentDataPath + "/app"). Each data folder has its own store, so a new
// VRPLAYER_DATA is a fresh phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace AndroidApp
{
    // A favourite or a watched video, as the player reads it (LocalRecordModel).
    internal sealed class Record
    {
        public string id;
        public string videoId;
        public string description;
        public string imagePath;
        public bool isSelect;
        public long updateTime;
        public string videoName;
    }

    // A download: what was asked for, how far it got and where the file is.
    internal sealed class Download
    {
        public string url;
        public string title;
        public string image;
        public string vid;
        public int definition;
        public string type;
        public bool isInteraction;
        public int state;
        public int percent;
        public string speed = string.Empty;
        public long current;
        public long total;
        public string localPath;
        public long time;

        // The transfer now running, if any; not saved.
        internal System.Threading.CancellationTokenSource cancel;
        internal System.Threading.Tasks.Task transfer = System.Threading.Tasks.Task.CompletedTask;
        internal int run;
    }

    internal sealed class AppStore
    {
        internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        // Guards every store and its lists: downloads change them from other threads.
        internal static readonly object Sync = new object();
        static readonly Dictionary<string, AppStore> open = new Dictionary<string, AppStore>();

        public List<Record> collect = new List<Record>();
        public List<Record> history = new List<Record>();
        public List<Download> downloads = new List<Download>();

        // The launch's video has been handed over; not saved, so each start of the app hands it over.
        internal bool launchTaken;

        string file;

        internal static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        internal static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        // The store of the current data folder, read from its file the first time.
        internal static AppStore Current
        {
            get
            {
                string folder = Path.GetFullPath(Setting("VRPLAYER_APP_DATA", Path.Combine(Application.persistentDataPath, "app")));
                lock (Sync)
                {
                    if (!open.TryGetValue(folder, out AppStore store))
                    {
                        string file = Path.Combine(folder, "app.json");
                        store = File.Exists(file) ? JsonSerializer.Deserialize<AppStore>(File.ReadAllText(file), Json) : new AppStore();
                        store.file = file;
                        // A transfer does not outlive the app: one cut short is paused.
                        foreach (Download d in store.downloads)
                        {
                            if (d.state != 3)
                            {
                                d.state = 4;
                                d.speed = string.Empty;
                            }
                        }
                        open[folder] = store;
                    }
                    return store;
                }
            }
        }

        internal void Save()
        {
            lock (Sync)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, JsonSerializer.Serialize(this, Json));
            }
        }
    }
}
