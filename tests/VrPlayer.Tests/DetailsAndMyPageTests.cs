/*
 * Runs the details page, favourites, history, downloads and local-video tabs from a fresh Boot,
 * clicking and entering scene paths through the console and asserting on visible text, toggles and
 * the active scene. Favourites, history and downloads are checked both on screen and in the
 * records behind BaseDevice.GetDevice(). VRPLAYER_DOWNLOAD_RATE keeps a download in progress long
 * enough to watch, VRPLAYER_LOCAL_VIDEOS points the local tab at a folder, and Dispose clears
 * both. RunUntil covers work done on other threads; fixed RunSeconds waits cover page changes and
 * poster loads.
 */
using System;
using System.IO;
using System.Threading;
using Galrinex.VrPlayer.Device;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace VrPlayer.Tests
{
    /// <summary>
    /// Details, favourites, history, downloads and local videos, run from the start as a user does,
    /// with the phone app stand-in keeping the records.
    /// </summary>
    public class DetailsAndMyPageTests : AppTest
    {
        const string Hot = "UIRoot/WorldRoot/HotPage(Clone)/";
        const string Details = "UIRoot/WorldRoot/DetailsPage(Clone)/DetailsPage/";
        const string Grid = "UIRoot/WorldRoot/PanoramaPage(Clone)/PanoramaPage/";
        const string My = "UIRoot/WorldRoot/MyPage(Clone)/";
        const string Cache0 = My + "CachePage/Page/GridGroup/CacheItem0/BtnGroup/";
        const string Dialog = "UIRoot/WorldRoot/SelectTypePage(Clone)/PlayModeDailog/";
        /// <summary>
        /// Ends with q= so a quality suffix completes it, such as "sd" or "hd" for video 2001.
        /// </summary>
        const string Sample = "http://cdn.media.example/media/sample.mp4?v=2001&q=";

        public DetailsAndMyPageTests()
        {
            // Set before each test's Boot so the app starts past the first-use guide.
            PlayerPrefs.SetInt("FirstUseFlag", 1);
        }

        public override void Dispose()
        {
            // Cleared so a rate or folder set by one test does not reach the next.
            Environment.SetEnvironmentVariable("VRPLAYER_DOWNLOAD_RATE", null);
            Environment.SetEnvironmentVariable("VRPLAYER_LOCAL_VIDEOS", null);
            base.Dispose();
        }

        static string Text(string path)
        {
            // A label with null text reads as "", which is how an empty card is asserted; a hidden
            // object throws, since Active gives null.
            return Active(path).GetComponent<Text>().text ?? "";
        }

        static bool On(string path)
        {
            return Active(path).GetComponent<Toggle>().isOn;
        }

        static void Click(string path)
        {
            Console("click " + path);
        }

        // Runs frames, giving the phone app's threads real time, until the condition holds.
        static void RunUntil(Func<bool> done)
        {
            // At most 1000 frames with a 2 ms sleep each, so roughly two seconds or more of real
            // time pass before the final assert fails the test.
            for (int i = 0; i < 1000 && !done(); i++)
            {
                EngineLoop.Frame();
                Thread.Sleep(2);
            }
            Assert.True(done());
        }

        static void OpenDetails(string card)
        {
            // The card is entered first, as a pointer would, before its entry button is clicked;
            // one second then lets the details page load.
            Console("enter " + card);
            Click(card + "/BtnEntry");
            EngineLoop.RunSeconds(1f);
        }

        static void OpenHotDetails(int item)
        {
            Console("enter " + Hot + "HotItem" + item);
            Click(Hot + "HotItem" + item + "/Image/BtnEntry");
            EngineLoop.RunSeconds(1f);
        }

        static void Play(string button)
        {
            Click(button);
            EngineLoop.RunSeconds(1f);
        }

        static void OpenMyPage()
        {
            Click("UIRoot/WorldRoot/HomeMenu(Clone)/GridGroup/MyBtn");
            EngineLoop.RunSeconds(0.5f);
        }

        [Fact]
        public void DetailsShowTheSetAndPlayTheChosenQuality()
        {
            Boot();
            OpenHotDetails(0);

            Assert.Equal("Alpine Dawn", Text(Details + "Details/TxtTitle"));
            Assert.Equal("Alpine Dawn, a sample VR video set.", Text(Details + "Details/TxtIntro"));
            // Values come from the sample catalogue for set 1001; Label2 is inactive because the
            // set has fewer labels.
            Assert.Equal("播放次数：1520", Text(Details + "Details/TxtNumber"));
            Assert.Equal("Mountains", Text(Details + "Details/Labels/Label1/Text"));
            Assert.Null(Active(Details + "Details/Labels/Label2"));
            // A texture 4 pixels wide means the sample poster has loaded into the image.
            Assert.Equal(4, Active(Details + "ImgVideo").GetComponent<RawImage>().texture.width);
            // High is chosen by default; choosing Standard turns it off, and playing then opens
            // the VRPlayer scene with the SD definition and a URL ending q=sd.
            Assert.True(On(Details + "Details/ToggleGroup/BtnHigh"));

            Click(Details + "Details/ToggleGroup/BtnStandard");
            Assert.False(On(Details + "Details/ToggleGroup/BtnHigh"));
            Play(Details + "Details/BtnPlay");

            Assert.Equal("VRPlayer", SceneManager.GetActiveScene().name);
            Assert.Equal(Definition.SD, AppConst.selectedVideoData.definition);
            Assert.Equal(Sample + "sd", AppConst.selectedVideoData.selectedUrl);
        }

        [Fact]
        public void AFavouriteIsKeptByThePhoneAppUntilCleared()
        {
            Boot();
            OpenHotDetails(0);
            Click(Details + "Details/BtnCollect");
            Assert.NotNull(Active(Details + "Details/BtnClearCollect"));
            Assert.Null(Active(Details + "Details/BtnCollect"));
            // The favourite is kept in the device record under set id 1001, not just in the button
            // state.
            Assert.True(BaseDevice.GetDevice().IsCollected("1001"));

            Click(Details + "BtnBack");
            Click(Hot + "CollectBtn");
            Assert.Equal("Alpine Dawn", Text(Grid + "GridGroup/ChannelItem0/TxtName"));

            OpenDetails(Grid + "GridGroup/ChannelItem0");
            // The clear button waits three seconds after the page shows it, against double taps.
            Click(Details + "Details/BtnClearCollect");
            // The first clear click comes too early and changes nothing; after three seconds the
            // second one clears it.
            Assert.True(BaseDevice.GetDevice().IsCollected("1001"));
            EngineLoop.RunSeconds(3f);
            Click(Details + "Details/BtnClearCollect");
            Assert.NotNull(Active(Details + "Details/BtnCollect"));
            Click(Details + "BtnBack");

            // Back on the favourites grid, the card has emptied and the record is gone.
            Assert.Equal("", Text(Grid + "GridGroup/ChannelItem0/TxtName"));
            Assert.False(BaseDevice.GetDevice().IsCollected("1001"));
        }

        [Fact]
        public void FavouritesShowEightToAPageAndAnEntryOpensItsDetails()
        {
            Boot();
            string[] names = { "Alpine Dawn", "Coral Reef", "City Lights", "Desert Night", "Forest Walk", "Glacier Flight", "Harbour Sunset", "Island Quest", "Jungle Rain" };
            // The sets are added from Jungle Rain back to Alpine Dawn, so a newest-first list runs
            // A to J: page one's eight cards end with Island Quest, Jungle Rain sits alone on page
            // two, and that page's button reads "2" with no third.
            for (int i = names.Length - 1; i >= 0; i--)
            {
                string set = (1001 + i).ToString();
                BaseDevice.GetDevice().AddCollect(set, names[i], "http://cdn.media.example/media/poster.png?set=" + set, names[i], (2001 + i).ToString());
            }
            Click(Hot + "CollectBtn");

            Assert.Equal("Island Quest", Text(Grid + "GridGroup/ChannelItem7/TxtName"));
            Assert.Equal("2", Text(Grid + "PageGroup1/TogglePageBtn1/Text"));
            Assert.Null(Active(Grid + "PageGroup1/TogglePageBtn2"));

            Click(Grid + "PageGroup1/TogglePageBtn1");
            Assert.Equal("Jungle Rain", Text(Grid + "GridGroup/ChannelItem0/TxtName"));
            Assert.Equal("", Text(Grid + "GridGroup/ChannelItem1/TxtName"));
            // Page 1's posters, still on their way, stay off the cards page 2 cleared.
            EngineLoop.RunSeconds(0.5f);
            Assert.Null(Active(Grid + "GridGroup/ChannelItem1/ImgChannel").GetComponent<RawImage>().texture);

            OpenDetails(Grid + "GridGroup/ChannelItem0");
            Assert.Equal("Jungle Rain", Text(Details + "Details/TxtTitle"));
            // The label Nature is not among the record's arguments, which only passed the name
            // twice.
            Assert.Equal("Nature", Text(Details + "Details/Labels/Label0/Text"));
            Assert.True(On(Details + "Details/ToggleGroup/BtnHigh"));
        }

        [Fact]
        public void APlayedVideoJoinsTheHistoryWhosePlayButtonPlaysIt()
        {
            Boot();
            OpenHotDetails(2);
            Play(Details + "Details/BtnPlay");
            Assert.Equal("Cinema", SceneManager.GetActiveScene().name);

            // The scene is loaded directly instead of going back through the cinema; the history
            // then holds only the concert.
            Galrinex.VrPlayer.Internal.SceneController.LoadScene("MainUI");
            EngineLoop.RunSeconds(1f);
            Click(Hot + "HistoryBtn");
            Assert.Equal("Stage Concert", Text(Grid + "GridGroup/ChannelItem0/TxtName"));
            Assert.Equal("", Text(Grid + "GridGroup/ChannelItem1/TxtName"));

            Console("enter " + Grid + "GridGroup/ChannelItem0");
            // Cleared so the assertions below show that the history's play button made a fresh
            // selection.
            AppConst.selectedVideoData = null;
            Play(Grid + "GridGroup/ChannelItem0/BtnPlay");

            Assert.Equal("Cinema", SceneManager.GetActiveScene().name);
            Assert.Equal("Stage Concert", AppConst.selectedVideoData.name);
            Assert.Equal(VideoType.LeftRight3D, AppConst.selectedVideoData.GetVideoType());
        }

        [Fact]
        public void QualitiesTheServerLacksCannotBeChosen()
        {
            Boot();
            // Set 1004 lacks the super quality, so clicking BtnSuper leaves it off and High stays
            // chosen.
            BaseDevice.GetDevice().AddCollect("1004", "Desert Night", "http://cdn.media.example/media/poster.png?set=1004", "", "2004");
            Click(Hot + "CollectBtn");
            OpenDetails(Grid + "GridGroup/ChannelItem0");

            Click(Details + "Details/ToggleGroup/BtnSuper");
            Assert.False(On(Details + "Details/ToggleGroup/BtnSuper"));
            Assert.True(On(Details + "Details/ToggleGroup/BtnHigh"));
        }

        [Fact]
        public void ADownloadStartedFromDetailsIsPlayedFromItsFile()
        {
            Boot();
            OpenHotDetails(0);
            Click(Details + "Details/BtnCache");
            // The cache button gives way to the cached note at once; RunUntil then waits for a
            // non-empty result for the hd URL, the default quality.
            Assert.NotNull(Active(Details + "Details/CachedText"));
            Assert.Null(Active(Details + "Details/BtnCache"));
            RunUntil(() => BaseDevice.GetDevice().IsDownload(Sample + "hd").Length > 0);

            Click(Details + "BtnBack");
            OpenHotDetails(0);
            Assert.NotNull(Active(Details + "Details/CachedText"));
            Play(Details + "Details/BtnPlay");

            string file = AppConst.selectedVideoData.selectedUrl;
            // Playback uses the file under dataDir/downloads, byte for byte the server's
            // sample.mp4, rather than the URL.
            Assert.StartsWith(Path.Combine(dataDir, "downloads"), file);
            Assert.Equal(File.ReadAllBytes(Path.Combine(RepoRoot, "stubs", "ContentServer", "media", "sample.mp4")), File.ReadAllBytes(file));
            Assert.Equal("VRPlayer", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TheDownloadsTabFollowsProgressPauseResumeFromThePausedPartAndPlaysAFinishedOne()
        {
            // Set so the download stays in progress long enough to watch its percent, pause it and
            // resume it.
            Environment.SetEnvironmentVariable("VRPLAYER_DOWNLOAD_RATE", "5");
            Boot();
            OpenHotDetails(0);
            Click(Details + "Details/BtnCache");
            OpenMyPage();

            Assert.Equal("Alpine Dawn", Text(Cache0 + "TxtTitle"));
            RunUntil(() => Text(Cache0 + "TxtSpeed").EndsWith("B/s"));
            // While running, the speed ends in B/s and the percent is 1 to 99 followed by %.
            Assert.Matches("^[1-9][0-9]?%$", Text(Cache0 + "TxtPercent"));

            // BtnDownload pauses here: the percent takes the downloaded label, the speed the
            // paused one, and BtnDownload hides, leaving BtnPause to resume.
            Click(Cache0 + "BtnDownload");
            EngineLoop.RunSeconds(0.1f);
            Assert.StartsWith("已下载：", Text(Cache0 + "TxtPercent"));
            int paused = int.Parse(Text(Cache0 + "TxtPercent").Substring("已下载：".Length).TrimEnd('%'));
            Assert.Equal("暂停", Text(Cache0 + "TxtSpeed"));
            Assert.Null(Active(Cache0 + "BtnDownload"));

            Click(Cache0 + "BtnPause");
            EngineLoop.RunSeconds(0.1f);
            // Resumed: waiting, or already under way again when the server answered at once.
            Assert.Matches("^(等待下载\\.\\.\\.|[0-9]+%)$", Text(Cache0 + "TxtPercent"));
            RunUntil(() => Text(Cache0 + "TxtPercent").EndsWith("%"));
            // Resuming continues from the paused part, so the percent is not below the value
            // parsed at the pause.
            Assert.True(int.Parse(Text(Cache0 + "TxtPercent").TrimEnd('%')) >= paused);
            RunUntil(() => Active(Cache0 + "BtnPlay") != null);
            // A finished download shows BtnPlay and an empty percent, and it plays as a local
            // file.
            Assert.Equal("", Text(Cache0 + "TxtPercent"));

            Play(Cache0 + "BtnPlay");
            Assert.Equal("VRPlayer", SceneManager.GetActiveScene().name);
            Assert.True(AppConst.selectedVideoData.isLocal);
            Assert.True(File.Exists(AppConst.selectedVideoData.selectedUrl));
        }

        [Fact]
        public void ProgressReachesTheSlotOfItsOwnDownload()
        {
            Environment.SetEnvironmentVariable("VRPLAYER_DOWNLOAD_RATE", "5");
            Boot();
            OpenHotDetails(0);
            Click(Details + "Details/BtnCache");
            Click(Details + "BtnBack");
            OpenHotDetails(1);
            Click(Details + "Details/BtnCache");
            OpenMyPage();
            string cache1 = My + "CachePage/Page/GridGroup/CacheItem1/BtnGroup/";
            Assert.Equal("Island Quest", Text(cache1 + "TxtTitle"));
            // Both downloads must report a speed before item 1 is paused, so the check shows the
            // pause reached only its own slot while item 0 keeps showing a rate.
            RunUntil(() => Text(cache1 + "TxtSpeed").EndsWith("B/s") && Text(Cache0 + "TxtSpeed").EndsWith("B/s"));

            Click(cache1 + "BtnDownload");
            EngineLoop.RunSeconds(0.5f);
            Assert.Equal("暂停", Text(cache1 + "TxtSpeed"));
            Assert.Matches("^[0-9]+B/s$", Text(Cache0 + "TxtSpeed"));
        }

        [Fact]
        public void ALocalVideoPlaysAsTheProjectionChosenInTheDialog()
        {
            string folder = Path.Combine(dataDir, "local");
            Directory.CreateDirectory(folder);
            string media = Path.Combine(RepoRoot, "stubs", "ContentServer", "media");
            File.Copy(Path.Combine(media, "sample.mp4"), Path.Combine(folder, "movie.mp4"));
            File.Copy(Path.Combine(media, "poster.png"), Path.Combine(folder, "movie.png"));
            File.Copy(Path.Combine(media, "sample.mp4"), Path.Combine(folder, "clip.mkv"));
            // Nine videos in all, so the native tab has a second page holding one card; movie.png
            // beside movie.mp4 serves as its poster.
            for (int i = 0; i < 7; i++)
            {
                File.Copy(Path.Combine(media, "sample.mp4"), Path.Combine(folder, "z" + i + ".mp4"));
            }
            Environment.SetEnvironmentVariable("VRPLAYER_LOCAL_VIDEOS", folder);
            Boot();
            OpenMyPage();
            Click(My + "TitleBtns/NativeTitleBtn");
            // The poster of page 1's movie, still on its way, stays off the card page 2 cleared.
            Click(My + "NativePage/Page/PageGroup1/TogglePageBtn1");
            EngineLoop.RunSeconds(0.5f);
            Assert.Null(Active(My + "NativePage/Page/GridGroup/CacheItem1/BtnGroup").GetComponent<RawImage>().texture);
            Click(My + "NativePage/Page/PageGroup1/TogglePageBtn0");
            EngineLoop.RunSeconds(0.5f);

            string item = My + "NativePage/Page/GridGroup/CacheItem1";
            // Titles are file names without their extension, with clip on card 0 and movie on card
            // 1 of page one.
            Assert.Equal("clip", Text(My + "NativePage/Page/GridGroup/CacheItem0/TxtTitle"));
            Assert.Equal("movie", Text(item + "/TxtTitle"));
            Assert.Equal(4, Active(item + "/BtnGroup").GetComponent<RawImage>().texture.width);

            Console("enter " + item);
            Click(item + "/BtnPlay");
            // The dialog offers left-right 3D and no plain 2D choice; Cancel closes it and leaves
            // MainUI open.
            Assert.Equal("左右3D", Text(Dialog + "ToggleGrid/LeftRight3D/OkText"));
            Assert.Null(Active(Dialog + "ToggleGrid/Common2D"));
            Click(Dialog + "CancelBtn");
            EngineLoop.RunSeconds(1f);
            Assert.Null(Active(Dialog));
            Assert.Equal("MainUI", SceneManager.GetActiveScene().name);

            Console("enter " + item);
            Click(item + "/BtnPlay");
            // Picking LeftRight3D and then OK plays the file itself in the Cinema scene as a
            // left-right 3D video.
            Click(Dialog + "ToggleGrid/LeftRight3D");
            Play(Dialog + "OkBtn");

            Assert.Equal("Cinema", SceneManager.GetActiveScene().name);
            Assert.Equal(Path.Combine(folder, "movie.mp4"), AppConst.selectedVideoData.selectedUrl);
            Assert.Equal(VideoType.LeftRight3D, AppConst.selectedVideoData.GetVideoType());
        }

        [Fact]
        public void EmptyListsShowEmptyPagesWithoutErrors()
        {
            Boot();
            Click(Hot + "CollectBtn");
            // Favourites and history each reuse the grid page with their own title and hide the
            // hot page; with no records, every card is empty.
            Assert.Equal("我 的 收 藏", Text(Grid + "Title/Text"));
            Assert.Null(Active(Hot));
            Assert.Equal("", Text(Grid + "GridGroup/ChannelItem0/TxtName"));
            Click(Grid + "BtnBack");
            Click(Hot + "HistoryBtn");
            Assert.Equal("观 看 历 史", Text(Grid + "Title/Text"));
            Assert.Equal("", Text(Grid + "GridGroup/ChannelItem0/TxtName"));
            Click(Grid + "BtnBack");

            OpenMyPage();
            Assert.Equal("", Text(Cache0 + "TxtTitle"));
            // No page group shows when the download or local list is empty, and no exception or
            // error reaches the captured logs.
            Assert.Null(Active(My + "CachePage/Page/PageGroup1"));
            Click(My + "TitleBtns/NativeTitleBtn");
            EngineLoop.RunSeconds(0.5f);
            Assert.NotNull(Active(My + "NativePage"));
            Assert.Null(Active(My + "NativePage/Page/PageGroup1"));
            Assert.DoesNotContain(logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));
        }
    }
}
