/*
 * Tests the Cinema scene end to end. Each test starts a clip of a chosen length with PlayConcert,
 * then drives the panel through console commands (click, set, enter, gaze) and advances time with
 * EngineLoop.RunSeconds. Assertions read the live MediaPlayer, the device volume, the head
 * transform, panel CanvasGroups and the active scene. The waits are chosen to fall on either side
 * of the one-second gaze unlock, the panel fade and the clip's end.
 */
using System;
using Galrinex.VrPlayer.Device;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace VrPlayer.Tests
{
    public class CinemaTests : PlaybackTest
    {
        /// <summary>
        /// Instantiated prefabs carry "(Clone)" in their names, so paths must include it; Panel
        /// nests under Page, while the unlock button sits directly on Page.
        /// </summary>
        const string Page = "UIRoot/WorldRoot/PlayerCinemaPage(Clone)/";
        const string Panel = Page + "PlayerCinemaPanel/";

        static MediaPlayer Player
        {
            get { return MediaPlayerManager.MediaPlayer; }
        }

        /// <summary>
        /// Plays the 3D hot pick "Stage Concert" from its card, which opens the Cinema scene.
        /// </summary>
        static void PlayConcert(string clipSeconds)
        {
            // Set before PlayHot so the clip started there runs this many seconds; the tests pick
            // 30, 40 or 4 to suit their waits.
            Environment.SetEnvironmentVariable("VRPLAYER_CLIP_SECONDS", clipSeconds);
            PlayHot(2);
            EngineLoop.RunSeconds(2f);
            Assert.Equal("Cinema", SceneManager.GetActiveScene().name);
            Assert.True(Player.Control.IsPlaying());
        }

        static CanvasGroup Group(string panel)
        {
            return Active(Panel + panel).GetComponent<CanvasGroup>();
        }

        [Fact]
        public void TheCinemaPlaysPausesMutesSwitchesQualityAndHallThenGoesBack()
        {
            PlayConcert("30");
            Console("click " + Panel + "BottomPanel/btnPlay");
            Assert.True(Player.Control.IsPaused());
            Console("click " + Panel + "BottomPanel/btnPlay");
            Assert.True(Player.Control.IsPlaying());

            Console("click " + Panel + "RightPanel/btnVolOn");
            Assert.True(Player.Control.IsMuted());
            // Setting the slider to 0.8 clears the mute and reaches the device volume; the 3 is
            // the number of decimal places compared.
            Console("set " + Panel + "RightPanel/sliderVolBar 0.8");
            Assert.False(Player.Control.IsMuted());
            Assert.Equal(0.8f, BaseDevice.GetDevice().GetVolumeNow(), 3);

            Console("click " + Panel + "LeftPanel/toggleGroup/toggleSd");
            // Half a second lets the switch take effect; the texture name then ends with the sd
            // URL's query, q=sd.
            EngineLoop.RunSeconds(0.5f);
            Assert.False(Active(Panel + "LeftPanel/toggleGroup/toggleHd").GetComponent<Toggle>().isOn);
            Assert.EndsWith("q=sd", Player.TextureProducer.GetTexture().name);

            Console("click " + Panel + "RightPanel/btnShowScene");
            Assert.Null(Active("CompleteCinema/Cinema"));
            Console("click " + Panel + "RightPanel/btnShowScene");
            Assert.NotNull(Active("CompleteCinema/Cinema"));

            Console("click " + Panel + "LeftPanel/btnBack");
            EngineLoop.RunSeconds(1f);
            Assert.Equal("MainUI", SceneManager.GetActiveScene().name);
            Assert.NotNull(Active("UIRoot/WorldRoot/HotPage(Clone)/HotItem2"));
        }

        [Fact]
        public void LockingTheViewSwapsFollowForGazeUntilASecondsGazeOnTheUnlockButton()
        {
            PlayConcert("30");
            Transform head = BaseVRModule.SetupVRModule().HeadObj;
            // The head is turned to yaw 40 before locking, so a yaw still at 0 afterwards shows
            // the lock holds the view against the viewer's rotation.
            GvrViewer.Instance.SetHeadRotation(Quaternion.Euler(0f, 40f, 0f));
            // A second press shows the gaze page again: still one second of gaze to unlock.
            Console("click " + Panel + "LeftPanel/BtnLockView");
            Console("click " + Panel + "LeftPanel/BtnLockView");
            EngineLoop.RunSeconds(0.1f);
            Assert.Equal(0f, head.localEulerAngles.y, 1);
            Assert.NotNull(Active("UIRoot/WorldRoot/GazePage(Clone)/GazeCircle"));
            Assert.Null(Active("UIRoot/FollowRoot/FollowPage(Clone)"));

            Console("gaze CompleteCinema/LeftScreen 0 0");
            Assert.Null(Active("UIRoot/WorldRoot/GazePage(Clone)/GazeCircle"));
            Console("gaze " + Page + "BtnUnlockView 0 0");
            // Half a second of gaze leaves the unlock button up; another 0.6 s, 1.1 s in all,
            // passes one second, and unlocking restores the follow page and the head's 40-degree
            // yaw.
            EngineLoop.RunSeconds(0.5f);
            Assert.NotNull(Active(Page + "BtnUnlockView"));
            EngineLoop.RunSeconds(0.6f);
            Assert.Null(Active(Page + "BtnUnlockView"));
            Assert.Null(Active("UIRoot/WorldRoot/GazePage(Clone)"));
            Assert.NotNull(Active("UIRoot/FollowRoot/FollowPage(Clone)/BtnRecenter"));
            Assert.Equal(40f, head.localEulerAngles.y, 1);
        }

        [Fact]
        public void AGazeClickOnTheSeekBarSeeksToTheGazedPoint()
        {
            PlayConcert("40");
            Console("enter " + Panel + "BottomPanel/sliderVideoSeekBar");
            // Gazing at x = 200 moves the readout to 00:00:30 before any click; the click then
            // seeks there, allowed to land up to 100 ms past 30000 ms.
            Console("gaze " + Panel + "BottomPanel/sliderVideoSeekBar 200 0");
            Assert.Equal("00:00:30", TextAt(Panel + "BottomPanel/sliderVideoSeekBar/sliderBg/currentValue"));

            Console("click " + Panel + "BottomPanel/sliderVideoSeekBar");

            Assert.InRange(Player.Control.GetCurrentTimeMs(), 30000f, 30100f);
        }

        [Fact]
        public void PanelsFadeSevenSecondsAfterTheGazeLeavesAndTheInnerTargetBringsOneBack()
        {
            PlayConcert("30");
            Console("enter " + Panel + "RaycastTargets/LeftOuterRaycastTarget");
            // Six seconds is before the fade and 8.5 seconds after it; faded panels stop blocking
            // raycasts, so the console reports the back click as blocked.
            EngineLoop.RunSeconds(6f);
            Assert.Equal(1f, Group("LeftPanel").alpha);
            EngineLoop.RunSeconds(2.5f);
            foreach (string panel in new[] { "LeftPanel", "RightPanel", "BottomPanel" })
            {
                Assert.Equal(0f, Group(panel).alpha);
                Assert.False(Group(panel).blocksRaycasts);
            }
            Assert.Contains("blocks raycasts", Console("click " + Panel + "LeftPanel/btnBack"));

            Console("enter " + Panel + "RaycastTargets/LeftInnerRaycastTarget");
            // The inner target brings back only its own side: after 1.2 seconds the left panel is
            // opaque while the bottom one stays faded.
            EngineLoop.RunSeconds(1.2f);
            Assert.Equal(1f, Group("LeftPanel").alpha);
            Assert.Equal(0f, Group("BottomPanel").alpha);
        }

        [Fact]
        public void AStalledClockShowsTheLoadingPanelAndTheEndOfTheVideoLeavesTheScene()
        {
            PlayConcert("4");
            Stall();
            EngineLoop.RunSeconds(0.5f);
            Assert.NotNull(Active(Panel + "LoadingPanel/OneselfLoadingPanel"));
            Player.Play();
            EngineLoop.RunSeconds(0.5f);
            Assert.Null(Active(Panel + "LoadingPanel"));

            // With the 4-second clip, 4.5 more seconds run past its end, after which the app is
            // back in MainUI.
            EngineLoop.RunSeconds(4.5f);
            Assert.Equal("MainUI", SceneManager.GetActiveScene().name);
        }
    }
}
