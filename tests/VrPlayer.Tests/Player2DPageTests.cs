/*
 * Drives the phone playback page end to end through console commands, then checks the active
 * scene, the active objects, the clip and the head transform. Each test starts either through
 * Launch, which sets the play URL environment variable and boots, or through the inherited Play
 * helpers. Most tests then wait with Until or advance time with EngineLoop.RunSeconds before
 * asserting. Several tests leave the page for MainUI, checked by the active scene name, so they
 * depend on the page's own back and end-of-clip handling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace VrPlayer.Tests
{
    public class Player2DPageTests : PlaybackTest
    {
        /// <summary>
        /// The button, slider and label paths under the bottom bar are built on this prefix, so
        /// renaming BottomBar breaks them together.
        /// </summary>
        const string Bar = P2 + "BottomBar/";

        [Fact]
        public void AVideoThePhoneAppLaunchesWithPlaysOnThePhonePageAndBackGoesOnToMainUi()
        {
            Launch("http://cdn.media.example/media/sample.mp4?v=launch");
            Assert.Contains("v=launch", Clip);
            Assert.NotNull(Active(Bar + "BtnPause"));
            // The launched clip plays with VR mode off, which the headset button test later turns
            // on.
            Assert.False(BaseVRModule.SetupVRModule().IsVRMode());

            Assert.True(Until(() => Active(R2) != null));
            // A launched video has no set, so its related list is not found: no list, no loading left.
            EngineLoop.RunSeconds(1f);
            Assert.Null(Active("UIRoot/TraceRoot/LoadingPage(Clone)"));
            // No log line may start with Exception while the page waits on a list it cannot find.
            Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
            Console("click " + R2 + "buttonBar/btnBack");

            // Until returns whether its condition came true; the page's back button must end in
            // MainUI.
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "MainUI"));
        }

        [Fact]
        public void TheBackKeyOnALaunchedVideoGoesOnToMainUi()
        {
            Launch("http://cdn.media.example/media/sample.mp4?v=launch");
            Console("key Escape");

            Assert.True(Until(() => SceneManager.GetActiveScene().name == "MainUI"));
        }

        [Fact]
        public void ALaunchedLocalFileChangesProjectionAndBacksOutToMainUiAtItsEnd()
        {
            Launch("/videos/launch.mp4");
            Dropdown types = Get<Dropdown>(P2 + "TopBar/Bg/Type/DropdownVideoType");
            // The six projection choices in this order; index 5, the last, is the choice that
            // brings up Common2DPlayer below.
            Assert.Equal(new[] { "全景", "左右360", "上下360", "左右180", "上下180", "原片" }, types.options.Select(o => o.text));

            Console("set " + P2 + "TopBar/Bg/Type/DropdownVideoType 5");
            // The short wait lets the projection switch take effect before the player object is
            // looked up.
            EngineLoop.RunSeconds(0.3f);
            Assert.NotNull(Active("MediaPlayers/Common2DPlayer"));

            // With no further input the local clip plays to its end and the page backs out by
            // itself, leaving no recommend page active.
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "MainUI"));
            Assert.Null(Active(R2));
        }

        /// <summary>
        /// The phone app's launch with a video, the guide already seen.
        /// </summary>
        static void Launch(string url)
        {
            // A stored flag of 1 keeps the first-use guide from showing and pausing playback.
            PlayerPrefs.SetInt("2DPlayerFirstUseFlag", 1);
            Environment.SetEnvironmentVariable("VRPLAYER_PLAY_URL", url);
            Boot();
            // Boot returns before the clip is set, so this waits until Clip is non-empty.
            Assert.True(Until(() => Clip != ""));
        }

        [Fact]
        public void WithTheGyroOffADragTurnsTheViewWithinItsPitchLimitAndWithItOnDoesNothing()
        {
            Launch("/videos/launch.mp4");
            Transform head = BaseVRModule.SetupVRModule().HeadObj;
            Console("drag 100 0");
            Assert.Equal(0f, head.eulerAngles.y, 1);

            Console("click " + Bar + "BtnSlide");
            // A tenth of 100 pixels, times 1134 / 1920 screen pixels, aimed at; 0.4 of it in a frame.
            Console("drag 100 0");
            // Worked: 100 / 10 = 10, × 1134 / 1920 ≈ 5.906, × 0.4 ≈ 2.3625, so one drag turns the
            // yaw by −2.36 to two places; DeltaAngle maps the 0–360 Euler value to a signed angle.
            Assert.Equal(-2.36f, Mathf.DeltaAngle(0f, head.eulerAngles.y), 2);
            for (int i = 0; i < 20; i++)
            {
                Console("drag 0 3000");
            }
            // Twenty downward drags of 3000 pixels go far past the limit, so the pitch must stay
            // clamped between 84 and 85.01 degrees.
            Assert.InRange(head.eulerAngles.x, 84f, 85.01f);

            Console("click " + Bar + "BtnGyro");
            Quaternion view = head.rotation;
            Console("drag 100 0");
            Assert.Equal(view, head.rotation);
        }

        [Fact]
        public void AViewTurnedUpGoesOnFromWhereItIsAfterTheNextVideoLoads()
        {
            Launch("/videos/launch.mp4");
            Transform head = BaseVRModule.SetupVRModule().HeadObj;
            Console("click " + Bar + "BtnSlide");
            for (int i = 0; i < 10; i++)
            {
                Console("drag 0 -300");
            }
            // DeltaAngle turns an Euler x such as 350 into −10, so upward drags read as negative
            // pitch.
            float pitch = Mathf.DeltaAngle(0f, head.eulerAngles.x);
            Assert.True(pitch < -10f);

            // As each load of the VRPlayer scene does.
            head.parent.GetComponent<DragScreenView>().Refresh();
            // A one-pixel sideways drag forces a view update after Refresh; the pitch must survive
            // it to the nearest degree rather than reset to level.
            Console("drag 1 0");

            Assert.Equal(pitch, Mathf.DeltaAngle(0f, head.eulerAngles.x), 0);
        }

        [Fact]
        public void APinchZoomsTheCameraTheViewerSeesThroughBetween25And100Degrees()
        {
            Launch("/videos/launch.mp4");
            Camera camera = BaseVRModule.SetupVRModule().HeadObj.GetComponent<Camera>();
            // Console returns the command's report; the first small pinch reports a field of view
            // of 46 at level pitch and yaw.
            Assert.StartsWith("pinched: view pitch 0, yaw 0, field of view 46", Console("pinch 100"));
            for (int i = 0; i < 20; i++)
            {
                Console("pinch 1000");
            }
            // Repeated wide pinches stop at the 25-degree floor, and repeated reverse pinches
            // below stop at the 100-degree ceiling.
            Assert.InRange(camera.fieldOfView, 25f, 25.1f);
            for (int i = 0; i < 20; i++)
            {
                Console("pinch -400");
            }
            Assert.InRange(camera.fieldOfView, 99.9f, 100f);
        }

        [Fact]
        public void AnAdvertOfTheVideosTypePlaysFirstThenTheVideo()
        {
            // Launched(true) gives a video that an advert clip precedes; while the advert plays,
            // no bottom bar is active.
            Play(Launched(true));
            Assert.Contains("v=ad9001", Clip);
            Assert.Null(Active(P2 + "BottomBar"));

            // The main clip follows in hd once the advert ends, and the bottom bar returns.
            Assert.True(Until(() => Clip.Contains("v=2003&q=hd")));
            Assert.NotNull(Active(Bar + "BtnPause"));
        }

        [Fact]
        public void PlayPauseAndTheSeekSliderMoveTheClipAndItsTimeLabels()
        {
            Play(Launched());
            Console("click " + Bar + "BtnPause");
            Assert.False(Playing());

            Console("set " + Bar + "SliderProgress 0.5");
            EngineLoop.RunSeconds(0.1f);
            // Worked: half of the 3000 ms clip is 1500 ms; the current label shows 00:00:01,
            // dropping the half second, and the total shows 00:00:03.
            Assert.Equal(1500f, Now, 0);
            Assert.Equal("00:00:01", Get<Text>(Bar + "TxtCurrentTime").text);
            Assert.Equal("00:00:03", Get<Text>(Bar + "TxtTotalTime").text);

            Console("click " + Bar + "BtnPlay");
            Assert.True(Playing());
            Assert.NotNull(Active(Bar + "BtnPause"));
        }

        [Fact]
        public void TheQualityDropdownReloadsTheVideoAtTheSamePosition()
        {
            Play(Launched());
            EngineLoop.RunSeconds(1f);
            float at = Now;

            Console("set " + P2 + "TopBar/Bg/Definition/DropdownDefinition 0");

            Assert.True(Until(() => Clip.Contains("v=2003&q=sd")));
            // The sd reload must resume within 100 ms after the position the hd clip had reached.
            Assert.InRange(Now, at, at + 100f);
        }

        [Fact]
        public void TheProjectionDropdownSwitchesTheProjectionOfALocalVideo()
        {
            Play(Local("Common2D"));
            Assert.NotNull(Active("MediaPlayers/Common2DPlayer"));

            Console("set " + P2 + "TopBar/Bg/Type/DropdownVideoType 0");
            EngineLoop.RunSeconds(0.3f);

            Assert.Null(Active("MediaPlayers/Common2DPlayer"));
            // The panorama sphere must show the same texture object the player produces, so the
            // switch keeps the running player's output.
            Assert.Same(MediaPlayerManager.MediaPlayer.TextureProducer.GetTexture(), Active("MediaPlayers/PanoramaPlayer").GetComponent<MeshRenderer>().material.mainTexture);
            Assert.NotNull(Active(P2));

            // Back to flat, then a stereo projection, which only the headset shows.
            Console("set " + P2 + "TopBar/Bg/Type/DropdownVideoType 5");
            EngineLoop.RunSeconds(0.3f);
            Assert.NotNull(Active("MediaPlayers/Common2DPlayer"));
            Console("set " + P2 + "TopBar/Bg/Type/DropdownVideoType 1");
            // The longer wait covers the page change a stereo projection brings, after which the
            // P2 path is gone and the P3 path and right-eye player are active.
            EngineLoop.RunSeconds(0.5f);

            Assert.Null(Active(P2));
            Assert.NotNull(Active(P3));
            Assert.NotNull(Active("MediaPlayers/LeftRight360Player/RightEye"));
        }

        [Fact]
        public void AStallOnThePhonePageCountsAsAnInterruption()
        {
            // The statistics model must exist before playback so the stall below is counted on it.
            AppConst.statisticsData = new StatisticsModel(Launched());
            Play(Launched());
            EngineLoop.RunSeconds(0.5f);
            // The baseline is read after startup loading, so only the stall adds to the count, by
            // exactly one.
            int before = AppConst.statisticsData.loading_number;
            Stall();
            EngineLoop.RunSeconds(0.5f);
            Assert.NotNull(Active(P2 + "LoadingPanel"));

            Assert.Equal(before + 1, AppConst.statisticsData.loading_number);
        }

        [Fact]
        public void SlideStopsTheHeadFollowingTheGyroAndGyroBringsItBack()
        {
            Play(Launched());
            Transform head = BaseVRModule.SetupVRModule().HeadObj;

            Console("click " + Bar + "BtnSlide");
            // In slide mode the gyro's 30-degree yaw does not reach the head.
            Console("look 0 30");
            Assert.Equal(0f, head.eulerAngles.y, 1);

            Console("click " + Bar + "BtnGyro");
            // Switching the gyro back on brings the head to the gyro's yaw, and the slide button
            // shows again.
            Assert.Equal(30f, head.eulerAngles.y, 1);
            Assert.NotNull(Active(Bar + "BtnSlide"));
        }

        [Fact]
        public void TheHeadsetButtonGoesOnWithTheClipInThePlayer3DPage()
        {
            Play(Launched());
            EngineLoop.RunSeconds(1f);
            float at = Now;

            Console("click " + Bar + "BtnDualEye");
            EngineLoop.RunSeconds(0.5f);

            Assert.Null(Active(P2));
            Assert.NotNull(Active(P3));
            Assert.True(BaseVRModule.SetupVRModule().IsVRMode());
            // After 0.5 s the position has moved on by more than 400 ms, so playback kept its
            // place instead of restarting.
            Assert.True(Now > at + 400f);
        }

        [Fact]
        public void TheFirstUseGuidePausesUntilItIsFinished()
        {
            // With false as the second argument the first-use guide is shown.
            Play(Local("Common2D"), false);
            Assert.NotNull(Active(P2 + "GuidePage"));

            Console("click " + P2 + "GuidePage/page1/btnNextStep");
            // Moving to the guide's second page keeps playback paused.
            Assert.False(Playing());
            Console("click " + P2 + "GuidePage/page2/btnFinishGuide");

            Assert.Null(Active(P2 + "GuidePage"));
            Assert.True(Playing());
            // Finishing the guide stores the same flag that Launch sets ahead of time.
            Assert.True(PlayerPrefs.HasKey("2DPlayerFirstUseFlag"));
        }

        [Fact]
        public void TheBarsHideEightSecondsAfterTheyShowAndATapShowsThem()
        {
            // A 20-second clip outlives the 8.5 seconds this test waits, so the end-of-clip exit
            // cannot take the page away first.
            Environment.SetEnvironmentVariable("VRPLAYER_CLIP_SECONDS", "20");
            Play(Local("Common2D"));
            CanvasGroup bottom = Get<CanvasGroup>(P2 + "BottomBar");
            EngineLoop.RunSeconds(7f);
            // At 7 seconds the bars still take input; by 8.5 seconds they have faded out
            // completely.
            Assert.True(bottom.blocksRaycasts);

            EngineLoop.RunSeconds(1.5f);
            Assert.False(bottom.blocksRaycasts);
            Assert.Equal(0f, bottom.alpha);

            Console("click " + P2 + "BtnUISwitch");
            Assert.True(bottom.blocksRaycasts);
        }

        [Fact]
        public void AtTheEndOfALocalVideoThePageBacksOutToMainUi()
        {
            Play(Local("Common2D"));
            bool recommended = false;

            Assert.True(Until(() =>
            {
                // The |= keeps any poll in which the recommend page showed, not just the last one.
                recommended |= Active(R2) != null;
                return SceneManager.GetActiveScene().name == "MainUI";
            }));
            Assert.False(recommended);
        }

        [Fact]
        public void BackOnALaunchedVideoReturnsThroughStart()
        {
            Play(Launched());
            List<string> scenes = new List<string>();
            // Subscribed after playback starts, so only the scenes the back button loads are
            // recorded, in order.
            SceneManager.sceneLoaded += (scene, mode) => scenes.Add(scene.name);

            Console("click " + P2 + "TopBar/BtnBack");

            Assert.True(Until(() => scenes.Contains("MainUI")));
            Assert.Equal(new[] { "Start", "MainUI" }, scenes);
        }
    }
}
