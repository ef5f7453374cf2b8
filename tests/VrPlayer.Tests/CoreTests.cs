/*
 * Unit checks of two shared helpers: the LogUtil level gate, read through the captured logs, and
 * the singleton lookup behind InputManager.Instance.
 */
using UnityEngine;
using Xunit;

namespace VrPlayer.Tests
{
    public class CoreTests : EngineTest
    {
        [Fact]
        public void LogUtilShowsOnlyMessagesAtOrAboveTheGate()
        {
            LogUtil.logLvl = LogLvl.LVL_1;
            LogUtil.Log("hidden");
            // At LVL_1 a plain Log is dropped but a warning passes, its extra argument joined
            // after a comma; LVL_2 then drops warnings too.
            LogUtil.LogWarning("shown", 1);
            LogUtil.logLvl = LogLvl.LVL_2;
            LogUtil.LogWarning("hidden too");
            LogUtil.LogError("error");
            Assert.Equal(new[] { "Warning: shown,1", "Error: error" }, logs);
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
    }
}
