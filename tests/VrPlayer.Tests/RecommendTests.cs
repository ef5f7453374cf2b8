/*
 * Checks the recommend pages that follow a clip on the phone and headset pages: their related
 * cards, the countdown that plays the first card, replay, the favourite toggle and back. Each test
 * plays a video, waits with Until for the page to appear, then clicks a button under buttonBar or
 * a card under ContentLayout. The card index is appended to Items2D or Items3D to name a card.
 * Results are read from the clip address, the selected video, the device's favourites and the log
 * lines.
 */
using System.Linq;
using Galrinex.VrPlayer.Device;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace VrPlayer.Tests
{
    public class RecommendTests : PlaybackTest
    {
        const string Items2D = R2 + "ContentLayout/RecommendItem";
        const string Items3D = R3 + "ContentLayout/RecommendItem";

        [Fact]
        public void Recommend3DPageShowsSixRelatedVideosThenTheCountdownPlaysTheFirst()
        {
            PlayHot(0);
            Assert.True(Until(() => Active(R3) != null));
            // Index 5 is the sixth card; waiting for its cover texture shows that all six loaded.
            Assert.True(Until(() => Get<RawImage>(Items3D + "5/imgVideoCover").texture != null));
            Assert.NotNull(Active(Items3D + "0/imgVideoCover/Image"));

            // With no input, the countdown plays the first related video on the headset page, and
            // the recommend page closes.
            Assert.True(Until(() => Clip.Contains("v=2002&q=hd")));
            Assert.Null(Active(R3));
            Assert.NotNull(Active(P3));
        }

        [Fact]
        public void Recommend2DPageTitlesTheRelatedVideosAndACardPlaysItsVideo()
        {
            Play(Launched());
            Assert.True(Until(() => Active(R2) != null && Get<Text>(Items2D + "5/txtTitle").text != ""));
            Assert.Equal("Alpine Dawn", Get<Text>(Items2D + "0/txtTitle").text);

            // Card index 2 leads to video 2004 and its name below.
            Console("click " + Items2D + "2/imgVideoCover");

            Assert.True(Until(() => Clip.Contains("v=2004&q=hd")));
            Assert.Equal("Desert Night", AppConst.selectedVideoData.name);
            Assert.NotNull(Active(P2));
        }

        [Fact]
        public void ReplayPlaysTheVideoAgain()
        {
            PlayHot(0);
            Assert.True(Until(() => Active(R3) != null));

            Console("click " + R3 + "buttonBar/btnReplay");

            Assert.True(Until(() => Playing() && Clip.Contains("v=2001&q=hd")));
            Assert.NotNull(Active(P3));
        }

        [Fact]
        public void TheFavouriteToggleAddsAndRemovesTheVideoAndTheFavouritePlays()
        {
            PlayHot(0);
            Assert.True(Until(() => Active(R3) != null));

            Console("click " + R3 + "buttonBar/btnCollect");
            // The favourite state is read from the device by the video's id; the same button turns
            // it on and off.
            Assert.True(BaseDevice.GetDevice().IsCollected("1001"));
            Console("click " + R3 + "buttonBar/btnCollect");
            Assert.False(BaseDevice.GetDevice().IsCollected("1001"));

            // Made again and played from the favourites page.
            const string Entry = "UIRoot/WorldRoot/PanoramaPage(Clone)/PanoramaPage/GridGroup/ChannelItem0";
            Console("click " + R3 + "buttonBar/btnCollect");
            Console("click " + R3 + "buttonBar/btnBack");
            Assert.True(Until(() => Active(Hot + "CollectBtn") != null));
            Console("click " + Hot + "CollectBtn");
            // The wait lets the favourites grid fill before gaze enters its first entry and its
            // play button is clicked.
            EngineLoop.RunSeconds(1f);
            Console("enter " + Entry);
            Console("click " + Entry + "/BtnPlay");
            Assert.True(Until(() => Clip.Contains("v=2001")));
        }

        [Fact]
        public void BackLeavesTheRecommendPageForMainUi()
        {
            PlayHot(0);
            Assert.True(Until(() => Active(R3) != null));

            Console("click " + R3 + "buttonBar/btnBack");

            Assert.True(Until(() => SceneManager.GetActiveScene().name == "MainUI"));
        }

        [Fact]
        public void LeavingTheRecommendPageEarlyLeavesNoRequestHanging()
        {
            Play(Launched());
            Assert.True(Until(() => Active(R2) != null));

            Console("click " + R2 + "buttonBar/btnReplay");
            EngineLoop.RunSeconds(1f);

            Assert.True(Playing());
            // Leaving through replay while the page's request runs leaves playback going and no
            // loading page behind.
            Assert.Null(Active("UIRoot/TraceRoot/LoadingPage(Clone)"));
        }

        [Fact]
        public void ACardOnARecommendPageShownAgainPlaysItsVideoOnce()
        {
            Play(Launched());
            Assert.True(Until(() => Active(R2) != null));
            EngineLoop.RunSeconds(1f);
            Console("click " + R2 + "buttonBar/btnReplay");
            Assert.True(Until(() => Active(R2) != null));
            EngineLoop.RunSeconds(1f);

            Console("click " + Items2D + "1/imgVideoCover");
            Assert.True(Until(() => Clip.Contains("v=2002")));

            // The successful reply carrying video 2002 is logged exactly once, so a page shown a
            // second time still plays the clicked card once.
            Assert.Single(logs.Where(l => l.Contains("WWW Ok!") && l.Contains("\"id\":\"2002\",\"name\":\"Coral Reef\",\"type\"")));
        }
    }
}
