/*
 * Boots the app from the Start scene and checks what MainUI sets up: the UI roots, the input and
 * log handlers, and the loading tips while a network request waits. The last two tests compare a
 * first start, where Boot shows the guide, with BootHome, which starts past it. Follow and Hot
 * prefix the guide and hot-list paths.
 */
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
            // Subscribed before Boot so both scene loads are recorded in order.
            SceneManager.sceneLoaded += (scene, mode) => scenes.Add(scene.name);
            Boot();

            Assert.Equal(new[] { "Start", "MainUI" }, scenes);
            Assert.Equal("MainUI", SceneManager.GetActiveScene().name);
            Assert.NotNull(Active("UIRoot/WorldRoot"));
            Assert.NotNull(Active("UIRoot/FollowRoot"));
            Assert.NotNull(Object.FindObjectOfType(typeof(InputManager)));
            Assert.NotNull(Object.FindObjectOfType(typeof(LogOutputHandler)));
        }

        [Fact]
        public void ARequestInFlightShowsTheLoadingTipsUntilItsReplyArrives()
        {
            Boot();
            NetworkManager network = NetworkManager.Instance;
            EngineLoop.RunSeconds(1f);
            string reply = null;
            // The latency is set only around the Request call and is cleared in finally even if it
            // throws, so the delay is the one in effect when the request starts.
            System.Environment.SetEnvironmentVariable("VRPLAYER_LATENCY", "1.2");
            try
            {
                network.Request("https://app.vrvideo.example/v1/recommend/unity-index", null, text => reply = text);
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("VRPLAYER_LATENCY", null);
            }

            HashSet<string> tips = new HashSet<string>();
            // Up to 100 frames are stepped, stopping once the reply callback runs, and each
            // distinct tip text seen is kept.
            for (int i = 0; i < 100 && reply == null; i++)
            {
                EngineLoop.Frame();
                GameObject tip = Active("UIRoot/TraceRoot/LoadingPage(Clone)/Panel/TxtLoadingTip");
                if (tip != null)
                {
                    tips.Add(tip.GetComponent<Text>().text);
                }
            }
            EngineLoop.RunSeconds(0.5f);

            // The two tips differ only in their count of trailing dots, so the text changes while
            // the request waits.
            Assert.Contains("玩命加载中，请稍后.", tips);
            Assert.Contains("玩命加载中，请稍后..", tips);
            Assert.Contains("\"resources\"", reply);
            // Half a second after the reply, the loading page is gone.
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

            // Recenter closes the first guide page before the two play steps.
            Console("click " + Follow + "BtnRecenter");
            Assert.Null(Active(Follow + "Guide"));
            Console("click " + Follow + "Guide1/BtnPlay");
            Console("click " + Follow + "Guide2/BtnPlay");
            EngineLoop.RunSeconds(1f);

            // Walking the guide stores the first-use flag and leaves the hot tab selected.
            Assert.True(PlayerPrefs.HasKey("FirstUseFlag"));
            Assert.True(Active("UIRoot/WorldRoot/HomeMenu(Clone)/GridGroup/HotBtn").GetComponent<Toggle>().isOn);
            // Gaze enters the first hot item before its name and cover are read.
            Console("enter " + Hot + "HotItem0");
            Assert.Equal("Alpine Dawn", TextAt(Hot + "HotItem0/Image/Image (1)/TxtName"));
            Assert.Equal(4, Active(Hot + "HotItem0/Img").GetComponent<RawImage>().texture.width);
        }

        [Fact]
        public void ASecondStartSkipsTheGuide()
        {
            BootHome();

            Assert.Null(Active(Follow + "Guide"));
            // Without the guide, the hot list is filled to at least seven items.
            Assert.NotNull(Active(Hot + "HotItem6"));
        }
    }
}
