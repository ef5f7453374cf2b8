using System;
using UnityEngine;
using Xunit;

namespace VrPlayer.Tests
{
    public class CoreTests : EngineTest
    {
        [Fact]
        public void LogUtilShowsOnlyMessagesAtOrAboveTheGate()
        {
            LogLvl saved = LogUtil.logLvl;
            try
            {
                LogUtil.logLvl = LogLvl.LVL_1;
                LogUtil.Log("hidden");
                LogUtil.LogWarning("shown", 1);
                LogUtil.logLvl = LogLvl.LVL_2;
                LogUtil.LogWarning("hidden too");
                LogUtil.LogError("error");
                Assert.Equal(new[] { "Warning: shown,1", "Error: error" }, logs);
            }
            finally
            {
                LogUtil.logLvl = saved;
            }
        }

        [Fact]
        public void SingletonFindsTheSceneInstanceOrCreatesOne()
        {
            InputManager placed = new GameObject("Input").AddComponent<InputManager>();
            Assert.Same(placed, InputManager.Instance);

            UnityEngine.Object.DestroyImmediate(placed.gameObject, false);
            InputManager created = InputManager.Instance;
            Assert.NotSame(placed, created);
            Assert.Equal("InputManager", created.gameObject.name);
        }

        [Fact]
        public void PageDataComesBackInTheOrderItWasAdded()
        {
            AppDataManager queue = AppDataManager.Instance;
            queue.ClearPageData();
            queue.AddPageData(new PageData { pageName = "first" });
            queue.AddPageData(new PageData { pageName = "second" });

            Assert.Equal("first", queue.GetPageData().pageName);
            Assert.Equal("second", queue.GetPageData().pageName);
            Assert.False(queue.HasPageData());
            Assert.Null(queue.GetPageData());
        }

        [Fact]
        public void EscapeReleasedInAFrameReachesOnEscapeClickOnce()
        {
            int clicks = 0;
            Action listener = () => clicks++;
            InputManager.OnEscapeClick += listener;
            try
            {
                InputManager.Instance.ToString();
                Input.PressKey(KeyCode.Escape);
                EngineLoop.Frame();
                Assert.Equal(0, clicks);
                EngineLoop.Frame();
                EngineLoop.Frame();
                Assert.Equal(1, clicks);
            }
            finally
            {
                InputManager.OnEscapeClick -= listener;
            }
        }
    }
}
