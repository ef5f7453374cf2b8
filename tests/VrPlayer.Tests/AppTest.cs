using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace VrPlayer.Tests
{
    /// <summary>
    /// Base of the tests that run the program from its start against the content server
    /// replacement, which runs in this process on a free port with the sample catalogue.
    /// </summary>
    public abstract class AppTest : EngineTest
    {
        static string server;

        protected static readonly string RepoRoot = FindRoot();

        protected static readonly string ServerLog = Path.Combine(Path.GetTempPath(), "vrplayer-test-server.log");

        protected AppTest()
        {
            if (server == null)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                string catalogue = WriteCatalogue();
                new Thread(() => ContentServer.Program.Main(new[] { port.ToString(), catalogue, ServerLog })) { IsBackground = true }.Start();
                server = "http://127.0.0.1:" + port;
                Thread.Sleep(300);
            }
            Environment.SetEnvironmentVariable("VRPLAYER_SERVER", server);
            Environment.SetEnvironmentVariable("VRPLAYER_PLAY_URL", null);
            Environment.SetEnvironmentVariable("VRPLAYER_CLIP_SECONDS", null);
            Environment.SetEnvironmentVariable("VRPLAYER_VIDEO_SIZE", null);
            GvrViewer.Instance.SetHeadRotation(Quaternion.identity);
        }

        /// <summary>
        /// The sample catalogue with one more 3D channel, "Archive", long enough (85 sets, eleven
        /// pages) to need the page-group arrows; written to a temporary folder with the media.
        /// </summary>
        static string WriteCatalogue()
        {
            string sample = Path.Combine(RepoRoot, "stubs", "ContentServer");
            string folder = Path.Combine(Path.GetTempPath(), "vrplayer-test-catalogue");
            Directory.CreateDirectory(Path.Combine(folder, "media"));
            foreach (string file in Directory.GetFiles(Path.Combine(sample, "media")))
            {
                File.Copy(file, Path.Combine(folder, "media", Path.GetFileName(file)), true);
            }
            JsonObject cat = JsonNode.Parse(File.ReadAllText(Path.Combine(sample, "catalogue.json"))).AsObject();
            JsonArray ids = new JsonArray();
            for (int i = 1; i <= 85; i++)
            {
                string id = (9000 + i).ToString();
                cat["sets"].AsArray().Add(new JsonObject { ["id"] = id, ["name"] = "Archive " + i, ["type"] = "3d",
                    ["post_url"] = new JsonArray("http://cdn.media.example/media/poster.png"), ["videos"] = new JsonArray("2011") });
                ids.Add(id);
            }
            cat["channels"]["3d"].AsArray().Add(new JsonObject { ["id"] = "29", ["name"] = "Archive", ["sets"] = ids });
            string path = Path.Combine(folder, "catalogue.json");
            File.WriteAllText(path, cat.ToJsonString());
            return path;
        }

        static string FindRoot()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "VrPlayer.csproj")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }

        protected static void Boot()
        {
            Program.Boot();
        }

        /// <summary>
        /// A start after the first-use guide, with the home menu's last tab open.
        /// </summary>
        protected static void BootHome()
        {
            PlayerPrefs.SetInt("FirstUseFlag", 1);
            Boot();
            EngineLoop.RunSeconds(1f);
        }

        /// <summary>
        /// Runs each console command as a user would, letting the requests it started come back
        /// before the next; a command that finds nothing to act on fails the test.
        /// </summary>
        protected static void Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                string result = Console(command);
                Assert.False(result.Contains("not found") || result.Contains("nothing happened"), result);
                EngineLoop.RunSeconds(1f);
            }
        }

        protected static string TextAt(string path)
        {
            return Active(path).GetComponent<Text>().text;
        }

        protected static string Console(string command)
        {
            return StandInConsole.Execute(command);
        }

        /// <summary>
        /// An active object by its scene path, or null.
        /// </summary>
        protected static GameObject Active(string path)
        {
            GameObject go = GameObject.Find(path);
            return go != null && go.activeInHierarchy ? go : null;
        }
    }
}
