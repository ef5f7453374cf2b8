// Stand-in for the Unity engine's WWW, WWWForm and UnityWebRequest: real HTTP through one shared
// HttpClient. Setting VRPLAYER_SERVER (a base such as "http://127.0.0.1:8500"; unset by default)
// sends every http and https request to that base instead, keeping the original path and query, so
// the fixed hosts the code names are never contacted. A file:// URL reads the local file. A failure
// (no connection, no file, a non-2xx status) sets the error and leaves the reply empty. A texture is
// a Texture2D sized from the PNG or JPEG header of the reply (no pixels decoded; other bytes: 2x2).
// Timing, so runs are repeatable: the reply is fetched on a background task, but a request reports
// done only once VRPLAYER_LATENCY seconds of frame time (Time.time; default 0.3) have passed since it
// was made (WWW: created; UnityWebRequest: Send). The first check at or after that moment blocks
// until the real reply is in, so every run sees the request complete at the same frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    // One request in flight, shared by WWW and UnityWebRequest.
    internal sealed class HttpFetch
    {
        static readonly HttpClient client = new HttpClient();

        readonly float readyAt;
        readonly Task task;
        bool done;
        byte[] reply = new byte[0];
        string failure;

        internal HttpFetch(string url, WWWForm form)
        {
            string latency = Environment.GetEnvironmentVariable("VRPLAYER_LATENCY");
            float seconds;
            if (!float.TryParse(latency, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
            {
                seconds = 0.3f;
            }
            readyAt = Time.time + seconds;
            string target = Redirect(url, Environment.GetEnvironmentVariable("VRPLAYER_SERVER"));
            HttpContent content = form == null ? null : new FormUrlEncodedContent(form.fields);
            task = Task.Run(() => Fetch(target, content));
        }

        internal bool isDone
        {
            get
            {
                if (!done && Time.time + 1e-4f >= readyAt)
                {
                    task.GetAwaiter().GetResult();
                    done = true;
                }
                return done;
            }
        }

        // The reply once done without error; empty otherwise.
        internal byte[] bytes
        {
            get { return isDone && failure == null ? reply : new byte[0]; }
        }

        internal string error
        {
            get { return isDone ? failure : null; }
        }

        internal string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        internal Texture2D texture
        {
            get
            {
                int width, height;
                byte[] data = bytes;
                if (!PngSize(data, out width, out height) && !JpegSize(data, out width, out height))
                {
                    width = 2;
                    height = 2;
                }
                return new Texture2D(width, height) { name = string.Empty };
            }
        }

        async Task Fetch(string url, HttpContent content)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    reply = await File.ReadAllBytesAsync(Uri.UnescapeDataString(url.Substring(7)));
                    return;
                }
                using (HttpResponseMessage response = content == null
                    ? await client.GetAsync(url)
                    : await client.PostAsync(url, content))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                        return;
                    }
                    reply = await response.Content.ReadAsByteArrayAsync();
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }

        // Points an http or https URL at the server setting, keeping path and query.
        internal static string Redirect(string url, string server)
        {
            int scheme = url == null ? -1 : url.IndexOf("://", StringComparison.Ordinal);
            if (string.IsNullOrEmpty(server) || scheme < 0)
            {
                return url;
            }
            string name = url.Substring(0, scheme).ToLowerInvariant();
            if (name != "http" && name != "https")
            {
                return url;
            }
            int rest = url.IndexOfAny(new[] { '/', '?', '#' }, scheme + 3);
            string pathAndQuery = rest < 0 ? "/" : url.Substring(rest);
            return server.TrimEnd('/') + (pathAndQuery.StartsWith("/") ? "" : "/") + pathAndQuery;
        }

        // Width and height are the first two big-endian ints of the IHDR chunk.
        static bool PngSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(signature))
            {
                return false;
            }
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }

        // Walks the JPEG segments up to the first start-of-frame marker, which holds the size.
        static bool JpegSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
            {
                return false;
            }
            int pos = 2;
            while (pos + 3 < data.Length && data[pos] == 0xFF)
            {
                byte marker = data[pos + 1];
                if (marker == 0xFF)
                {
                    pos++;
                    continue;
                }
                if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                {
                    pos += 2;
                    continue;
                }
                if (marker == 0xD9 || marker == 0xDA)
                {
                    return false;
                }
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    if (pos + 8 >= data.Length)
                    {
                        return false;
                    }
                    height = (data[pos + 5] << 8) | data[pos + 6];
                    width = (data[pos + 7] << 8) | data[pos + 8];
                    return true;
                }
                pos += 2 + ((data[pos + 2] << 8) | data[pos + 3]);
            }
            return false;
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    // On failure isDone still becomes true, with empty text, as the engine's WWW does.
    public class WWW : CustomYieldInstruction
    {
        readonly HttpFetch fetch;

        public WWW(string url)
        {
            fetch = new HttpFetch(url, null);
        }

        // Posts the form's fields, URL-encoded.
        public WWW(string url, WWWForm form)
        {
            fetch = new HttpFetch(url, form);
        }

        public bool isDone
        {
            get { return fetch.isDone; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public string text
        {
            get { return fetch.text; }
        }

        public string error
        {
            get { return fetch.error; }
        }

        // A new texture on each access, as in the engine.
        public Texture2D texture
        {
            get { return fetch.texture; }
        }

        // Spaces become '+', everything but letters, digits and -_.!*() becomes %xx of its UTF-8 bytes.
        public static string EscapeURL(string s)
        {
            return System.Web.HttpUtility.UrlEncode(s);
        }
    }
}

namespace UnityEngine.Experimental.Networking
{
    public class DownloadHandler
    {
        internal HttpFetch fetch;

        public string text
        {
            get { return fetch == null ? string.Empty : fetch.text; }
        }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D tex;

        public Texture2D texture
        {
            get
            {
                if (tex == null && fetch != null && fetch.isDone)
                {
                    tex = fetch.texture;
                }
                return tex;
            }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        sealed class SendOperation : AsyncOperation
        {
            internal HttpFetch fetch;

            public override bool isDone
            {
                get { return fetch.isDone; }
            }
        }

        readonly string url;
        readonly WWWForm form;
        HttpFetch fetch;

        UnityWebRequest(string url, WWWForm form, DownloadHandler handler)
        {
            this.url = url;
            this.form = form;
            downloadHandler = handler;
        }

        public DownloadHandler downloadHandler { get; private set; }

        public bool isError
        {
            get { return error != null; }
        }

        public string error
        {
            get { return fetch == null ? null : fetch.error; }
        }

        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, null, new DownloadHandlerTexture());
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, formData, new DownloadHandler());
        }

        // Starts the request; the clock of VRPLAYER_LATENCY runs from here.
        public AsyncOperation Send()
        {
            fetch = new HttpFetch(url, form);
            downloadHandler.fetch = fetch;
            return new SendOperation { fetch = fetch };
        }

        public void Dispose()
        {
        }
    }
}
