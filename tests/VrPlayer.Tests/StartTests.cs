using System.Collections.Generic;
using Galrinex.VrPlayer.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace VrPlayer.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void StartLoadsMainUiWithItsRootsAndHandlers()
        {
            List<string> scenes = new List<string>();
            SceneManager.sceneLoaded += (scene, mode) => scenes.Add(scene.name);
            Boot();

            Assert.Equal(new[] { "Start", "MainUI" }, scenes);
            Assert.Equal("MainUI", SceneManager.GetActiveScene().name);
            Assert.NotNull(Active("UIRoot/WorldRoot"));
            Assert.NotNull(Active("UIRoot/FollowRoot"));
            Assert.NotNull(Object.FindObjectOfType<InputManager>());
            Assert.NotNull(Object.FindObjectOfType<LogOutputHandler>());
        }

        [Fact]
        public void ARequestInFlightShowsLoadingUntilItsReplyArrives()
        {
            Boot();
            NetworkManager network = NetworkManager.Instance;
            EngineLoop.RunSeconds(1f);
            string reply = null;
            network.Request("https://app.vrvideo.example/v1/recommend/unity-index", null, text => reply = text);

            bool loadingSeen = false;
            for (int i = 0; i < 100 && reply == null; i++)
            {
                EngineLoop.Frame();
                loadingSeen |= Active("UIRoot/TraceRoot/LoadingPage(Clone)") != null;
            }
            EngineLoop.RunSeconds(0.5f);

            Assert.True(loadingSeen);
            Assert.Contains("\"resources\"", reply);
            Assert.Null(Active("UIRoot/TraceRoot/LoadingPage(Clone)"));
        }
    }
}
