using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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
            ResetStatics();
            dataDir = Path.Combine(Path.GetTempPath(), "vrplayer-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("VRPLAYER_DATA", dataDir);
            Application.logMessageReceived += OnLog;
        }

        static Dictionary<FieldInfo, object> initialStatics;

        /// <summary>
        /// The program's static state (AppConst, page and manager statics, event handlers) back to
        /// how a fresh process starts it: the values seen before the first test, collections empty.
        /// </summary>
        static void ResetStatics()
        {
            if (initialStatics == null)
            {
                initialStatics = new Dictionary<FieldInfo, object>();
                foreach (Type type in typeof(AppConst).Assembly.GetTypes())
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!type.ContainsGenericParameters && !field.IsLiteral && !field.IsInitOnly)
                        {
                            initialStatics[field] = field.GetValue(null);
                        }
                    }
                }
            }
            foreach (KeyValuePair<FieldInfo, object> pair in initialStatics)
            {
                object value = pair.Value;
                pair.Key.SetValue(null, value is System.Collections.ICollection ? Activator.CreateInstance(value.GetType()) : value);
            }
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
