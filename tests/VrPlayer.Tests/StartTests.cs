using System.Collections.Generic;
using Galrinex.VrPlayer.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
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

        const string Follow = "UIRoot/FollowRoot/FollowPage(Clone)/";
        const string Hot = "UIRoot/WorldRoot/HotPage(Clone)/";

        [Fact]
        public void FirstUseWalksTheGuideThenOpensTheHotTabWithTheServersPicks()
        {
            Boot();
            Assert.NotNull(Active(Follow + "Guide"));
            Assert.Null(Active("UIRoot/WorldRoot/HomeMenu(Clone)"));

            Console("click " + Follow + "BtnRecenter");
            Assert.Null(Active(Follow + "Guide"));
            Console("click " + Follow + "Guide1/BtnPlay");
            Console("click " + Follow + "Guide2/BtnPlay");
            EngineLoop.RunSeconds(1f);

            Assert.True(PlayerPrefs.HasKey("FirstUseFlag"));
            Assert.True(Active("UIRoot/WorldRoot/HomeMenu(Clone)/GridGroup/HotBtn").GetComponent<Toggle>().isOn);
            Console("enter " + Hot + "HotItem0");
            Assert.Equal("Alpine Dawn", Active(Hot + "HotItem0/Image/Image (1)/TxtName").GetComponent<Text>().text);
            Assert.Equal(4, Active(Hot + "HotItem0/Img").GetComponent<RawImage>().texture.width);
        }

        [Fact]
        public void ASecondStartSkipsTheGuide()
        {
            PlayerPrefs.SetInt("FirstUseFlag", 1);
            Boot();
            EngineLoop.RunSeconds(1f);

            Assert.Null(Active(Follow + "Guide"));
            Assert.NotNull(Active(Hot + "HotItem6"));
        }
    }
}
