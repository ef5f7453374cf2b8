using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Galrinex.VrPlayer.Internal;
using UnityEngine;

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

        protected AppTest()
        {
            if (server == null)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                string catalogue = Path.Combine(RepoRoot, "stubs", "ContentServer", "catalogue.json");
                string log = Path.Combine(Path.GetTempPath(), "vrplayer-test-server.log");
                new Thread(() => ContentServer.Program.Main(new[] { port.ToString(), catalogue, log })) { IsBackground = true }.Start();
                server = "http://127.0.0.1:" + port;
                Thread.Sleep(300);
            }
            Environment.SetEnvironmentVariable("VRPLAYER_SERVER", server);
            InputManager.OnEscapeClick = null;
            UIManager.HideAll();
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
