// Stand-in for the phone app's download service: fetches a video over HTTP into the downloads folder
// (VRPLAYER_DOWNLOADS, default Application.persistentDataPath + "/downloads") and reports progress to
// the player with UnitySendMessage("CachePage", "NativeRequst", url H_U_3D state H_U_3D percent
// H_U_3D speed); state 0 waiting, 1 connected, 2 downloading, 3 done, 4 paused (also after a failure).
// VRPLAYER_DOWNLOAD_RATE (bytes a second of frame time; unset: as fast as the network) slows each
// transfer to that pace on the frame clock, so progress can be followed and runs see the same steps.
// http and https URLs go to VRPLAYER_SERVER when it is set, keeping path and query, as the engine's
// network does.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace AndroidApp
{
    internal static class Downloads
    {
        const string Separator = "H_U_3D";
        static readonly HttpClient client = new HttpClient();

        static string Folder
        {
            get { return AppStore.Setting("VRPLAYER_DOWNLOADS", Path.Combine(Application.persistentDataPath, "downloads")); }
        }

        internal static Download Find(AppStore store, string url)
        {
            lock (AppStore.Sync)
            {
                return store.downloads.Find(d => d.url == url);
            }
        }

        internal static void Start(string url, string title, string image, string vid, int definition, string type, bool isInteraction)
        {
            AppStore store = AppStore.Current;
            Download d = Find(store, url);
            if (d != null)
            {
                // Asked again: a paused one goes on, a running or finished one is only reported.
                if (d.state == 4)
                {
                    Continue(url);
                }
                else
                {
                    Report(d);
                }
                return;
            }
            d = new Download
            {
                url = url, title = title, image = image, vid = vid, definition = definition, type = type,
                isInteraction = isInteraction, state = 0, time = AppStore.Now(),
                localPath = Path.GetFullPath(Path.Combine(Folder, FileName(url)))
            };
            lock (AppStore.Sync)
            {
                store.downloads.Add(d);
            }
            store.Save();
            Report(d);
            Run(store, d);
        }

        internal static void Pause(string url)
        {
            AppStore store = AppStore.Current;
            Download d = Find(store, url);
            lock (AppStore.Sync)
            {
                if (d == null || d.state == 3 || d.state == 4)
                {
                    return;
                }
                d.run++;
                d.cancel?.Cancel();
                d.state = 4;
                d.speed = string.Empty;
                Report(d);
            }
            store.Save();
        }

        internal static void Continue(string url)
        {
            AppStore store = AppStore.Current;
            Download d = Find(store, url);
            lock (AppStore.Sync)
            {
                if (d == null || d.state != 4)
                {
                    return;
                }
                d.state = 0;
                Report(d);
            }
            store.Save();
            Run(store, d);
        }

        static void Run(AppStore store, Download d)
        {
            lock (AppStore.Sync)
            {
                int run = ++d.run;
                CancellationTokenSource cancel = new CancellationTokenSource();
                d.cancel = cancel;
                Task previous = d.transfer;
                // A new run waits for the one it replaces to let go of the file.
                d.transfer = Task.Run(async () =>
                {
                    await previous.ContinueWith(t => { });
                    await Transfer(store, d, run, cancel.Token);
                });
            }
        }

        // Goes on from the part already on disk when the server answers a range, else starts over.
        static async Task Transfer(AppStore store, Download d, int run, CancellationToken token)
        {
            string part = d.localPath + ".part";
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(part));
                long have = File.Exists(part) ? new FileInfo(part).Length : 0;
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, HttpFetch.Redirect(d.url, Environment.GetEnvironmentVariable("VRPLAYER_SERVER")));
                if (have > 0)
                {
                    request.Headers.Range = new System.Net.Http.Headers.RangeHeaderValue(have, null);
                }
                using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token))
                {
                    response.EnsureSuccessStatusCode();
                    bool resumed = response.StatusCode == System.Net.HttpStatusCode.PartialContent;
                    if (!resumed)
                    {
                        have = 0;
                    }
                    long length = response.Content.Headers.ContentLength ?? -1;
                    long total = length < 0 ? 0 : have + length;
                    if (!Update(d, run, 1, have, total, string.Empty))
                    {
                        return;
                    }
                    long rate = long.TryParse(AppStore.Setting("VRPLAYER_DOWNLOAD_RATE", ""), out long r) && r > 0 ? r : 0;
                    using (Stream body = rate > 0 ? new MemoryStream(await response.Content.ReadAsByteArrayAsync(token)) : await response.Content.ReadAsStreamAsync(token))
                    using (FileStream output = new FileStream(part, resumed ? FileMode.Append : FileMode.Create, FileAccess.Write))
                    {
                        byte[] buffer = new byte[81920];
                        int chunk = rate > 0 ? (int)Math.Clamp(rate / 4, 1, buffer.Length) : buffer.Length;
                        Stopwatch watch = Stopwatch.StartNew();
                        Func<double> clock = () => rate > 0 ? Time.time : watch.Elapsed.TotalSeconds;
                        double start = clock(), last = start;
                        long first = have, lastBytes = have;
                        int read;
                        while ((read = await body.ReadAsync(buffer, 0, chunk, token)) > 0)
                        {
                            if (rate > 0)
                            {
                                await FrameClock.Until(start + (double)(have + read - first) / rate, token);
                            }
                            await output.WriteAsync(buffer, 0, read, token);
                            have += read;
                            if (clock() - last >= 0.25)
                            {
                                string speed = Speed((have - lastBytes) / (clock() - last));
                                last = clock();
                                lastBytes = have;
                                if (!Update(d, run, 2, have, total, speed))
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
                lock (AppStore.Sync)
                {
                    if (d.run != run)
                    {
                        return;
                    }
                    File.Move(part, d.localPath, true);
                    d.state = 3;
                    d.percent = 100;
                    d.current = d.total = have;
                    d.speed = string.Empty;
                    Report(d);
                }
                store.Save();
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                // Paused: Pause has already reported it.
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("Download of " + d.url + " failed: " + e.Message);
                lock (AppStore.Sync)
                {
                    if (d.run != run)
                    {
                        return;
                    }
                    d.state = 4;
                    d.speed = string.Empty;
                    Report(d);
                }
                store.Save();
            }
        }

        // Records progress and reports it; false when this run has been paused or replaced.
        static bool Update(Download d, int run, int state, long current, long total, string speed)
        {
            lock (AppStore.Sync)
            {
                if (d.run != run)
                {
                    return false;
                }
                d.state = state;
                d.current = current;
                d.total = total;
                d.percent = total > 0 ? (int)(current * 100 / total) : 0;
                d.speed = speed;
                Report(d);
            }
            return true;
        }

        // Sent under the lock, so messages leave in the order the states change.
        static void Report(Download d)
        {
            lock (AppStore.Sync)
            {
                UnityPlayer.UnitySendMessage("CachePage", "NativeRequst", d.url + Separator + d.state + Separator + d.percent + Separator + d.speed);
            }
        }

        // Shown as it is after the percent, e.g. "20B/s", "512KB/s" or "1.5MB/s".
        static string Speed(double bytesPerSecond)
        {
            return bytesPerSecond >= 1024 * 1024
                ? (bytesPerSecond / (1024 * 1024)).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + "MB/s"
                : bytesPerSecond >= 1024 ? ((long)(bytesPerSecond / 1024)) + "KB/s" : ((long)bytesPerSecond) + "B/s";
        }

        // A hash of the whole URL and the extension of its path, so the query never reaches the name.
        static string FileName(string url)
        {
            string path = Uri.TryCreate(url, UriKind.Absolute, out Uri uri) ? uri.AbsolutePath : url.Split('?', '#')[0];
            byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(url));
            return Convert.ToHexString(hash, 0, 10).ToLowerInvariant() + Path.GetExtension(path);
        }
    }

    // Completes waits on the frame clock: an object kept across scenes checks them each frame, and a
    // wait's continuation runs there, on the main thread. A fresh player (EngineLoop.Reset) drops them.
    internal sealed class FrameClock : MonoBehaviour
    {
        static FrameClock instance;
        static readonly List<KeyValuePair<double, TaskCompletionSource<bool>>> waits = new List<KeyValuePair<double, TaskCompletionSource<bool>>>();

        internal static Task Until(double time, CancellationToken token)
        {
            TaskCompletionSource<bool> done = new TaskCompletionSource<bool>();
            token.Register(() => done.TrySetCanceled());
            lock (waits)
            {
                waits.Add(new KeyValuePair<double, TaskCompletionSource<bool>>(time, done));
            }
            EngineLoop.Post(() =>
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("DownloadClock");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<FrameClock>();
                }
            });
            return done.Task;
        }

        void Update()
        {
            List<TaskCompletionSource<bool>> due = new List<TaskCompletionSource<bool>>();
            lock (waits)
            {
                foreach (KeyValuePair<double, TaskCompletionSource<bool>> wait in waits.ToArray())
                {
                    if (wait.Key <= Time.time + 1e-4)
                    {
                        waits.Remove(wait);
                        due.Add(wait.Value);
                    }
                }
            }
            foreach (TaskCompletionSource<bool> wait in due)
            {
                wait.TrySetResult(true);
            }
        }

        void OnDestroy()
        {
            lock (waits)
            {
                waits.Clear();
            }
        }
    }
}
