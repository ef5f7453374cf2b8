/*
 * Enters a live cinema hall through the home menu and checks its stream, voice room, side panels,
 * hall list and the way back to MainUI, plus the chat events a device raises. The hall tests share
 * EnterHallOne, which boots the app and waits for the LiveCinemaDemo scene; the chat test only
 * boots and registers this class's three handlers. Those handlers append to the chat list, and the
 * join handler also adds a message item, so the assertions read both the handler calls and
 * ShowMsg's children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galrinex.VrPlayer.Device;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace VrPlayer.Tests
{
    public class LiveCinemaTests : AppTest
    {
        const string Demo = "UIRoot/WorldRoot/PlayerLiveCinemaDemo(Clone)/";
        const string Axis = Demo + "CenterAxisPanel/";

        /// <summary>
        /// Holds each handler call as its name and argument, in arrival order.
        /// </summary>
        readonly List<string> chat = new List<string>();

        /// <summary>
        /// Enters Hall One (flat films, voice room 7001) from the home menu's hall tab, with no
        /// video played before in the run.
        /// </summary>
        static void EnterHallOne()
        {
            Environment.SetEnvironmentVariable("VRPLAYER_CLIP_SECONDS", "60");
            // Set before Boot, as PlaybackTest does, so the first-use guide counts as seen.
            PlayerPrefs.SetInt("FirstUseFlag", 1);
            Boot();
            Console("click UIRoot/WorldRoot/HomeMenu(Clone)/GridGroup/HallBtn");
            EngineLoop.RunSeconds(1f);
            // Console answers a click that reached its button with text starting with clicked; the
            // two seconds after it let the scene load.
            Assert.StartsWith("clicked", Console("click UIRoot/WorldRoot/CinemaHallPage(Clone)/MiddlePart/Item0/PlayBtn"));
            EngineLoop.RunSeconds(2f);
            Assert.Equal("LiveCinemaDemo", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void AHallPlaysItsStreamInItsVoiceRoomAndBackLeavesBoth()
        {
            EnterHallOne();
            Assert.True(LiveMediaPlayerManager.MediaPlayer.Control.IsPlaying());
            // Frames are named after their URL, as Clip in PlaybackTest reads them, so v=hall1
            // shows the stream is Hall One's.
            Assert.Contains("v=hall1", LiveMediaPlayerManager.MediaPlayer.TextureProducer.GetTexture().name);
            Assert.NotNull(Active("CompleteCinema/TwoDScreen"));
            // Hall One shows films flat: the 2D screen is active and the left-eye screen is not.
            Assert.Null(Active("CompleteCinema/LeftScreen"));
            Assert.Equal("7001", PhotonNetwork.room.Name);

            // Back while the view is locked leaves the lock in the hall.
            Console("click " + Axis + "FunctionPanel/btnLock");
            // Console reports an exception in its answer, so the absence of threw shows back ran
            // through while locked.
            Assert.DoesNotContain("threw", Console("click " + Demo + "TopFuncBar/DanmukuSwitch/btnBack"));
            EngineLoop.RunSeconds(1f);
            Assert.False(PhotonNetwork.inRoom);
            Assert.Equal("MainUI", SceneManager.GetActiveScene().name);
            Console("look 0 40");
            // A 40 degree look reaching the head within one degree shows the head turns freely in
            // MainUI.
            Assert.Equal(40f, BaseVRModule.SetupVRModule().HeadObj.localEulerAngles.y, 1);
            Assert.NotNull(Active("UIRoot/WorldRoot/CinemaHallPage(Clone)/MiddlePart/Item0/PlayBtn"));

            // OnEscapeClick is null when nothing is subscribed, and the empty delegate keeps
            // GetInvocationList from failing on it; no handler may still target a
            // PlayerLiveCinemaDemo.
            Assert.DoesNotContain((InputManager.OnEscapeClick ?? delegate { }).GetInvocationList(), handler => handler.Target is PlayerLiveCinemaDemo);
        }

        [Fact]
        public void EachLivePanelOpensAloneAndSetsVolumeLightingLockAndVoice()
        {
            EnterHallOne();
            var control = LiveMediaPlayerManager.MediaPlayer.Control;
            Console("click " + Axis + "FunctionPanel/btnTalk");
            Assert.NotNull(Active(Axis + "TalkPanel/btnRecordBg/btnRecord"));
            // The talk panel replaces the function panel and its back button closes it; opening
            // talk a second time checks it can be reopened.
            Assert.Null(Active(Axis + "FunctionPanel"));
            Console("click " + Axis + "TalkPanel/btnBackBg/btnTalkBack");
            Assert.Null(Active(Axis + "TalkPanel"));
            Console("click " + Axis + "FunctionPanel/btnTalk");
            Assert.NotNull(Active(Axis + "TalkPanel"));
            Console("click " + Axis + "TalkPanel/btnBackBg/btnTalkBack");

            Console("click " + Axis + "FunctionPanel/btnVolume");
            Console("set " + Axis + "VolumePanel/imgBg/sliderVolume 0.7");
            Assert.False(control.IsMuted());
            Assert.Equal(0.7f, BaseDevice.GetDevice().GetVolumeNow(), 3);
            Console("set " + Axis + "VolumePanel/imgBg/sliderVolume 0");
            // A slider value of 0 mutes the stream, while 0.7 sets the device volume to 0.7 and
            // leaves it unmuted.
            Assert.True(control.IsMuted());
            Console("click " + Axis + "VolumePanel/btnBackBg/btnVolumeBack");

            Console("click " + Axis + "FunctionPanel/btnLighting");
            Console("click " + Axis + "LightingPanel/imgBg/btnLightingOn");
            // The lighting button toggles the Cinema object: the first press hides it, the second
            // brings it back.
            Assert.Null(Active("CompleteCinema/Cinema"));
            Console("click " + Axis + "LightingPanel/imgBg/btnLightingOn");
            Assert.NotNull(Active("CompleteCinema/Cinema"));
            Console("click " + Axis + "LightingPanel/btnBackBg/btnLightingBack");

            Console("click " + Axis + "FunctionPanel/btnLock");
            Assert.Null(Active(Axis + "FunctionPanel"));
            Assert.NotNull(Active("UIRoot/WorldRoot/GazePage(Clone)/GazeCircle"));
            // Locking hides the function panel and the follow page and shows the gaze circle.
            Assert.Null(Active("UIRoot/FollowRoot/FollowPage(Clone)"));
            // Locked, leaving the panel starts no timer that would hide the unlock button.
            Console("exit " + Demo + "CenterAxisPanel");
            // 3.5 seconds pass before the unlock click, so a hide timer started on exit would
            // already have run.
            EngineLoop.RunSeconds(3.5f);
            Console("click " + Axis + "UnlockPanel/btnUnlock");
            Assert.Null(Active(Axis + "UnlockPanel"));
            Assert.NotNull(Active(Axis + "FunctionPanel/btnTalk"));
            // Unlocking restores the function panel and the follow page's recenter button.
            Assert.NotNull(Active("UIRoot/FollowRoot/FollowPage(Clone)/BtnRecenter"));

            Console("click " + Demo + "TopFuncBar/DanmukuSwitch/btnOpenDanmuku");
            // btnOpenDanmuku turns on the voice recorder's transmission.
            Assert.True(((PhotonVoiceRecorder)UnityEngine.Object.FindObjectOfType(typeof(PhotonVoiceRecorder))).Transmit);
        }

        [Fact]
        public void TheHallListShowsSixRowsScrollingRecyclesThemAndHidingTheListHidesThem()
        {
            EnterHallOne();
            Console("click " + Axis + "FunctionPanel/btnShowCinemaList");
            // One frame lets the list panel build its rows before they are read.
            EngineLoop.Frame();
            CinemaUIScroller scroller = Active(Axis + "CinemaListPanel").GetComponent<CinemaUIScroller>();
            // Six rows are shown at first, indices 0 to 5.
            Assert.Equal(Enumerable.Range(0, 6), scroller.ShownItemsList.Select(item => item.Index).OrderBy(i => i));

            // No drag here: the content moves three rows down as a drag moves it, and the
            // ScrollRect reports it.
            scroller.Container.anchoredPosition = new Vector2(0f, 3 * scroller.CellHeight + 1f);
            scroller.ScrollRect.onValueChanged.Invoke(new Vector2(0f, 0.9f));
            // Three cell heights plus one unit shifts the shown window to indices 3 to 8, so rows
            // 0 to 2 were recycled.
            Assert.Equal(Enumerable.Range(3, 6), scroller.ShownItemsList.Select(item => item.Index).OrderBy(i => i));
            CinemaScrollItem last = scroller.ShownItemsList.Single(item => item.Index == 8);
            Assert.Equal("LiveCinema08", last.name);
            Assert.Equal("影厅 NO.8", last.txtCinemaName.text);
            // Recycled row 8 is renamed, relabelled and placed at -8 cell heights under the
            // container, rows sitting one cell height apart from index 0 at y 0.
            Assert.Equal(-8 * scroller.CellHeight, last.transform.localPosition.y);
            Assert.Same(scroller.Container, last.transform.parent);

            Console("click " + Axis + "FunctionPanel/btnShowCinemaList");
            // Pressing the list button again hides the shown rows with the list.
            Assert.False(last.gameObject.activeInHierarchy);
        }

        [Fact]
        public void ChatEventsFromThePhoneAppReachTheHandlerOfTheirNameAndNoneEchoesTheSendersMessage()
        {
            Boot();
            // Handlers are registered as methods, each event reaching the one whose name it
            // carries.
            MsgRecevier.Instance.Register(OnJoinRoom);
            MsgRecevier.Instance.Register(OnMsgRecevied);
            MsgRecevier.Instance.Register(OnVioceError);
            BaseDevice device = BaseDevice.GetDevice();
            device.InitChat("1111");
            device.JoinRoom("301");
            device.SendChatMsg("301", "hello");
            device.StartTalk();
            // One frame lets the device's events arrive before the list is read.
            EngineLoop.Frame();

            // The room holds only this user: the message sent comes back to nobody.
            Assert.Equal(new[] { "OnJoinRoom 1111", "OnVioceError MSP_ERROR_NO_DATA" }, chat);
            Transform item = ShowMsg.Instance.transform.GetChild(0);
            Assert.Equal("1111", item.Find("TxtSender").GetComponent<Text>().text);
            // The first ShowMsg item is the one OnJoinRoom created, with the joined user as
            // sender.
            Assert.Equal("加入房间", item.Find("TxtMsg").GetComponent<Text>().text);
            ShowMsg.Instance.ClearItems();
            EngineLoop.Frame();
            // ClearItems followed by a frame leaves ShowMsg with no children.
            Assert.Equal(0, ShowMsg.Instance.transform.childCount);
        }

        void OnJoinRoom(string msg)
        {
            chat.Add("OnJoinRoom " + msg);
            // Also creates the message item the chat test reads back from ShowMsg.
            ShowMsg.Instance.CreateItem(msg, "加入房间");
        }

        void OnMsgRecevied(string msg)
        {
            chat.Add("OnMsgRecevied " + msg);
        }

        void OnVioceError(string msg)
        {
            chat.Add("OnVioceError " + msg);
        }
    }
}
