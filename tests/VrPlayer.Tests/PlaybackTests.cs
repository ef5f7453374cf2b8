using System;
using System.IO;
using System.Linq;
using Mobcast.Coffee.FX;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace VrPlayer.Tests
{
    /// <summary>
    /// Base of the playback tests: 3 s clips, the first-use guide already seen, and ways to start a
    /// video as the app does.
    /// </summary>
    public abstract class PlaybackTest : AppTest
    {
        protected const string Hot = "UIRoot/WorldRoot/HotPage(Clone)/";
        protected const string P2 = "UIRoot/Root2D/Player2DPage(Clone)/";
        protected const string P3 = "UIRoot/FollowRoot/Player3DPage(Clone)/";
        protected const string R2 = "UIRoot/Root2D/Recommend2DPage(Clone)/";
        protected const string R3 = "UIRoot/FollowRoot/Recommend3DPage(Clone)/Recommend3DPanel/";

        protected PlaybackTest()
        {
            Environment.SetEnvironmentVariable("VRPLAYER_CLIP_SECONDS", "3");
            Environment.SetEnvironmentVariable("VRPLAYER_PLATFORM", null);
            PlayerPrefs.SetInt("FirstUseFlag", 1);
        }

        /// <summary>
        /// Plays a hot card by its play button (DetailsPlay: online, back to MainUI).
        /// </summary>
        protected static void PlayHot(int card)
        {
            Boot();
            EngineLoop.RunSeconds(1f);
            Console("enter " + Hot + "HotItem" + card);
            Assert.StartsWith("clicked", Console("click " + Hot + "HotItem" + card + "/Image/BtnPlay"));
            Assert.True(Until(() => Clip != ""));
        }

        /// <summary>
        /// Plays a video handed to the player as NativeItem does for a local file, or as the phone
        /// app's launch does (targetSceneID 0): selectedVideoData, then AppManager.LoadLevel.
        /// </summary>
        protected static void Play(VideoData video, bool guideSeen = true)
        {
            if (guideSeen)
            {
                PlayerPrefs.SetInt("2DPlayerFirstUseFlag", 1);
            }
            Boot();
            AppConst.selectedVideoData = video;
            AppManager.LoadLevel(video.GetVideoType());
            Assert.True(Until(() => Clip != ""));
        }

        protected static VideoData Local(string type)
        {
            return new VideoData { name = "clip", type = type, sd_url = "", hd_url = "/videos/clip.mp4", uhd_url = "", definition = Definition.HD, isLocal = true, targetSceneID = 1 };
        }

        /// <summary>
        /// City Lights (set 1003) as the phone app's launch hands it over (back to Start), with or
        /// without its panorama advert.
        /// </summary>
        protected static VideoData Launched(bool withAd = false)
        {
            const string url = "http://cdn.media.example/media/sample.mp4?v=";
            return new VideoData
            {
                id = "2003", name = "City Lights", type = "vr", videoSetID = "1003", definition = Definition.HD,
                sd_url = url + "2003&q=sd", hd_url = url + "2003&q=hd", uhd_url = url + "2003&q=uhd",
                ad = withAd ? new Advertisement { type = "vr", resource = url + "ad9001&q=hd" } : null
            };
        }

        /// <summary>
        /// The decoder stand-in never stalls by itself: reopened without autoplay, its clock stands
        /// still while it is neither paused nor finished, as a starved stream's does.
        /// </summary>
        protected static void Stall()
        {
            MediaPlayerManager.MediaPlayer.OpenVideoFromFile(RenderHeads.Media.AVProVideo.MediaPlayer.FileLocation.AbsolutePathOrURL, AppConst.selectedVideoData.selectedUrl, false);
        }

        protected static bool Playing()
        {
            return MediaPlayerManager.MediaPlayer != null && MediaPlayerManager.MediaPlayer.Control.IsPlaying();
        }

        protected static float Now
        {
            get { return MediaPlayerManager.MediaPlayer.Control.GetCurrentTimeMs(); }
        }

        /// <summary>
        /// The URL of the clip on screen: the stand-in names its frame after it.
        /// </summary>
        protected static string Clip
        {
            get
            {
                Texture frame = MediaPlayerManager.MediaPlayer == null ? null : MediaPlayerManager.MediaPlayer.TextureProducer.GetTexture();
                return frame == null ? "" : frame.name;
            }
        }

        protected static bool Until(Func<bool> done, float seconds = 15f)
        {
            for (int i = 0; i < seconds / EngineLoop.FixedStep && !done(); i++)
            {
                EngineLoop.Frame();
            }
            return done();
        }

        protected static T Get<T>(string path) where T : Component
        {
            return Active(path).GetComponent<T>();
        }
    }

    public class PlaybackTests : PlaybackTest
    {
        [Theory]
        [InlineData("vr", "VRPlayer", "MediaPlayers/PanoramaPlayer", null)]
        [InlineData("LeftRight360", "VRPlayer", "MediaPlayers/LeftRight360Player/RightEye", null)]
        [InlineData("3dvr", "VRPlayer", "MediaPlayers/TopBottom360Player/RightEye", null)]
        [InlineData("LeftRight180", "VRPlayer", "MediaPlayers/LeftRight180Player/RightEye", null)]
        [InlineData("TopBottom180", "VRPlayer", "MediaPlayers/TopBottom180Player/RightEye", null)]
        [InlineData("Common2D", "VRPlayer", "MediaPlayers/Common2DPlayer/PlayerObj", null)]
        [InlineData("Common2D", "VRPlayer", "MediaPlayers/Common2DPlayer", "Android")]
        [InlineData("3d", "Cinema", "CompleteCinema/RightScreen", null)]
        [InlineData("TopBottom3D", "Cinema", "CompleteCinema/RightScreen", null)]
        [InlineData("2d", "Cinema", "CompleteCinema/TwoDScreen", null)]
        public void EachTypePlaysInItsSceneOnTheScreenItsPlayerBuilds(string type, string scene, string screen, string platform)
        {
            Environment.SetEnvironmentVariable("VRPLAYER_PLATFORM", platform);
            // Wider than every screen, so each fit changes the screen's scale.
            Environment.SetEnvironmentVariable("VRPLAYER_VIDEO_SIZE", "3840x1080");
            Play(Local(type));

            Assert.Equal(scene, SceneManager.GetActiveScene().name);
            GameObject shown = Active(screen);
            Assert.NotNull(shown);
            if (scene == "VRPlayer" && shown.name != "PlayerObj")
            {
                Assert.NotEmpty(shown.GetComponent<MeshFilter>().mesh.vertices);
            }
            VideoTexture canvas = shown.name == "PlayerObj" ? shown.GetComponent<VideoTexture>() : null;
            Material material = canvas == null ? shown.GetComponent<MeshRenderer>().material : null;
            Func<Texture> onScreen = () => canvas != null ? canvas.mainTexture : material.mainTexture;
            Texture frame = MediaPlayerManager.MediaPlayer.TextureProducer.GetTexture();
            Assert.Same(frame, onScreen());
            // The screen is fitted to the frame once; later frames leave its scale as it is.
            Vector3 fitted = shown.transform.localScale;
            EngineLoop.RunSeconds(0.2f);
            Assert.Equal(fitted, shown.transform.localScale);
            if (shown.name.StartsWith("Right"))
            {
                // The other eye shows the frame too.
                Material left = shown.transform.parent.Find(shown.name.Replace("Right", "Left")).GetComponent<MeshRenderer>().material;
                Assert.Same(frame, left.mainTexture);
            }

            if (canvas != null)
            {
                canvas.SetTargetTexture(null, false);
            }
            else
            {
                material.mainTexture = null;
            }
            EngineLoop.Frame();
            Assert.Same(frame, onScreen());
        }

        /// <summary>
        /// The panorama sphere, with its scale read and its default texture restored as a closed
        /// video does.
        /// </summary>
        class Sphere : PanoramaPlayer
        {
            public float ScaleY
            {
                get { return MediaObject.transform.localScale.y; }
            }

            public void CloseVideo()
            {
                SetDefaultTex();
            }
        }

        [Fact]
        public void TheSphereFollowsEachFramesFlipAndShowsItsDefaultTextureUpright()
        {
            Sphere sphere = new Sphere();
            Texture2D frame = new Texture2D(4, 2);
            sphere.UpdateTexture(frame, true);
            sphere.UpdateTexture(frame, true);
            Assert.True(sphere.ScaleY < 0f);
            sphere.UpdateTexture(frame, false);
            Assert.True(sphere.ScaleY > 0f);

            sphere.UpdateTexture(frame, true);
            sphere.CloseVideo();
            Assert.True(sphere.ScaleY > 0f);
        }

        [Fact]
        public void AfterPlaybackTheStatisticsRecordReachesTheLogService()
        {
            PlayHot(0);
            EngineLoop.RunSeconds(0.5f);
            Stall();
            EngineLoop.RunSeconds(1f);
            MediaPlayerManager.MediaPlayer.Play();
            Assert.True(Until(() => Active(R3) != null));
            string record = logs.Single(l => l.StartsWith("Log: Statistics_")).Substring("Log: ".Length);
            Assert.True(Until(() => File.ReadAllText(ServerLog).Contains("Message=" + record)));
            Assert.Contains("\"video_id\":\"2001\"", record);
            Assert.Contains("\"play_full\":true", record);
            Assert.Matches("\"fps\":\"[1-9][0-9.]*\"", record);
            // The time the clip stood still, and only that.
            Assert.Matches("\"loading_time\":\"(0\\.[5-9]|1\\.[0-4])[0-9]*\"", record);

            // The countdown plays the first related video, whose own record follows.
            Assert.True(Until(() => logs.Count(l => l.StartsWith("Log: Statistics_")) == 2, 25f));
            Assert.Contains("\"video_id\":\"2002\"", logs.Last(l => l.StartsWith("Log: Statistics_")));
        }

        [Fact]
        public void RecenterInTheCinemaTurnsTheViewBackToTheFront()
        {
            Play(Local("2d"));
            Transform head = BaseVRModule.SetupVRModule().HeadObj;
            Console("look 0 50");
            Assert.Equal(50f, head.eulerAngles.y, 1);

            Console("click UIRoot/FollowRoot/FollowPage(Clone)/BtnRecenter");

            Assert.Equal(0f, Mathf.DeltaAngle(0f, head.eulerAngles.y), 1);
        }
    }
}
