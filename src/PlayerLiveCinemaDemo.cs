/*
 * Runs a 3D player page for a live cinema room. Awake looks up the prefab's panels and controls,
 * wires their events and caches alternate button sprites. Refresh starts the stream, syncs the
 * volume slider, hooks back handling and joins the Photon room for the current hall. A bar of
 * toggles swaps itself for one sub-panel at a time. A back button, or a 3-second timer after the
 * pointer leaves, returns to the bar, except while the view is locked. Two-look buttons switch by
 * copying sprites taken from hidden companion buttons, guided by boolean fields. Back, escape or
 * end of playback closes the video, the page and the room.
 */
using UnityEngine;
using System.Collections;
using Galrinex.VrPlayer.Internal;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections.Generic;

public class PlayerLiveCinemaDemo : BasePlayerUIPage
{
    GameObject CenterAxisPanel;
    GameObject TopFuncBar;

    GameObject VideoListPanel;

    /// <summary>
    /// Sub-panel opened last by a toggle, which RotateHide hides. It is never cleared, so hiding it
    /// again is harmless.
    /// </summary>
    GameObject currentShownObj;

    GameObject FunctionPanel;

    GameObject TalkPanel;
    GameObject VolumePanel;
    GameObject LightingPanel;
    GameObject UnlockPanel;
    GameObject CinemaListPanel;

    ToggleGroup toggleGroup;

    Toggle toggleTalk;
    Toggle toggleVolume;
    Toggle toggleLighting;
    Toggle toggleLock;

    Button btnVolOn;
    Button btnVolOff;

    Button btnLightingOn;
    Button btnLightingOff;

    Button btnUnlock;
    Button btnTalkBack;
    Button btnVolumeBack;
    Button btnLightingBack;
    Button btnShowCinemaList;
    Button tempBtnHideCinemaList;
    Button btnRecordMsg;
    Button btnSentMsg;
    Button btnOpenRealtimeVoice;
    Button tempBtnCloseRealtimeVoice;
    Button btnBack;


    Slider sliderVolBar;
    Slider sliderLightingBar;

    /// <summary>
    /// Paired with btnSprites: each two-look button swaps both its image sprite and its sprite
    /// state, so the pressed and highlighted looks match the shown icon.
    /// </summary>
    SpriteState btnVolOnSprState;
    SpriteState btnVolOffSprState;
    SpriteState btnLightingOnSprState;
    SpriteState btnLightingOffSprState;
    SpriteState btnShowCinemaListSprState;
    SpriteState btnHideCinemaListSprState;
    SpriteState btnOpenRealtimeTalkSprState;
    SpriteState btnCloseRealtimeTalkSprState;


    /// <summary>
    /// At most one auto-hide timer is pending, because StartTimer cancels the previous one before
    /// registering a new one.
    /// </summary>
    Timer myTimer;

    /// <summary>
    /// True while the view is locked through the lock toggle. Pointer enter and exit then leave the
    /// timer alone, so the unlock panel stays up until btnUnlock is clicked.
    /// </summary>
    bool isLock = false;

    /// <summary>
    /// Holds the state the next lighting button click will apply, not the one shown: OnSceneSwitch
    /// applies it and then flips it.
    /// </summary>
    bool isCinemaShow = false;
    bool isCinemaListShow = false;
    /// <summary>
    /// True while realtime voice is recording. It starts false to match the close icon set in
    /// Awake.
    /// </summary>
    bool isRealtimeTalk = false;

    /// <summary>
    /// Index layout: 0/1 volume on/off, 2/3 lighting on/off, 4/5 show/hide cinema list, 6/7
    /// realtime talk open/close. All are captured in Awake from the visible buttons and their
    /// hidden companions.
    /// </summary>
    Sprite[] btnSprites;

    public PlayerLiveCinemaDemo() : base(UIType.Root3D, UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/PlayerLiveCinemaDemo";
    }

    public override void Awake(GameObject go)
    {
        btnSprites = new Sprite[8];
        // If a child path is absent, FindChild returns null and the .gameObject access throws, so
        // these paths must match the prefab.
        CenterAxisPanel = go.transform.FindChild("CenterAxisPanel").gameObject;
        FunctionPanel = go.transform.FindChild("CenterAxisPanel/FunctionPanel").gameObject;
        // Only the function bar starts visible; each sub-panel is shown later by its toggle.
        FunctionPanel.SetActive(true);

        TalkPanel = go.transform.FindChild("CenterAxisPanel/TalkPanel").gameObject;
        TalkPanel.SetActive(false);
        VolumePanel = go.transform.FindChild("CenterAxisPanel/VolumePanel").gameObject;
        VolumePanel.SetActive(false);
        LightingPanel = go.transform.FindChild("CenterAxisPanel/LightingPanel").gameObject;
        LightingPanel.SetActive(false);
        UnlockPanel = go.transform.FindChild("CenterAxisPanel/UnlockPanel").gameObject;
        UnlockPanel.SetActive(false);
        CinemaListPanel = go.transform.FindChild("CenterAxisPanel/CinemaListPanel").gameObject;
        CinemaListPanel.SetActive(false);

        toggleGroup = FunctionPanel.transform.GetComponent<ToggleGroup>();

        toggleTalk = FunctionPanel.transform.FindChild("btnTalk").GetComponent<Toggle>();
        toggleVolume = FunctionPanel.transform.FindChild("btnVolume").GetComponent<Toggle>();
        toggleLighting = FunctionPanel.transform.FindChild("btnLighting").GetComponent<Toggle>();
        toggleLock = FunctionPanel.transform.FindChild("btnLock").GetComponent<Toggle>();

        // Each listener ignores its argument and reads the toggle's isOn, which holds the same
        // value at that moment.
        toggleTalk.onValueChanged.AddListener((bool isOn) => { OnToggleChanged(toggleTalk.isOn, TalkPanel); });
        toggleVolume.onValueChanged.AddListener((bool isOn) => { OnToggleChanged(toggleVolume.isOn, VolumePanel); });
        toggleLighting.onValueChanged.AddListener((bool isOn) => { OnToggleChanged(toggleLighting.isOn, LightingPanel); });
        toggleLock.onValueChanged.AddListener((bool isOn) => { OnToggleChanged(toggleLock.isOn, UnlockPanel, true); });

        AddTriggersEvent(CenterAxisPanel, EventTriggerType.PointerEnter, OnEnterFuncPanel);
        AddTriggersEvent(CenterAxisPanel, EventTriggerType.PointerExit, OnExitFuncPanel);

        btnShowCinemaList = FunctionPanel.transform.FindChild("btnShowCinemaList").GetComponent<Button>();
        btnShowCinemaList.onClick.AddListener(() => { CinemaListSwitch(); });

        tempBtnHideCinemaList = FunctionPanel.transform.FindChild("tempBtnHideCinemaList").GetComponent<Button>();
        // The hide button only lends its sprites: it is hidden right away, and the show button
        // switches between both looks.
        tempBtnHideCinemaList.gameObject.SetActive(false);

        btnSprites[4] = btnShowCinemaList.image.sprite;
        btnSprites[5] = tempBtnHideCinemaList.image.sprite;
        btnShowCinemaListSprState = btnShowCinemaList.spriteState;
        btnHideCinemaListSprState = tempBtnHideCinemaList.spriteState;

        btnTalkBack = TalkPanel.transform.FindChild("btnBackBg/btnTalkBack").GetComponent<Button>();
        btnTalkBack.onClick.AddListener(() => { RotateHide(0.3f); });

        btnRecordMsg = TalkPanel.transform.FindChild("btnRecordBg/btnRecord").GetComponent<Button>();
        btnRecordMsg.onClick.AddListener(OnRecordMsgClick);
        btnSentMsg = TalkPanel.transform.FindChild("btnSentBg/btnSent").GetComponent<Button>();
        btnSentMsg.onClick.AddListener(OnSentMsgClick);

        btnVolumeBack = VolumePanel.transform.FindChild("btnBackBg/btnVolumeBack").GetComponent<Button>();
        btnVolumeBack.onClick.AddListener(() => { RotateHide(0.3f); });
        btnVolOn = VolumePanel.transform.FindChild("imgBg/btnVolOn").GetComponent<Button>();
        btnVolOn.gameObject.SetActive(true);
        btnVolOn.onClick.AddListener(OnVolSwitch);
        // Like the other temp buttons, this one is hidden and only supplies the muted icon and its
        // sprite state.
        btnVolOff = VolumePanel.transform.FindChild("imgBg/tempbtnVolOff").GetComponent<Button>();
        btnVolOff.gameObject.SetActive(false);

        btnSprites[0] = btnVolOn.image.sprite;
        btnSprites[1] = btnVolOff.image.sprite;
        btnVolOnSprState = btnVolOn.spriteState;
        btnVolOffSprState = btnVolOff.spriteState;

        sliderVolBar = VolumePanel.transform.FindChild("imgBg/sliderVolume").GetComponent<Slider>();
        // Setting this slider's value from code, as Refresh does, also fires this listener
        // whenever the value changes.
        sliderVolBar.onValueChanged.AddListener(OnVolumeSliderValueChanged);

        btnLightingBack = LightingPanel.transform.FindChild("btnBackBg/btnLightingBack").GetComponent<Button>();
        btnLightingBack.onClick.AddListener(() => { RotateHide(0.3f); });
        btnLightingOn = LightingPanel.transform.FindChild("imgBg/btnLightingOn").GetComponent<Button>();
        btnLightingOn.gameObject.SetActive(true);
        btnLightingOn.onClick.AddListener(OnSceneSwitch);
        btnLightingOff = LightingPanel.transform.FindChild("imgBg/tempBtnLightingOff").GetComponent<Button>();
        btnLightingOff.gameObject.SetActive(false);

        btnSprites[2] = btnLightingOn.image.sprite;
        btnSprites[3] = btnLightingOff.image.sprite;
        btnLightingOnSprState = btnLightingOn.spriteState;
        btnLightingOffSprState = btnLightingOff.spriteState;

        sliderLightingBar = LightingPanel.transform.FindChild("imgBg/sliderLighting").GetComponent<Slider>();
        sliderLightingBar.onValueChanged.AddListener(OnLightingSliderValueChanged);

        btnUnlock = UnlockPanel.transform.FindChild("btnUnlock").GetComponent<Button>();
        btnUnlock.onClick.AddListener(OnUnlockViewClick);

        TopFuncBar = go.transform.FindChild("TopFuncBar").gameObject;
        btnOpenRealtimeVoice = TopFuncBar.transform.FindChild("DanmukuSwitch/btnOpenDanmuku").GetComponent<Button>();
        tempBtnCloseRealtimeVoice = TopFuncBar.transform.FindChild("DanmukuSwitch/tempBtnCloseDanmuku").GetComponent<Button>();

        btnSprites[6] = btnOpenRealtimeVoice.image.sprite;
        btnSprites[7] = tempBtnCloseRealtimeVoice.image.sprite;
        btnOpenRealtimeTalkSprState = btnOpenRealtimeVoice.spriteState;
        btnCloseRealtimeTalkSprState = tempBtnCloseRealtimeVoice.spriteState;

        btnOpenRealtimeVoice.onClick.AddListener(RealtimeTalkSwitch);
        // The visible realtime button starts with the close look, matching isRealtimeTalk being
        // false.
        tempBtnCloseRealtimeVoice.gameObject.SetActive(false);
        btnOpenRealtimeVoice.image.sprite = btnSprites[7];
        btnOpenRealtimeVoice.spriteState = btnCloseRealtimeTalkSprState;
        btnBack = TopFuncBar.transform.FindChild("DanmukuSwitch/btnBack").GetComponent<Button>();
        btnBack.onClick.AddListener(OnBackClick);
    }

    public override void Refresh()
    {
        // The video loads in a coroutine hosted on the UIRoot singleton and starts 0.2 seconds
        // later.
        Singleton<UIRoot>.Instance.StartCoroutine(PlayVideo());
        // Guarded because assigning the slider can fire OnVolumeSliderValueChanged, which needs
        // MediaPlayer.Control to exist.
        if (null != LiveMediaPlayerManager.MediaPlayer && LiveMediaPlayerManager.MediaPlayer.Control != null)
        {
            sliderVolBar.value = Galrinex.VrPlayer.Device.BaseDevice.GetDevice().GetVolumeNow();
        }

        // Each Refresh adds these handlers again and Hide removes one of each, so Refresh and Hide
        // must stay paired or back handling runs more than once.
        InputManager.OnEscapeClick += OnBackClick;
        LiveMediaPlayerManager.OnFinishedPlaying += OnBackClick;

        // The room is keyed by the current room id from the cinema hall data; OnBackClick leaves
        // it.
        Singleton<PhotonManager>.Instance.JoinRoom(AppConst.singleCinemaHallData.data.current_room.id.ToString());


        base.Refresh();
    }

    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnBackClick;
        LiveMediaPlayerManager.OnFinishedPlaying -= OnBackClick;
        // A lock from the lock toggle does not outlive the page.
        BaseVRModule.SetupVRModule().LockView(false);
        base.Hide();
    }

    public override void OnBackClick()
    {
        CloseVideo();
        UIManager.ClosePage<PlayerLiveCinemaDemo>();
        Singleton<PhotonManager>.Instance.ExitRoom();

        base.OnBackClick();
    }

    void CloseVideo()
    {
        if (null == LiveMediaPlayerManager.MediaPlayer)
        {
            return;
        }
        LiveMediaPlayerManager.CloseVideo();
    }

    #region 切换功能面板
    void OnToggleChanged(bool isOn, GameObject currentObj, bool islock = false)
    {
        // isOn was read before this call, so clearing the group here does not change which way the
        // call goes.
        toggleGroup.SetAllTogglesOff();
        currentObj.SetActive(isOn);
        if (isOn)
        {
            // Remembered so a back button or the auto-hide timer can hide it again.
            currentShownObj = currentObj;
            RotateShow(0.3f);
            FunctionPanel.SetActive(false);
            // Only the lock toggle passes islock: its panel holds the unlock button.
            if (islock)
            {
                OnLockViewClick();
                isLock = true;
            }
        }
    }
    #endregion


    #region 功能面板显示隐藏动画
    void RotateShow(float animDuration = 0.3f)
    {
        // DOPunchScale briefly squashes the Y scale by 0.25 and springs back over animDuration
        // seconds; RotateHide plays the same punch.
        CenterAxisPanel.GetComponent<RectTransform>().DOPunchScale(new Vector3(0, -0.25f, 0), animDuration);
    }

    void RotateHide(float animDuration = 0.3f)
    {
        CenterAxisPanel.GetComponent<RectTransform>().DOPunchScale(new Vector3(0, -0.25f, 0), animDuration);
        // Null until a toggle has opened a panel, so hiding before that only shows the function
        // bar.
        if (currentShownObj != null)
        {
            currentShownObj.SetActive(false);
        }
        FunctionPanel.SetActive(true);
    }
    #endregion


    #region 鼠标移入移除功能面板自动隐藏触发事件
    void OnEnterFuncPanel(BaseEventData data)
    {
        if (isLock)
        {
            return;
        }
        StopTimer();
    }

    void OnExitFuncPanel(BaseEventData data)
    {
        if (isLock)
        {
            return;
        }

        // Leaving the panel schedules a return to the function bar in 3 seconds; re-entering
        // before then cancels it.
        StartTimer(3.0f, () =>
        {
            RotateHide(0.3f);
        });
    }

    #endregion

    #region 声音音量按钮按钮和滑动条改变响应事件
    void OnVolumeSliderValueChanged(float value)
    {
        // Sets the opposite of the wanted mute state, then OnVolSwitch reads it and inverts it, so
        // a value of 0 ends muted and any other value ends unmuted, with the icon to match.
        LiveMediaPlayerManager.MediaPlayer.Control.MuteAudio(value != 0);
        OnVolSwitch();
        // The slider value also goes to the device volume, which Refresh reads back into the
        // slider.
        Galrinex.VrPlayer.Device.BaseDevice.GetDevice().SetVolume(value);
    }

    void OnVolSwitch()
    {
        // Flips the mute state and sets the icon to match the new state: the on icon when
        // unmuting, the off icon when muting.
        if (LiveMediaPlayerManager.MediaPlayer.Control.IsMuted())
        {
            btnVolOn.image.sprite = btnSprites[0];
            btnVolOn.spriteState = btnVolOnSprState;
            LiveMediaPlayerManager.MediaPlayer.Control.MuteAudio(false);
        }
        else
        {
            btnVolOn.image.sprite = btnSprites[1];
            btnVolOn.spriteState = btnVolOffSprState;
            LiveMediaPlayerManager.MediaPlayer.Control.MuteAudio(true);
        }
    }
    #endregion

    #region 场景按钮按钮和滑动条改变响应事件
    void OnLightingSliderValueChanged(float value)
    {
        // Any non-zero value turns cinema mode on and zero turns it off. For example, 0.4 sets
        // isCinemaShow true, so OnSceneSwitch shows the on icon and activates the model, then
        // leaves the flag false so the next button click turns it off.
        if (value == 0)
        {
            isCinemaShow = false;
            OnSceneSwitch();
        }
        else
        {
            isCinemaShow = true;
            OnSceneSwitch();
        }
    }
    void OnSceneSwitch()
    {
        if (isCinemaShow)
        {
            btnLightingOn.image.sprite = btnSprites[2];
            btnLightingOn.spriteState = btnLightingOnSprState;
        }
        else
        {
            btnLightingOn.image.sprite = btnSprites[3];
            btnLightingOn.spriteState = btnLightingOffSprState;
        }
        // The current value is applied before flipping, so a button click from the initial false
        // turns cinema mode off first.
        LiveMediaPlayerManager.ActiveCinemaModel(isCinemaShow);
        isCinemaShow = !isCinemaShow;
    }
    #endregion

    #region 锁屏按钮响应事件

    void OnLockViewClick()
    {
        // Locks the view and swaps FollowPage for GazePage; OnUnlockViewClick does the reverse.
        BaseVRModule.SetupVRModule().LockView(true);
        UIManager.ClosePage<FollowPage>();
        UIManager.ShowPage<GazePage>();
    }

    void OnUnlockViewClick()
    {
        // Returns to the function bar, undoes OnLockViewClick in reverse order, and re-enables the
        // auto-hide handling.
        RotateHide();

        UIManager.ClosePage<GazePage>();
        UIManager.ShowPage<FollowPage>();
        BaseVRModule.SetupVRModule().LockView(false);
        isLock = false;
    }

    #endregion

    #region 放音视
    IEnumerator PlayVideo()
    {
        yield return new WaitForSeconds(0.2f);
        // Loads the HD HLS stream address from the current cinema hall data.
        string playUrl = AppConst.singleCinemaHallData.data.play_url.hd.hls_url;

        LiveMediaPlayerManager.LoadVideo(playUrl);
    }

    #endregion

    #region CinemaList动画

    void CinemaListSwitch()
    {
        // The panel is shown when isCinemaListShow is false. From the start, the first click shows
        // the list with the hide icon and the second hides it with the show icon.
        CinemaListPanel.SetActive(!isCinemaListShow);
        if (isCinemaListShow)
        {
            btnShowCinemaList.image.sprite = btnSprites[4];
            btnShowCinemaList.spriteState = btnShowCinemaListSprState;
        }
        else
        {
            btnShowCinemaList.image.sprite = btnSprites[5];
            btnShowCinemaList.spriteState = btnHideCinemaListSprState;
        }

        isCinemaListShow = !isCinemaListShow;
    }
    #endregion

    #region 弹幕开关

    void OnRecordMsgClick()
    {
        Debug.Log("Begin to Record your Voiec!");
    }

    void OnSentMsgClick()
    {
        Debug.Log("Sent your Msg Successful!");
    }

    void RealtimeTalkSwitch()
    {
        // Turning voice on starts the Photon recorder and lowers the video volume to 0.5. Turning
        // it off stops recording and restores full volume 1.
        if (isRealtimeTalk)
        {
            btnOpenRealtimeVoice.image.sprite = btnSprites[7];
            btnOpenRealtimeVoice.spriteState = btnCloseRealtimeTalkSprState;
            LogUtil.Log("关闭实时语音");
            Singleton<PhotonManager>.Instance.ToggleRecorder(false);
            LiveMediaPlayerManager.MediaPlayer.Control.SetVolume(1);
        }
        else
        {
            btnOpenRealtimeVoice.image.sprite = btnSprites[6];
            btnOpenRealtimeVoice.spriteState = btnOpenRealtimeTalkSprState;
            LogUtil.Log("打开实时语音");
            Singleton<PhotonManager>.Instance.ToggleRecorder(true);
            LiveMediaPlayerManager.MediaPlayer.Control.SetVolume(0.5f);
        }

        isRealtimeTalk = !isRealtimeTalk;
    }
    #endregion

    #region EventTrigger注册功能
    public void AddTriggersEvent(GameObject obj, EventTriggerType eventID, UnityAction<BaseEventData> action)
    {
        EventTrigger trigger;
        // Reuses an existing EventTrigger on obj, so both pointer handlers share one component.
        if (obj.GetComponent<EventTrigger>() != null)
        {
            trigger = obj.GetComponent<EventTrigger>();
        }
        else
        {
            trigger = obj.AddComponent<EventTrigger>();
        }
        if (trigger.triggers.Count == 0)
        {
            trigger.triggers = new List<EventTrigger.Entry>();
        }
        // Each call appends a new entry, so registering the same handler twice makes it run twice
        // per event.
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = eventID;
        entry.callback.AddListener(action);
        trigger.triggers.Add(entry);
    }
    #endregion

    #region 计时器功能
    public void StartTimer(float duration, System.Action onComplete)
    {
        if (myTimer != null)
        {
            myTimer.Cancel();
        }
        myTimer = Timer.Register(duration, onComplete);
    }

    public void StopTimer()
    {
        if (myTimer != null)
        {
            myTimer.Cancel();
        }
    }
    #endregion
}
