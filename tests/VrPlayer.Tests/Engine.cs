using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VrPlayer.Tests
{
    /// <summary>
    /// Base of every test: a fresh engine stand-in with its own data folder, and the log lines seen.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string dataDir;
        protected readonly List<string> logs = new List<string>();

        protected EngineTest()
        {
            EngineLoop.Reset();
            dataDir = Path.Combine(Path.GetTempPath(), "vrplayer-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("VRPLAYER_DATA", dataDir);
            Application.logMessageReceived += OnLog;
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            logs.Add(type + ": " + condition);
        }

        public virtual void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            EngineLoop.Reset();
            if (Directory.Exists(dataDir))
            {
                Directory.Delete(dataDir, true);
            }
        }
    }
}
