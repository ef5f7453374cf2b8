// Stands in for the content API server (/v1/... on the app's *.example hosts), the media CDN and the log service (/logstores/.../track).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace ContentServer
{
    /// <summary>
    /// Usage: ContentServer PORT CATALOGUE.json [LOGFILE]. Routes by path only (the client points
    /// every host here), answers POST and GET alike, and builds each reply from the catalogue.
    /// </summary>
    public static class Program
    {
        static JsonObject cat;
        static string root;
        static string logFile;
        static readonly object logLock = new object();
        static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static int Main(string[] args)
        {
            if (args.Length < 2 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: ContentServer PORT CATALOGUE.json [LOGFILE]");
                return 2;
            }
            string catPath = Path.GetFullPath(args[1]);
            root = Path.GetDirectoryName(catPath);
            logFile = args.Length > 2 ? Path.GetFullPath(args[2]) : Path.Combine(root, "content-server.log");
            cat = JsonNode.Parse(File.ReadAllText(catPath)).AsObject();

            string prefix = "http://127.0.0.1:" + port + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Content server listening on " + prefix);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        static void Handle(HttpListenerContext ctx)
        {
            try
            {
                ctx.Request.InputStream.CopyTo(Stream.Null);
                string[] seg = ctx.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
                if (seg.Length > 0 && seg[0] == "v1")
                {
                    if (Route(seg.Skip(1).ToArray(), out JsonNode data, out int total))
                    {
                        Send(ctx, 200, "application/json; charset=utf-8", Envelope(0, "ok", total, data));
                    }
                    else
                    {
                        Send(ctx, 404, "application/json; charset=utf-8", Envelope(404, "not found", 0, null));
                    }
                }
                else if (seg.Length == 3 && seg[0] == "logstores" && seg[2] == "track")
                {
                    string line = WebUtility.UrlDecode(ctx.Request.Url.Query.TrimStart('?'));
                    line = line.Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
                    lock (logLock)
                    {
                        File.AppendAllText(logFile, line + "\n");
                    }
                    Send(ctx, 200, "text/plain", new byte[0]);
                }
                else
                {
                    ServeFile(ctx);
                }
            }
            catch (ObjectDisposedException)
            {
                // HttpListener already answered (e.g. 411 for a POST without Content-Length).
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(ctx.Request.Url + ": " + e);
                try
                {
                    Send(ctx, 500, "application/json; charset=utf-8", Envelope(500, e.Message, 0, null));
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                ctx.Response.Close();
            }
        }

        /// <summary>
        /// Answers the /v1 path after "v1"; false means 404 (unknown path or id).
        /// </summary>
        static bool Route(string[] s, out JsonNode data, out int total)
        {
            data = null;
            total = 0;
            string a = s.Length > 0 ? s[0] : "";
            string b = s.Length > 1 ? s[1] : "";
            List<JsonNode> list = null;
            if (a == "recommend" && b == "relation" && s.Length >= 3)
            {
                JsonObject set = Find("sets", s[2]);
                if (set == null)
                {
                    return false;
                }
                int n = s.Length > 3 && int.TryParse(s[3], out int k) ? k : 6;
                list = Items("sets").Where(x => Str(x, "id") != s[2]).OrderBy(x => Str(x, "type") == Str(set, "type") ? 0 : 1)
                    .Take(n).Select(x => (JsonNode)SetModel(Str(x, "id"))).ToList();
            }
            else if (a == "recommend" && s.Length == 2)
            {
                if (!(cat["recommend"]?[b] is JsonArray ids))
                {
                    return false;
                }
                JsonArray res = new JsonArray(ids.Select(id => (JsonNode)Resource(id.ToString())).Where(r => r != null).ToArray());
                data = new JsonObject { ["resources"] = res };
                total = res.Count;
                return true;
            }
            else if (a == "channel" && (b == "vrchannel" || b == "3dchannel") && s.Length == 2)
            {
                list = Channels(b == "vrchannel" ? "vr" : "3d").Select(c => (JsonNode)Channel(c)).ToList();
            }
            else if (a == "channel" && b == "child" && s.Length >= 3)
            {
                JsonObject ch = FindChannel(s[2]);
                if (ch == null)
                {
                    return false;
                }
                list = Children(ch).Select(c => (JsonNode)Channel(c)).ToList();
            }
            else if (a == "channel" && b == "videosets" && s.Length >= 5)
            {
                JsonObject owner = FindChannel(s[2]) ?? Find("brands", s[2]);
                if (owner == null || !Page(SetModels(owner), s[3], s[4], out data, out total))
                {
                    return false;
                }
                return true;
            }
            else if (a == "pgc" && b == "list")
            {
                list = Items("brands").Select(x => Brand(x)).ToList();
            }
            else if (a == "subject" && b == "list" && s.Length >= 4)
            {
                return Page(Items("subjects").Select(x => Subject(x)).ToList(), s[2], s[3], out data, out total);
            }
            else if (a == "subject" && b == "detail" && s.Length >= 3)
            {
                JsonObject sub = Find("subjects", s[2]);
                if (sub == null)
                {
                    return false;
                }
                JsonArray sets = new JsonArray(SetModels(sub).ToArray());
                data = new JsonObject { ["videosets"] = sets };
                total = sets.Count;
                return true;
            }
            else if (a == "cinema" && b == "public")
            {
                list = Items("halls").Select(h => Hall(h, false)).ToList();
            }
            else if (a == "cinema" && s.Length >= 2)
            {
                JsonObject hall = Find("halls", b);
                data = hall == null ? null : Hall(hall, true);
                total = 1;
                return data != null;
            }
            else if (a == "videoset" && b == "detail" && s.Length >= 3)
            {
                data = SetModel(s[2]);
                total = 1;
                return data != null;
            }
            else if (a == "videoset" && b == "play" && s.Length >= 3)
            {
                data = Play(s[2]);
                total = 1;
                return data != null;
            }
            if (list == null)
            {
                return false;
            }
            data = new JsonArray(list.ToArray());
            total = list.Count;
            return true;
        }

        /// <summary>
        /// Page numbers count from 1; a page before 1 or past the end is empty, total is the full count.
        /// </summary>
        static bool Page(List<JsonNode> all, string page, string size, out JsonNode data, out int total)
        {
            data = null;
            total = all.Count;
            if (!int.TryParse(page, out int p) || !int.TryParse(size, out int z) || z < 0)
            {
                return false;
            }
            IEnumerable<JsonNode> items = p < 1 ? Enumerable.Empty<JsonNode>() : all.Skip((p - 1) * z).Take(z);
            data = new JsonArray(items.ToArray());
            return true;
        }

        // ---- catalogue lookups ----

        static IEnumerable<JsonObject> Items(string table)
        {
            return (cat[table] as JsonArray ?? new JsonArray()).OfType<JsonObject>();
        }

        static JsonObject Find(string table, string id)
        {
            return Items(table).FirstOrDefault(x => Str(x, "id") == id);
        }

        static string Str(JsonNode node, string key)
        {
            JsonNode v = node?[key];
            return v == null ? "" : v.ToString();
        }

        static IEnumerable<JsonObject> Channels(string kind)
        {
            return (cat["channels"]?[kind] as JsonArray ?? new JsonArray()).OfType<JsonObject>();
        }

        static IEnumerable<JsonObject> Children(JsonObject channel)
        {
            return (channel["children"] as JsonArray ?? new JsonArray()).OfType<JsonObject>();
        }

        static JsonObject FindChannel(string id)
        {
            return Channels("vr").Concat(Channels("3d")).SelectMany(c => new[] { c }.Concat(Children(c)))
                .FirstOrDefault(c => Str(c, "id") == id);
        }

        /// <summary>
        /// The sets of a channel (with those of its sub-channels), brand or subject, known sets only.
        /// </summary>
        static List<JsonNode> SetModels(JsonObject owner)
        {
            IEnumerable<JsonNode> ids = (owner["sets"] as JsonArray ?? new JsonArray()).Concat(Children(owner).SelectMany(c => c["sets"] as JsonArray ?? new JsonArray()));
            return ids.Select(x => x.ToString()).Distinct().Select(id => (JsonNode)SetModel(id)).Where(m => m != null).ToList();
        }

        // ---- reply models: the fields the player reads, named as in src/Galrinex/VrPlayer/Model and VideoData.cs ----

        static JsonObject Channel(JsonObject c)
        {
            return new JsonObject { ["id"] = Str(c, "id"), ["name"] = Str(c, "name") };
        }

        /// <summary>
        /// DetailModel: the catalogue's set with string fields defaulted to "", tags as {title} and
        /// videos as {id}.
        /// </summary>
        static JsonObject SetModel(string id)
        {
            JsonObject src = Find("sets", id);
            if (src == null)
            {
                return null;
            }
            JsonObject m = src.DeepClone().AsObject();
            foreach (string key in new[] { "name", "desc", "description", "director", "actors", "video_time", "type" })
            {
                m[key] = Str(src, key);
            }
            m["numbers"] = src["numbers"]?.GetValue<int>() ?? 0;
            m["post_url"] = src["post_url"]?.DeepClone() ?? new JsonArray();
            m["tags"] = new JsonArray((src["tags"] as JsonArray ?? new JsonArray()).Select(t => t is JsonObject
                ? t.DeepClone() : new JsonObject { ["title"] = t.ToString() }).ToArray());
            List<JsonObject> videos = (src["videos"] as JsonArray ?? new JsonArray()).Select(v => Find("videos", v.ToString())).Where(v => v != null).ToList();
            m["videos"] = new JsonArray(videos.Select(v => (JsonNode)new JsonObject { ["id"] = Str(v, "id") }).ToArray());
            return m;
        }

        /// <summary>
        /// Resource of a recommendation list: media_id is the set id, media the set's DetailModel.
        /// </summary>
        static JsonObject Resource(string setId)
        {
            JsonObject media = SetModel(setId);
            if (media == null)
            {
                return null;
            }
            JsonArray posters = media["post_url"].AsArray();
            return new JsonObject
            {
                ["id"] = setId, ["media_id"] = setId, ["title"] = Str(media, "name"),
                ["image"] = posters.Count > 0 ? posters[0].ToString() : "", ["media"] = media
            };
        }

        /// <summary>
        /// VideoModelData.data (VideoData): missing urls are "" (callers call ToString on each),
        /// definition is the Definition enum as an int (1 = HD by default).
        /// </summary>
        static JsonObject Play(string id)
        {
            JsonObject v = Find("videos", id);
            if (v == null)
            {
                return null;
            }
            JsonObject m = new JsonObject
            {
                ["id"] = Str(v, "id"), ["name"] = Str(v, "name"), ["type"] = Str(v, "type"),
                ["sd_url"] = Str(v, "sd_url"), ["hd_url"] = Str(v, "hd_url"), ["uhd_url"] = Str(v, "uhd_url"),
                ["is_interaction"] = v["is_interaction"]?.GetValue<bool>() ?? false, ["scripts"] = Str(v, "scripts"),
                ["definition"] = v["definition"]?.GetValue<int>() ?? 1
            };
            if (v["ad"] is JsonObject ad)
            {
                m["ad"] = ad.DeepClone();
            }
            return m;
        }

        static JsonNode Brand(JsonObject b)
        {
            List<JsonNode> sets = SetModels(b);
            return new JsonObject
            {
                ["id"] = Str(b, "id"), ["title"] = Str(b, "title"), ["logo"] = Str(b, "logo"),
                ["total"] = sets.Count, ["medias"] = new JsonArray(sets.ToArray())
            };
        }

        static JsonNode Subject(JsonObject s)
        {
            return new JsonObject
            {
                ["id"] = Str(s, "id"), ["title"] = Str(s, "title"), ["sub_title"] = Str(s, "sub_title"), ["image"] = Str(s, "image")
            };
        }

        /// <summary>
        /// HallModel for the list; SingleHallModel (play_url, current_room = the first open room, else
        /// the first) for one hall. Programme start is sent as a numeric string (seconds after midnight).
        /// </summary>
        static JsonNode Hall(JsonObject h, bool single)
        {
            JsonObject m = h.DeepClone().AsObject();
            m.Remove("play_url");
            m.Remove("rooms");
            m["desc"] = Str(h, "desc");
            foreach (JsonObject p in (m["program"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                p["start"] = Str(p, "start");
            }
            if (m["program"] == null)
            {
                m["program"] = new JsonArray();
            }
            if (single)
            {
                List<JsonObject> rooms = (h["rooms"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
                JsonObject room = rooms.FirstOrDefault(r => r["status"]?.GetValue<int>() == 1) ?? rooms.FirstOrDefault();
                m["play_url"] = h["play_url"]?.DeepClone();
                m["current_room"] = room == null ? null : new JsonObject { ["id"] = room["id"]?.DeepClone() };
            }
            return m;
        }

        // ---- output ----

        static byte[] Envelope(int code, string message, int total, JsonNode data)
        {
            JsonObject o = new JsonObject { ["code"] = code, ["message"] = message, ["total"] = total, ["data"] = data };
            return Encoding.UTF8.GetBytes(o.ToJsonString(jsonOptions));
        }

        static void Send(HttpListenerContext ctx, int status, string type, byte[] body)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>
        /// Any other path names a file under the catalogue's folder (the query is ignored).
        /// </summary>
        static void ServeFile(HttpListenerContext ctx)
        {
            string rel = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/');
            string full = Path.GetFullPath(Path.Combine(root, rel));
            if (rel.Length == 0 || !full.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(full))
            {
                Send(ctx, 404, "text/plain", new byte[0]);
                return;
            }
            string type;
            switch (Path.GetExtension(full).ToLowerInvariant())
            {
                case ".png": type = "image/png"; break;
                case ".jpg": case ".jpeg": type = "image/jpeg"; break;
                case ".mp4": type = "video/mp4"; break;
                case ".m3u8": type = "application/vnd.apple.mpegurl"; break;
                case ".json": type = "application/json"; break;
                case ".txt": type = "text/plain; charset=utf-8"; break;
                default: type = "application/octet-stream"; break;
            }
            byte[] bytes = File.ReadAllBytes(full);
            // "Range: bytes=N-" (a resumed download) gets the rest of the file from byte N.
            string range = ctx.Request.Headers["Range"];
            if (range != null && range.StartsWith("bytes=") && range.EndsWith("-")
                && long.TryParse(range.Substring(6, range.Length - 7), out long from) && from < bytes.Length)
            {
                ctx.Response.AddHeader("Content-Range", "bytes " + from + "-" + (bytes.Length - 1) + "/" + bytes.Length);
                Send(ctx, 206, type, bytes.Skip((int)from).ToArray());
                return;
            }
            Send(ctx, 200, type, bytes);
        }
    }
}
