using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace VrPlayer.Tests
{
    /// <summary>
    /// The interactive hot pick "Island Quest" (video 2008): at 5 s a gaze choice between forest
    /// (jump to 6 s, then wait for the 12 s point) and beach (save, jump to 20 s, no point after);
    /// at 12 s a nod (open, 13 s) or a head shake (leave, 24 s).
    /// </summary>
    public class InteractiveTests : PlaybackTest
    {
        const string Choices = "InterTran/CubeBtn(Clone)";

        static bool Paused
        {
            get { return MediaPlayerManager.MediaPlayer.Control.IsPaused(); }
        }

        static void RunUntil(float ms)
        {
            for (int i = 0; i < 2000 && Now < ms; i++)
            {
                EngineLoop.Frame();
            }
            EngineLoop.Frame();
        }

        /// <summary>
        /// Plays the video from its card up to its first event point.
        /// </summary>
        static void PlayUntilTheFirstChoice()
        {
            Environment.SetEnvironmentVariable("VRPLAYER_CLIP_SECONDS", "30");
            PlayHot(1);
            EngineLoop.RunSeconds(2f);
            Assert.Equal("VRPlayer", SceneManager.GetActiveScene().name);
            Assert.NotNull(Active("UIRoot/FollowRoot/PlayerInterPage(Clone)/OptionPanel/BtnBack"));
            RunUntil(5000f);
        }

        /// <summary>
        /// Picks forest by gaze and plays on to the head gesture point.
        /// </summary>
        static void PlayUntilTheGesturePoint()
        {
            PlayUntilTheFirstChoice();
            Console("click " + Choices);
            RunUntil(12000f);
            Assert.True(Paused);
        }

        static void TurnHead(float pitch, float yaw)
        {
            GvrViewer.Instance.SetHeadRotation(Quaternion.Euler(pitch, yaw, 0f));
            EngineLoop.RunSeconds(0.1f);
        }

        [Fact]
        public void TheVideoStopsAtEachPointAndAGazeOrANodJumpsToTheChoiceAndSavesIt()
        {
            PlayUntilTheFirstChoice();
            Assert.True(Paused);
            Assert.Null(Active("UIRoot"));
            Assert.Equal(2, GameObject.Find("InterTran").transform.childCount);

            // The gaze pointer presses a choice's cube; a console click does the same.
            Assert.StartsWith("clicked", Console("click " + Choices));
            Assert.Equal(0, GameObject.Find("InterTran").transform.childCount);
            Assert.NotNull(Active("UIRoot"));
            Assert.InRange(Now, 6000f, 6100f);
            Assert.Contains("Log: InterHelper: state,path,forest", logs);

            RunUntil(12000f);
            Assert.True(Paused);
            TurnHead(20f, 0f);
            Assert.True(Paused);
            TurnHead(0f, 0f);
            Assert.False(Paused);
            Assert.InRange(Now, 13000f, 13200f);
            Assert.Contains("Log: InterHelper: state,chest,open", logs);
        }

        [Fact]
        public void AHalfNodPicksNothingAndAHeadShakeTakesTheShakeChoice()
        {
            PlayUntilTheGesturePoint();
            TurnHead(10f, 0f);
            TurnHead(0f, 0f);
            Assert.True(Paused);

            TurnHead(0f, 20f);
            TurnHead(0f, -20f);
            Assert.False(Paused);
            Assert.InRange(Now, 24000f, 24200f);
            Assert.Contains("Log: InterHelper: state,chest,leave", logs);
        }

        [Fact]
        public void BackStopsTheGestureWatchAndLeaves()
        {
            PlayUntilTheGesturePoint();
            Console("click UIRoot/FollowRoot/PlayerInterPage(Clone)/OptionPanel/BtnBack");
            TurnHead(20f, 0f);
            TurnHead(0f, 0f);
            Assert.DoesNotContain("Log: HeadGestureDetect: full nod", logs);

            EngineLoop.RunSeconds(1f);
            Assert.Equal("MainUI", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TheBeachChoiceSavesAndJumpsPastTheLastPoint()
        {
            PlayUntilTheFirstChoice();
            Console("click " + Choices + "#2");
            Assert.InRange(Now, 20000f, 20100f);
            Assert.Contains("Log: InterHelper: state,path,beach", logs);

            EngineLoop.RunSeconds(1f);
            Assert.False(Paused);
            Assert.NotNull(Active("UIRoot"));
        }
    }
}
