/*
 * Drives the headset playback page by gaze: look tilts the head, enter and exit move the gaze on
 * and off named objects, gaze places the pointer on a slider, and click activates. Each test
 * starts a hot-list video with PlayHot(0) or a changed VideoData with Play, looks down 40 degrees
 * to bring up the option panel, and opens the function panel before using its controls. State is
 * read from CanvasGroup.blocksRaycasts, the player's mute flag, slider values and the clip
 * address.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace VrPlayer.Tests
{
    public class Player3DPageTests : PlaybackTest
    {
        const string Panel = P3 + "FunctionPanel/";

        [Fact]
        public void LookingDownShowsTheOptionsAndGazeOnShowTogglesTheControls()
        {
            PlayHot(0);
            CanvasGroup options = Get<CanvasGroup>(P3 + "OptionPanel");
            CanvasGroup controls = Get<CanvasGroup>(P3 + "FunctionPanel");
            Assert.False(options.blocksRaycasts);

            Console("look 40 0");
            // Looking down 40 degrees makes the option panel take input.
            Assert.True(options.blocksRaycasts);
            Console("enter " + P3 + "OptionPanel/btnShowPanel");
            Assert.True(controls.blocksRaycasts);
            // Each gaze entry on btnShowPanel flips the control panel, so a second entry hides it.
            Console("enter " + P3 + "OptionPanel/btnShowPanel");
            Assert.False(controls.blocksRaycasts);

            Console("enter " + P3 + "OptionPanel/btnShowPanel");
            Console("look 0 0");
            // Looking level hides the option panel and takes the open control panel down with it.
            Assert.False(options.blocksRaycasts);
            Assert.False(controls.blocksRaycasts);
        }

        [Fact]
        public void GazeOnTheControlsPausesResumesMutesAndShowsTheVolume()
        {
            PlayHot(0);
            Console("look 40 0");
            Console("enter " + P3 + "OptionPanel/btnShowPanel");

            Console("click " + Panel + "btnPlay");
            Assert.False(Playing());
            Console("click " + Panel + "btnPlay");
            Assert.True(Playing());

            Console("click " + Panel + "btnVolOn");
            Assert.True(MediaPlayerManager.MediaPlayer.Control.IsMuted());
            // The click above only muted; gaze entering the volume button is what opens the volume
            // slider.
            Console("enter " + Panel + "btnVolOn");
            Assert.NotNull(Active(Panel + "volumePanel/sliderVolBar"));
        }

        [Fact]
        public void GazeOnTheSeekBarSeeksThereAndOnTheVolumeBarSetsTheVolumeInTenths()
        {
            // Worked: with a 40-second clip the gaze point −200, 0 on the seek bar previews 10 s,
            // a quarter of it, and the click then seeks there within 100 ms.
            System.Environment.SetEnvironmentVariable("VRPLAYER_CLIP_SECONDS", "40");
            PlayHot(0);
            Console("look 40 0");
            Console("enter " + P3 + "OptionPanel/btnShowPanel");
            Console("enter " + Panel + "sliderVideoSeekBar");
            Console("gaze " + Panel + "sliderVideoSeekBar -200 0");
            Assert.Equal("00:00:10", TextAt(Panel + "sliderVideoSeekBar/textTargetTime"));
            Console("click " + Panel + "sliderVideoSeekBar");
            Assert.InRange(Now, 10000f, 10100f);

            Console("exit " + Panel + "sliderVideoSeekBar");
            Console("enter " + Panel + "btnVolOn");
            Console("enter " + Panel + "volumePanel/sliderVolBar");
            Console("gaze " + Panel + "volumePanel/sliderVolBar 0 47");
            Console("click " + Panel + "volumePanel/sliderVolBar");
            // The volume reads 0.7 to three places, so the gaze position is stepped to tenths.
            Assert.Equal(0.7f, Get<Slider>(Panel + "volumePanel/sliderVolBar").value, 3);
        }

        [Fact]
        public void TheQualityPopupReloadsAtTheSamePositionWithOneQualityOn()
        {
            PlayHot(0);
            Console("look 40 0");
            Console("enter " + P3 + "OptionPanel/btnShowPanel");
            Console("enter " + Panel + "imgDefinition");
            EngineLoop.RunSeconds(0.5f);
            float at = Now;

            Console("click " + Panel + "definitionPopPanel/toggleSd");

            Assert.True(Until(() => Clip.Contains("v=2001&q=sd")));
            Assert.InRange(Now, at, at + 100f);
            // Picking sd turns hd off, leaving one quality on.
            Assert.False(Get<Toggle>(Panel + "definitionPopPanel/toggleHd").isOn);
            Console("click " + Panel + "definitionPopPanel/toggleHd");
            Assert.True(Until(() => Clip.Contains("v=2001&q=hd")));
        }

        [Fact]
        public void AQualityWithoutALinkHasNoToggleUntilAVideoWithItPlays()
        {
            VideoData video = Launched();
            // The empty uhd link must hide the uhd toggle; the 3dvr type opens the video on the
            // page whose FunctionPanel holds the quality popup.
            video.uhd_url = "";
            video.type = "3dvr";
            Play(video);

            Transform popup = Active(P3 + "FunctionPanel").transform.Find("definitionPopPanel");
            Assert.True(popup.Find("toggleSd").gameObject.activeSelf);
            Assert.False(popup.Find("toggleUhd").gameObject.activeSelf);

            // A recommended video with all three links, played in the same page, offers all three.
            Assert.True(Until(() => Active(R3) != null));
            Console("click " + R3 + "ContentLayout/RecommendItem0/imgVideoCover/Image");
            Assert.True(Until(() => Clip.Contains("v=2001")));
            Assert.True(popup.Find("toggleUhd").gameObject.activeSelf);
        }

        [Fact]
        public void BackReturnsToMainUi()
        {
            PlayHot(0);
            Console("look 40 0");

            Console("click " + P3 + "OptionPanel/btnBack");

            Assert.True(Until(() => SceneManager.GetActiveScene().name == "MainUI"));
            // The hot list is shown again after returning.
            Assert.NotNull(Active(Hot + "HotItem0"));
        }
    }
}
