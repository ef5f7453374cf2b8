/*
 * Drives the home menu and its tab pages through text commands (click, enter, key) and checks what
 * each page shows by object path: which pages are active, which toggles are on, the text on cards
 * and page buttons, and the active scene. Each test starts from BootHome and runs its steps in
 * order, so every later step depends on where the earlier ones left the UI. The checks cover
 * switching tabs from both button groups, Escape, paging, and that a chosen channel, sub-channel
 * or page comes back after playback or a details page.
 */
using System.Collections.Generic;
using Galrinex.VrPlayer.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace VrPlayer.Tests
{
    public class HomeMenuTests : AppTest
    {
        /// <summary>
        /// Paths are built by appending child names to these prefixes; the menu is a clone under
        /// WorldRoot, while PanormaPage and ThreeDPage are addressed without a (Clone) suffix.
        /// </summary>
        const string Menu = "UIRoot/WorldRoot/HomeMenu(Clone)/";

        [Fact]
        public void TheSmallGroupOpensTheSamePageAsTheBigOne()
        {
            BootHome();
            Do("click " + Menu + "GridGroup/ChannelBtn", "click UIRoot/WorldRoot/PanormaPage/PanoramaPage/PanHotGroup/AllBtn");
            // Once the channel view is open the big group is inactive, so the small group's button
            // is the tab switch left for the next step.
            Assert.Null(Active(Menu + "GridGroup"));

            Do("click " + Menu + "GridGroupSmall/HotBtn");

            Assert.NotNull(Active("UIRoot/WorldRoot/HotPage(Clone)"));
            Assert.Null(Active("UIRoot/WorldRoot/PanormaPage"));
            // The big group's Hot toggle is on although the small group was clicked, so both
            // groups show the same selected tab.
            Assert.True(Active(Menu + "GridGroup/HotBtn").GetComponent<Toggle>().isOn);
        }

        [Fact]
        public void TheLastTabIsOpenedAgainWhenTheMenuComesBack()
        {
            BootHome();
            Do("click " + Menu + "GridGroup/SubjectBtn", "key Escape");

            // One Escape loads Start and then MainUI again, as HotPageTests records, and MainUI
            // reopens the Subject tab rather than another one.
            Assert.Equal("MainUI", SceneManager.GetActiveScene().name);
            Assert.NotNull(Active("UIRoot/WorldRoot/SubjectPage(Clone)"));
            Assert.True(Active(Menu + "GridGroup/SubjectBtn").GetComponent<Toggle>().isOn);
        }
    }

    public class HotPageTests : AppTest
    {
        const string Hot = "UIRoot/WorldRoot/HotPage(Clone)/";

        [Fact]
        public void EscapeOnAPageOpenedFromTheTabGoesBackToTheTab()
        {
            BootHome();
            List<string> scenes = new List<string>();
            // Scene loads are recorded only from here on, after BootHome, so the list holds just
            // what the following steps cause.
            SceneManager.sceneLoaded += (scene, mode) => scenes.Add(scene.name);

            Do("click " + Hot + "CollectBtn", "key Escape");

            // An empty list means Escape closed the page CollectBtn opened and returned to the Hot
            // tab without loading any scene.
            Assert.Empty(scenes);
            Assert.NotNull(Active(Hot + "HotItem0"));
            Assert.Null(Active("UIRoot/WorldRoot/PanoramaPage(Clone)"));
        }

        [Fact]
        public void EscapeGoesBackToStartAlsoAfterAChannelViewWasLeftByAnotherTab()
        {
            BootHome();
            List<string> scenes = new List<string>();
            SceneManager.sceneLoaded += (scene, mode) => scenes.Add(scene.name);

            Do("key Escape");
            // From the Hot tab a single Escape loads Start and then MainUI.
            Assert.Equal(new[] { "Start", "MainUI" }, scenes);

            Do("click UIRoot/WorldRoot/HomeMenu(Clone)/GridGroup/LatestBtn", "click UIRoot/WorldRoot/ThreeDPage/PanoramaPage/PanHotGroup/AllBtn");
            Do("click UIRoot/WorldRoot/HomeMenu(Clone)/GridGroupSmall/HotBtn", "key Escape", "key Escape");
            // Each of the two Escapes adds its own Start and MainUI pair, so the channel view left
            // open by the ThreeD tab does not take an Escape pressed on the Hot tab.
            Assert.Equal(new[] { "Start", "MainUI", "Start", "MainUI", "Start", "MainUI" }, scenes);
        }
    }

    public class ThreeDPageTests : AppTest
    {
        const string Page = "UIRoot/WorldRoot/ThreeDPage/PanoramaPage/";

        /// <summary>
        /// Opens the Latest tab, enters its first hot card and checks its title, then AllBtn shows
        /// the channel list used by each test below.
        /// </summary>
        void OpenChannels()
        {
            BootHome();
            Do("click UIRoot/WorldRoot/HomeMenu(Clone)/GridGroup/LatestBtn");
            Do("enter " + Page + "PanHotGroup/PanHotItem0");
            Assert.Equal("Stage Concert", TextAt(Page + "PanHotGroup/PanHotItem0/Image/Image (1)/TxtName"));
            Do("click " + Page + "PanHotGroup/AllBtn");
        }

        [Fact]
        public void AllShowsTheChannelsWithTheFirstOnesFirstPage()
        {
            OpenChannels();

            // The first channel is preselected on its first page; there are only two page buttons,
            // the second labelled 2, so Movies has two pages.
            Assert.Equal("Movies", TextAt(Page + "Toggle3DGroup/Toggle0/Text"));
            Assert.True(Active(Page + "Toggle3DGroup/Toggle0").GetComponent<Toggle>().isOn);
            Assert.Equal("Stage Concert", TextAt(Page + "GridGroup/ChannelItem0/TxtName"));
            Assert.Equal("2", TextAt(Page + "PageGroup1/TogglePageBtn1/Text"));
            Assert.Null(Active(Page + "PageGroup1/TogglePageBtn2"));
        }

        [Fact]
        public void PageTogglesAndArrowsMoveThroughThePages()
        {
            OpenChannels();
            Do("click " + Page + "Toggle3DGroup/Toggle2", "click " + Page + "PageGroup1/TogglePageBtn1");
            // Eight cards per page: page 2 of the third channel starts at Archive 9, so page 1
            // holds Archive 1 to 8.
            Assert.Equal("Archive 9", TextAt(Page + "GridGroup/ChannelItem0/TxtName"));

            // Page 10's posters come after page 11, of five sets, has cleared the last three cards.
            Console("click " + Page + "PageGroup1/TogglePageBtn9");
            Do("click " + Page + "PageGroup1/BtnRight/Btn");
            // BtnRight past page 10 shifts the page buttons, so the first one now reads 11.
            Assert.Equal("11", TextAt(Page + "PageGroup1/TogglePageBtn0/Text"));
            Assert.Equal("Archive 81", TextAt(Page + "GridGroup/ChannelItem0/TxtName"));
            // Page 11 starts at (11 - 1) * 8 + 1 = 81 and holds five videos, 81 to 85, so the
            // sixth card, ChannelItem5, has neither an entry button nor a poster.
            Assert.Null(Active(Page + "GridGroup/ChannelItem5/BtnEntry"));
            Assert.Null(Active(Page + "GridGroup/ChannelItem5/ImgChannel").GetComponent<RawImage>().texture);

            Do("click " + Page + "PageGroup1/BtnLeft/Btn", "click " + Page + "PageGroup1/TogglePageBtn0");
            // BtnLeft shifts the buttons back, so the first one is page 1 again.
            Assert.Equal("Archive 1", TextAt(Page + "GridGroup/ChannelItem0/TxtName"));
        }

        [Fact]
        public void TheChosenChannelAndPageComeBackAfterPlayback()
        {
            OpenChannels();
            Do("click " + Page + "PageGroup1/TogglePageBtn1");

            Do("enter " + Page + "GridGroup/ChannelItem0", "click " + Page + "GridGroup/ChannelItem0/BtnPlay");
            Assert.Equal("VRPlayer", SceneManager.GetActiveScene().name);
            // Loading MainUI ends playback; the two seconds let the scene and its pages come back
            // before the checks.
            SceneController.LoadScene("MainUI");
            EngineLoop.RunSeconds(2f);

            // Page 2 of the same channel is restored, its first card being Harbour Sunset.
            Assert.True(Active(Page + "PageGroup1/TogglePageBtn1").GetComponent<Toggle>().isOn);
            Assert.Equal("Harbour Sunset", TextAt(Page + "GridGroup/ChannelItem0/TxtName"));

            // Another channel then starts at its first page.
            Do("click " + Page + "Toggle3DGroup/Toggle2");
            Assert.Equal("Archive 1", TextAt(Page + "GridGroup/ChannelItem0/TxtName"));
        }
    }

    public class PanoramaPageTests : AppTest
    {
        const string Page = "UIRoot/WorldRoot/PanormaPage/PanoramaPage/";

        /// <summary>
        /// Opens the Channel tab, shows all channels, picks Toggle10 (Interactive, whose first
        /// sub-channel is Games) and then its seventh sub-channel.
        /// </summary>
        void OpenHosts()
        {
            BootHome();
            Do("click UIRoot/WorldRoot/HomeMenu(Clone)/GridGroup/ChannelBtn");
            Assert.NotNull(Active(Page + "PanHotGroup/PanHotItem6"));
            Do("click " + Page + "PanHotGroup/AllBtn", "click " + Page + "ToggleGroup/Toggle10");
            Assert.Equal("Interactive", TextAt(Page + "ToggleGroup/Toggle10/Text"));
            Assert.Equal("Games", TextAt(Page + "ChildGroup/ChildToggle0/Text"));
            Do("click " + Page + "ChildGroup/ChildToggle6");
        }

        [Fact]
        public void ASubChannelShowsItsVideosPaged()
        {
            OpenHosts();
            Assert.Equal("Harbour Sunset", TextAt(Page + "GridGroup/ChannelItem0/TxtName"));

            Do("click " + Page + "PageGroup1/TogglePageBtn1");

            Assert.Equal("Jungle Rain", TextAt(Page + "GridGroup/ChannelItem0/TxtName"));
            // Page 2 holds a single video: the second card's text is null, not merely empty.
            Assert.Null(Active(Page + "GridGroup/ChannelItem1/TxtName").GetComponent<Text>().text);
        }

        [Fact]
        public void TheChosenSubChannelAndPageComeBackFromTheDetails()
        {
            OpenHosts();
            Do("click " + Page + "PageGroup1/TogglePageBtn1");

            Do("enter " + Page + "GridGroup/ChannelItem0", "click " + Page + "GridGroup/ChannelItem0/BtnEntry");
            // Opening the details leaves the sub-channel page inactive.
            Assert.Null(Active(Page));
            Do("click UIRoot/WorldRoot/DetailsPage(Clone)/DetailsPage/BtnBack");
            // The second of running lets the page come back before the restored sub-channel and
            // page are read.
            EngineLoop.RunSeconds(1f);

            Assert.True(Active(Page + "ChildGroup/ChildToggle6").GetComponent<Toggle>().isOn);
            Assert.Equal("Jungle Rain", TextAt(Page + "GridGroup/ChannelItem0/TxtName"));
        }
    }

    public class BrandPageTests : AppTest
    {
        /// <summary>
        /// The brand wall is a clone holding a SpecialPanel; a brand's videos open in a separate
        /// PanoramaPage clone.
        /// </summary>
        const string Wall = "UIRoot/WorldRoot/BrandPage(Clone)/SpecialPanel/";
        const string Brand = "UIRoot/WorldRoot/PanoramaPage(Clone)/PanoramaPage/";

        [Fact]
        public void TheBrandWallIsPaged()
        {
            BootHome();
            Do("click UIRoot/WorldRoot/HomeMenu(Clone)/GridGroup/SpecialBtn");
            Assert.Equal("Peak Studio", TextAt(Wall + "GridGroup/SpecialItem0/TxtSpeName"));

            Do("click " + Wall + "PageGroup1/TogglePageBtn1");

            Assert.Equal("Wind Line", TextAt(Wall + "GridGroup/SpecialItem0/TxtSpeName"));
        }

        [Fact]
        public void ABrandsLogoOpensItsVideosPaged()
        {
            BootHome();
            Do("click UIRoot/WorldRoot/HomeMenu(Clone)/GridGroup/SpecialBtn", "enter " + Wall + "GridGroup/SpecialItem0");
            Do("click " + Wall + "GridGroup/SpecialItem0/BtnEntry");
            // The logo's entry button opens that PanoramaPage clone titled with the brand's name.
            Assert.Equal("Peak Studio", TextAt(Brand + "Title/Text"));
            Assert.Equal("Alpine Dawn", TextAt(Brand + "GridGroup/ChannelItem0/TxtName"));

            Do("click " + Brand + "PageGroup1/TogglePageBtn1");

            Assert.Equal("Jungle Rain", TextAt(Brand + "GridGroup/ChannelItem0/TxtName"));
            Do("click " + Brand + "BtnBack");
            // BtnBack returns to the wall, which is active again.
            Assert.NotNull(Active(Wall));
        }

        [Fact]
        public void ABrandsCardPlaysItsFirstVideo()
        {
            BootHome();
            Do("click UIRoot/WorldRoot/HomeMenu(Clone)/GridGroup/SpecialBtn", "enter " + Wall + "GridGroup/SpecialItem1");
            // The card's own entry button, inside SpecialListItem, plays the brand's first video
            // in the Cinema scene instead of listing videos; the chosen video belongs to set 1011.
            Do("click " + Wall + "GridGroup/SpecialItem1/SpecialListItem/BtnEntry");

            Assert.Equal("Cinema", SceneManager.GetActiveScene().name);
            Assert.Equal("1011", AppConst.selectedVideoData.videoSetID);
        }
    }

    public class SubjectPageTests : AppTest
    {
        const string Topics = "UIRoot/WorldRoot/SubjectPage(Clone)/SubjectPanel/";
        const string Topic = "UIRoot/WorldRoot/PanoramaPage(Clone)/PanoramaPage/";

        [Fact]
        public void TopicsArePagedAndATopicShowsItsVideosPaged()
        {
            BootHome();
            // Page 1's covers, still on their way, stay off the cards page 2 cleared.
            Console("click UIRoot/WorldRoot/HomeMenu(Clone)/GridGroup/SubjectBtn");
            Do("click " + Topics + "PageGroup1/TogglePageBtn1");
            Assert.Equal("Rainy Days", TextAt(Topics + "GridGroup/SubjectItem0/TitleTxt"));
            Assert.Null(Active(Topics + "GridGroup/SubjectItem1/Img").GetComponent<RawImage>().texture);

            // Back on page 1, the first topic's entry opens its videos in a PanoramaPage clone
            // titled with the topic.
            Do("click " + Topics + "PageGroup1/TogglePageBtn0", "enter " + Topics + "GridGroup/SubjectItem0");
            Do("click " + Topics + "GridGroup/SubjectItem0/BtnEntry");
            Assert.Equal("Best of Nature", TextAt(Topic + "Title/Text"));
            Do("click " + Topic + "PageGroup1/TogglePageBtn1");

            Assert.Equal("Jungle Rain", TextAt(Topic + "GridGroup/ChannelItem0/TxtName"));
        }

        [Fact]
        public void BackClosesTheTopicAndShowsTheTopicsAgain()
        {
            BootHome();
            Do("click UIRoot/WorldRoot/HomeMenu(Clone)/GridGroup/SubjectBtn", "enter " + Topics + "GridGroup/SubjectItem0");
            Do("click " + Topics + "GridGroup/SubjectItem0/BtnEntry");

            Do("click " + Topic + "BtnBack");

            // BtnBack leaves no topic page active, and the topics list shows its first topic
            // again.
            Assert.Null(Active(Topic));
            Assert.Equal("Best of Nature", TextAt(Topics + "GridGroup/SubjectItem0/TitleTxt"));
        }
    }

    public class CinemaHallPageTests : AppTest
    {
        const string Halls = "UIRoot/WorldRoot/CinemaHallPage(Clone)/MiddlePart/";

        [Fact]
        public void HallsShowTheirProgrammesAndPlayEntersTheLiveCinema()
        {
            BootHome();
            Do("click UIRoot/WorldRoot/HomeMenu(Clone)/GridGroup/HallBtn");
            Assert.Equal("Hall Two", TextAt(Halls + "Item1/Up/TitleName"));
            Assert.Equal("Robot Duel", TextAt(Halls + "Item1/PlayList/List/Item0/ItemName"));
            // Hall Two lists two programmes: a third row, Item2, is not active.
            Assert.Null(Active(Halls + "Item1/PlayList/List/Item2"));

            Do("click " + Halls + "Item1/PlayBtn");

            Assert.Equal("LiveCinemaDemo", SceneManager.GetActiveScene().name);
            // PlayBtn keeps the chosen hall's data in AppConst.singleCinemaHallData.
            Assert.Equal("Hall Two", AppConst.singleCinemaHallData.data.title);
        }
    }
}
