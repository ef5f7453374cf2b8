/*
 * Drives the in-player control ring for live and cinema playback. A row of four toggles opens the
 * talk, volume, lighting and lock sub-panels one at a time, and each sub-panel has a back button
 * that returns to the function row. Refresh syncs the volume slider and hooks escape and
 * end-of-playback to the back action; Hide unhooks them and releases any view lock. Pointer enter
 * and exit on the ring stop and start a timer that folds an open sub-panel away, except while the
 * view is locked. Button artwork swaps between sprites and sprite states that Awake caches from
 * pairs of visible and hidden buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer.Internal;

public class PlayerLiveCinemaPage : BasePlayerUIPage
{
    /// <summary>
    /// Root of all the sub-panels. It receives the punch-scale animation and the pointer enter and
    /// exit triggers.
    /// </summary>
    private GameObject CenterAxisPanel;
    /// <summary>
    /// Sub-panel opened last by a toggle, which RotateHide hides. It stays set after hiding, so a
    /// later RotateHide just hides the same panel again.
    /// </summary>
    private GameObject currentShownObj;
    private GameObject FunctionPanel;
    private GameObject TalkPanel;
    private GameObject VolumePanel;
    private GameObject LightingPanel;
    private GameObject UnlockPanel;
    private GameObject CinemaListPanel;

    private ToggleGroup toggleGroup;
    private Toggle toggleTalk;
    private Toggle toggleVolume;
    private Toggle toggleLighting;
    private Toggle toggleLock;

    private Button btnVolOn;
    private Button btnVolOff;
    private Button btnLightingOn;
    private Button btnLightingOff;
    private Button btnUnlock;
    private Button btnTalkBack;
    private Button btnVolumeBack;
    private Button btnLightingBack;
    private Button btnShowCinemaList;
    private Button tempBtnHideCinemaList;
    private Button btnRecordMsg;
    private Button btnSentMsg;

    private Slider sliderVolBar;
    private Slider sliderLightingBar;

    private SpriteState btnVolOnSprState;
    private SpriteState btnVolOffSprState;
    private SpriteState btnLightingOnSprState;
    private SpriteState btnLightingOffSprState;
    private SpriteState btnShowCinemaListSprState;
    private SpriteState btnHideCinemaListSprState;//记录按钮的选中、未选中状态

    private Timer myTimer;

    /// <summary>
    /// True while the lock panel is open. Pointer enter and exit then leave the auto-hide timer
    /// alone. The lock toggle sets it and the unlock button clears it.
    /// </summary>
    private bool isLock=false;
    /// <summary>
    /// OnSceneSwitch also reads this as the mode to apply, and inverts it after each apply.
    /// </summary>
    private bool isCinemaShow = false;   //判断当前时播放Panoram，还是影院模式
    /// <summary>
    /// Whether the cinema list panel is open. CinemaListSwitch flips it after each press.
    /// </summary>
    private bool isCinemaListShow = false;
    /// <summary>
    /// Six cached sprites: 0 and 1 are volume on and off, 2 and 3 lighting on and off, 4 and 5 show
    /// and hide list. Each pair comes from a visible button and its hidden twin in Awake.
    /// </summary>
    private Sprite[] btnSprites;

    public PlayerLiveCinemaPage() : base(UIType.Root3D, UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/PlayerLiveCinemaPage";
    }

    public override void Awake(GameObject go)
    {
        // Slots 0 to 5 are filled below, and the button handlers index them directly.
        btnSprites = new Sprite[6];

//------------------------getComponent-------------------------
        CenterAxisPanel = go.transform.FindChild("CenterAxisPanel").gameObject;

        // Only the function row starts visible; each sub-panel opens from its own toggle.
        FunctionPanel = go.transform.FindChild("CenterAxisPanel/FunctionPanel").gameObject;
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

//------------------------Add Listener-------------------------
        toggleTalk.onValueChanged.AddListener((bool isOn) => OnToggleChanged(toggleTalk.isOn, TalkPanel));
        // These listeners read the toggle's own isOn rather than the argument, and at call time
        // that holds the same value.
        toggleVolume.onValueChanged.AddListener((bool isOn) => OnToggleChanged(toggleVolume.isOn, VolumePanel));
        toggleLighting.onValueChanged.AddListener((bool isOn) => OnToggleChanged(toggleLighting.isOn, LightingPanel));
        toggleLock.onValueChanged.AddListener((bool isOn) => OnToggleChanged(toggleLock.isOn, UnlockPanel, true));
        AddTriggersEvent(CenterAxisPanel, EventTriggerType.PointerEnter,OnEnterFuncPanel);//添加点击unity3d ui Panel触发事件
        AddTriggersEvent(CenterAxisPanel, EventTriggerType.PointerExit, OnExitFuncPanel);

        btnShowCinemaList = FunctionPanel.transform.FindChild("btnShowCinemaList").GetComponent<Button>();
        btnShowCinemaList.onClick.AddListener(() => CinemaListSwitch());
        // The hide-list button is never shown. It only supplies the sprite and sprite state that
        // CinemaListSwitch copies onto the show button.
        tempBtnHideCinemaList = FunctionPanel.transform.FindChild("tempBtnHideCinemaList").GetComponent<Button>();
        tempBtnHideCinemaList.gameObject.SetActive(false);
        btnSprites[4] = btnShowCinemaList.image.sprite;
        btnSprites[5] = tempBtnHideCinemaList.image.sprite;
        btnShowCinemaListSprState = btnShowCinemaList.spriteState;
        btnHideCinemaListSprState = tempBtnHideCinemaList.spriteState;

        btnTalkBack = TalkPanel.transform.FindChild("btnBackBg/btnTalkBack").GetComponent<Button>();
        // Each back button folds its sub-panel away and brings back the function row.
        btnTalkBack.onClick.AddListener(() => RotateHide(0.2f));

        btnRecordMsg = TalkPanel.transform.FindChild("btnRecordBg/btnRecord").GetComponent<Button>();
        btnRecordMsg.onClick.AddListener(OnRecordMsgClick);
        btnSentMsg = TalkPanel.transform.FindChild("btnSentBg/btnSent").GetComponent<Button>();
        btnSentMsg.onClick.AddListener(OnSentMsgClick);



        btnVolumeBack = VolumePanel.transform.FindChild("btnBackBg/btnVolumeBack").GetComponent<Button>();
        btnVolumeBack.onClick.AddListener(() => RotateHide(0.2f));

        btnVolOn = VolumePanel.transform.FindChild("imgBg/btnVolOn").GetComponent<Button>();
        btnVolOn.gameObject.SetActive(true);
        btnVolOn.onClick.AddListener(OnVolSwitch);
        // tempbtnVolOff stays hidden and only donates its artwork to btnVolOn.
        btnVolOff = VolumePanel.transform.FindChild("imgBg/tempbtnVolOff").GetComponent<Button>();
        btnVolOff.gameObject.SetActive(false);
        btnSprites[0] = btnVolOn.image.sprite;
        btnSprites[1] = btnVolOff.image.sprite;
        btnVolOnSprState = btnVolOn.spriteState;
        btnVolOffSprState = btnVolOff.spriteState;//spriteState是一个struct，不是引用类型，不是拷贝到一个新的地方用就好了。
        sliderVolBar = VolumePanel.transform.FindChild("imgBg/sliderVolume").GetComponent<Slider>();
        // This also fires when Refresh assigns the slider value, if that value differs from the
        // current one.
        sliderVolBar.onValueChanged.AddListener(OnVolumeSliderValueChanged);


        btnLightingBack = LightingPanel.transform.FindChild("btnBackBg/btnLightingBack").GetComponent<Button>();
        btnLightingBack.onClick.AddListener(() => RotateHide(0.2f));

        btnLightingOn = LightingPanel.transform.FindChild("imgBg/btnLightingOn").GetComponent<Button>();
        btnLightingOn.gameObject.SetActive(true);
        // The on button flips the cinema mode directly, while the slider first sets the mode from
        // its value.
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
        base.Awake(go);
    }


    public override void Refresh()
    {
        // The slider is synced only when a player with a control exists, because its change
        // handler mutes and unmutes through that control.
        if (null != MediaPlayerManager.MediaPlayer && MediaPlayerManager.MediaPlayer.Control != null)
        {

            sliderVolBar.value = BaseDevice.GetDevice().GetVolumeNow();
        }
        MediaPlayerManager.SwitchEventSystem(false);
        // These handlers are added on every Refresh and removed in Hide.
        InputManager.OnEscapeClick += OnBackClick;
        MediaPlayerManager.OnFinishedPlaying += OnBackClick;
        base.Refresh();
    }

    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnBackClick;
        MediaPlayerManager.OnFinishedPlaying -= OnBackClick;
        // A lock from the lock toggle does not outlive the page.
        BaseVRModule.SetupVRModule().LockView(false);
        base.Hide();
    }


    public override void OnBackClick()
    {
        base.OnBackClick();
    }
    /// <summary>
    /// Only the lock toggle passes islock: its panel holds the unlock button.
    /// </summary>
    private void OnToggleChanged(bool isOn, GameObject currentObj, bool islock = false)
    {
        // isOn was read before this call, so clearing the group does not change the branch taken
        // below. Any off callback it fires runs first, and the pressed toggle's panel is still
        // shown afterwards, so the toggles end up off and act as buttons.
        toggleGroup.SetAllTogglesOff();

        currentObj.SetActive(isOn);
        if (isOn)
        {
            // Remembered so that the back buttons, the unlock button and the timer know which
            // panel to hide.
            currentShownObj = currentObj;
            RotateShow(0.2f);
            // The function row hides while a sub-panel is open, so only one toggle can be pressed
            // at a time.
            FunctionPanel.SetActive(false);
            if (islock)
            {
                // Once isLock is set, pointer exit no longer starts the auto-hide timer, so the
                // unlock panel stays until its button is pressed.
                OnLockViewClick();
                isLock = true;
            }
        }
    }

    private void RotateShow(float animDuration=0.2f)
    {
        // Punches the ring's Y scale by -0.5 and back over the duration, with vibrato and
        // elasticity 0. The ring squashes once and returns to its original scale.
        CenterAxisPanel.GetComponent<RectTransform>().DOPunchScale(new Vector3(0, -0.5f, 0), animDuration, 0, 0);
    }

    private void RotateHide(float animDuration=0.2f)
    {
        // This is the same squash as RotateShow. The panel swap below happens at once, not after
        // the animation ends.
        CenterAxisPanel.GetComponent<RectTransform>().DOPunchScale(new Vector3(0, -0.5f, 0), animDuration, 0, 0);
        if (currentShownObj!=null)
        {
            currentShownObj.SetActive(false);
        }
        FunctionPanel.SetActive(true);
    }
    private void OnEnterFuncPanel(BaseEventData data)//鼠标移入按钮检测暂停计时器
    {
        if (isLock)
        {
            return;
        }
        StopTimer();
    }
    private void OnExitFuncPanel(BaseEventData data)//鼠标移出开始计时
    {
        if (isLock)
        {
            return;
        }
        // Leaving the ring starts a timer with 3, and its callback folds the open sub-panel away
        // just as a back button would.
        StartTimer(3,()=>RotateHide(0.2f));
    }
    private void OnVolumeSliderValueChanged(float value)
    {
        // Mute is set opposite to the slider first, and OnVolSwitch then inverts the current mute
        // state. A value of 0 therefore ends muted, and any other value ends unmuted.
        MediaPlayerManager.MediaPlayer.Control.MuteAudio(value != 0);
        OnVolSwitch();
        // The device volume takes the raw slider value once the mute state is settled.
        BaseDevice.GetDevice().SetVolume(value);
    }
    private void OnVolSwitch()
    {
        // Toggles mute from the control's current state and shows the sprite for the new state.
        // When muted, it shows sprite 0 and unmutes; otherwise it shows sprite 1 and mutes. Both
        // the on button and the slider handler call it.
        if (MediaPlayerManager.MediaPlayer.Control.IsMuted())
        {
            btnVolOn.image.sprite = btnSprites[0];
            btnVolOn.spriteState = btnVolOnSprState;
            MediaPlayerManager.MediaPlayer.Control.MuteAudio(false);
        }
        else
        {
            btnVolOn.image.sprite = btnSprites[1];
            btnVolOn.spriteState = btnVolOffSprState;
            MediaPlayerManager.MediaPlayer.Control.MuteAudio(true);
        }
    }
    private void OnLightingSliderValueChanged(float value)
    {
        // A value of 0 selects panorama and any other value selects cinema, and OnSceneSwitch then
        // applies it. Example: at slider 0.5 the flag is set true, cinema is applied, and the flag
        // ends false.
        if (value==0)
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
    
    private void OnSceneSwitch()
    {
        // Applies isCinemaShow with its matching artwork and then inverts the flag, so the next
        // press of the on button applies the other mode.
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

        MediaPlayerManager.ActiveCinemaModel(isCinemaShow);
        isCinemaShow = !isCinemaShow;
    }

    private void OnLockViewClick()
    {
        
        // Locks the view and swaps the follow page for the gaze page. OnUnlockViewClick reverses
        // both and also closes the unlock panel.
        BaseVRModule.SetupVRModule().LockView(true);
        UIManager.ClosePage<FollowPage>();
        UIManager.ShowPage<GazePage>();
        
    }

    private void OnUnlockViewClick()
    {
        RotateHide(0.2f);
        UIManager.ClosePage<GazePage>();
        UIManager.ShowPage<FollowPage>();
        BaseVRModule.SetupVRModule().LockView(false);
        isLock = false;
    }

    private IEnumerator PlayVideo()
    {
        // Waits 0.2 seconds before loading the selected video's URL.
        yield return new WaitForSeconds(0.2f);
        MediaPlayerManager.LoadVideo(AppConst.selectedVideoData.selectedUrl);
    }

    private void CinemaListSwitch()//ShowListButton changeSprite
    {
        // The panel is set from the flag before the flag flips. Example: with the list hidden, the
        // panel opens and the button takes sprite 5 and the hide state; the next press closes it
        // and restores sprite 4.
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

    private void OnRecordMsgClick()
    {
        Debug.Log("Begin to Record your Voiec!");
    }

    private void OnSentMsgClick()
    {
        Debug.Log("Sent your Msg Successful!");
    }
        
}
