/*
 * Runs the flat-video cinema page. Awake finds the controls under PlayerCinemaPanel, hides each
 * "temp" twin button and keeps its sprites so that one visible button can swap between two looks,
 * then wires the handlers. Refresh loads the selected URL through MediaPlayerManager, syncs the
 * volume slider to the device, starts a per-frame progress loop on the UIRoot singleton, and
 * subscribes to the escape, buffering and finished events. Hide removes those subscriptions, stops
 * the loop and unlocks the view. Awake must run before Refresh, and each Refresh needs a matching
 * Hide.
 */
using System;
using System.Collections;
using Galrinex.VrPlayer.Internal;
using UnityEngine;
using Image = UnityEngine.UI.Image;
using Slider = UnityEngine.UI.Slider;
using Toggle = UnityEngine.UI.Toggle;
using ToggleGroup = UnityEngine.UI.ToggleGroup;
using UnityEngine.UI;

/// <summary>
/// 平面视频播放界面
/// </summary>
public class PlayerCinemaPage : BasePlayerUIPage
{
    #region Unity Component
    private Button btnPlay;          //播放
    private Button btnPause;         //暂停
    private Button btnVolOn;         //开音量
    private Button btnVolOff;        //关音量
    private Button btnBack;          //返回
    private Button btnShowScene;          //显示电影院
    private Button btnHideScene;          //隐藏电影院
    private Slider sliderVolBar;     //音量滚动条
    private Slider sliderProgressBar; //视频进度滚动条
    private Text textPastTime;        //已播放时间
    private Text textTotalTime;      //总时间
    private ToggleGroup toggleGroup; //清晰度组
    private Toggle toggleSd;         //清晰度：标清
    private Toggle toggleHd;         //清晰度：高清
    private Toggle toggleUhd;        //清晰度：超清
    #endregion

    #region Logic Component
    /// <summary>
    /// Fraction of the video played: the current time divided by the duration. Only the progress
    /// loop writes it.
    /// </summary>
    private float videoPlayingPercent;    //视频播放进度
    /// <summary>
    /// Duration in milliseconds as the player reports it. A value of 0 means it is not known yet.
    /// </summary>
    private float videoDuration;         //视频时长
    private GameObject loadingPanel;
    #endregion
    private PlayerCinemaEventTriggerManager eventTriggerManager;//射线管理
    private Transform playerCinemaPanel;
    private Button btnUnlockView;
    /// <summary>
    /// Loop condition for RefreshCinemaProgress. StartCoroutine sets it and StopCoroutine clears
    /// it.
    /// </summary>
    private bool isRefreshingProgress;
    /// <summary>
    /// Starts false. OnOpenCinemaSceneClick passes its current value to ActiveCinemaModel and then
    /// flips it.
    /// </summary>
    private bool isCinemaShow;//是否显示电影院，true：显示，false：不显示

    /// <summary>
    /// 0:play, 1:pause, 2:showscene, 3:hidescene, 4:volon, 5:voloff
    /// </summary>
    private Sprite[] btnSprites;
    /// <summary>
    /// Copied from the buttons in Awake and used in pairs with btnSprites, so each swap sets both
    /// the normal sprite and the sprites for the other button states.
    /// </summary>
    private SpriteState playBtnSprState, pauseBtnSprState, showBtnSprState, hideBtnSprState, volBtnOnSprState, volBtnOffSprState;

    /// <summary>
    /// Root3D with DoNothing mode. uiPath is the prefab loaded for this page.
    /// </summary>
    public PlayerCinemaPage() : base(UIType.Root3D, UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/PlayerCinemaPage";
    }

    public override void Awake(GameObject go)
    {
        btnPlay = go.transform.FindChild("PlayerCinemaPanel/BottomPanel/btnPlay").GetComponent<Button>();
        btnPlay.gameObject.SetActive(true);
        btnPlay.onClick.AddListener(OnPlayClick);
        // The pause button is only a sprite source and stays hidden. btnPlay alone takes clicks
        // and swaps between the two looks.
        btnPause = go.transform.FindChild("PlayerCinemaPanel/BottomPanel/tempbtnPause").GetComponent<Button>();
        btnPause.gameObject.SetActive(false);

        btnSprites = new Sprite[6];
        btnSprites[0] = btnPlay.image.sprite;
        btnSprites[1] = btnPause.image.sprite;
        playBtnSprState = btnPlay.spriteState;
        pauseBtnSprState = btnPause.spriteState;

        sliderProgressBar = go.transform.FindChild("PlayerCinemaPanel/BottomPanel/sliderVideoSeekBar").GetComponent<Slider>();
        textPastTime = go.transform.FindChild("PlayerCinemaPanel/BottomPanel/textPasttime").GetComponent<Text>();
        textTotalTime = go.transform.FindChild("PlayerCinemaPanel/BottomPanel/textTotaltime").GetComponent<Text>();

        btnVolOn = go.transform.FindChild("PlayerCinemaPanel/RightPanel/btnVolOn").GetComponent<Button>();
        btnVolOn.gameObject.SetActive(true);
        btnVolOn.onClick.AddListener(OnVolOn);
        btnVolOff = go.transform.FindChild("PlayerCinemaPanel/RightPanel/tempbtnVolOff").GetComponent<Button>();
        btnVolOff.gameObject.SetActive(false);

        btnSprites[4] = btnVolOn.image.sprite;
        btnSprites[5] = btnVolOff.image.sprite;
        volBtnOnSprState = btnVolOn.spriteState;
        volBtnOffSprState = btnVolOff.spriteState;
        btnVolOn.image.sprite = btnSprites[4];
        btnVolOn.spriteState = volBtnOnSprState;
        // Audio starts unmuted, matching the on sprite set above. This line dereferences
        // MediaPlayerManager.MediaPlayer, so the player must exist before Awake runs.
        MediaPlayerManager.MediaPlayer.Control.MuteAudio(false);

        sliderVolBar = go.transform.FindChild("PlayerCinemaPanel/RightPanel/sliderVolBar").GetComponent<Slider>();
        sliderVolBar.onValueChanged.AddListener(OnVolSliderChanged);

        btnShowScene = go.transform.FindChild("PlayerCinemaPanel/RightPanel/btnShowScene").GetComponent<Button>();
        btnShowScene.onClick.AddListener(OnOpenCinemaSceneClick);
        btnShowScene.gameObject.SetActive(true);
        btnHideScene = go.transform.FindChild("PlayerCinemaPanel/RightPanel/tempbtnHideScene").GetComponent<Button>();
        btnHideScene.gameObject.SetActive(false);

        btnSprites[2] = btnShowScene.image.sprite;
        btnSprites[3] = btnHideScene.image.sprite;
        showBtnSprState = btnShowScene.spriteState;
        hideBtnSprState = btnHideScene.spriteState;
        // The show-scene button starts with the sprite at index 3 and hideBtnSprState instead of
        // its own look.
        btnShowScene.image.sprite = btnSprites[3];
        btnShowScene.spriteState = hideBtnSprState;

        // Local videos get no definition choice. The whole toggle group is hidden, the toggle
        // fields stay null, and no definition listeners are registered.
        if (AppConst.selectedVideoData.isLocal)
        {
            go.transform.FindChild("PlayerCinemaPanel/LeftPanel/toggleGroup").gameObject.SetActive(false);
        }
        else
        {
            toggleGroup = go.transform.FindChild("PlayerCinemaPanel/LeftPanel/toggleGroup").GetComponent<ToggleGroup>();
            toggleSd = go.transform.FindChild("PlayerCinemaPanel/LeftPanel/toggleGroup/toggleSd").GetComponent<Toggle>();
            toggleHd = go.transform.FindChild("PlayerCinemaPanel/LeftPanel/toggleGroup/toggleHd").GetComponent<Toggle>();
            toggleUhd = go.transform.FindChild("PlayerCinemaPanel/LeftPanel/toggleGroup/toggleUhd").GetComponent<Toggle>();
            // Each listener reads its toggle's isOn instead of the argument. Both hold the same
            // value when the event fires.
            toggleSd.onValueChanged.AddListener(isOn =>
            {
                OnDefinitionChanged(Definition.SD, toggleSd.isOn);
            });
            toggleHd.onValueChanged.AddListener(isOn =>
            {
                OnDefinitionChanged(Definition.HD, toggleHd.isOn);
            });
            toggleUhd.onValueChanged.AddListener(isOn =>
            {
                OnDefinitionChanged(Definition.UHD, toggleUhd.isOn);
            });
            // Runs after the listeners are attached. Turning on the stored definition's toggle
            // therefore fires OnDefinitionChanged, which returns early because the definition has
            // not changed.
            InitDefinitionToggle();
        }

        btnBack = go.transform.FindChild("PlayerCinemaPanel/LeftPanel/btnBack").GetComponent<Button>();
        btnBack.onClick.AddListener(OnBackClick);

        // Only OneselfLoadingPanel is enabled. The visibility of the parent LoadingPanel is then
        // driven by OnCinemaBuffering.
        go.transform.Find("PlayerCinemaPanel/LoadingPanel/SDKLoadingPanel").gameObject.SetActive(false);
        go.transform.Find("PlayerCinemaPanel/LoadingPanel/OneselfLoadingPanel").gameObject.SetActive(true);
        loadingPanel = go.transform.Find("PlayerCinemaPanel/LoadingPanel").gameObject;
        playerCinemaPanel = go.transform.FindChild("PlayerCinemaPanel");
        // Added at runtime. The progress loop hands it the video duration once that duration is
        // known.
        eventTriggerManager = playerCinemaPanel.gameObject.AddComponent<PlayerCinemaEventTriggerManager>();
        Button btnLockView = go.transform.FindChild("PlayerCinemaPanel/LeftPanel/BtnLockView").GetComponent<Button>();
        btnLockView.onClick.AddListener(OnLockViewClick);
        //解锁按钮
        btnUnlockView = go.transform.FindChild("BtnUnlockView").GetComponent<Button>();
        btnUnlockView.onClick.AddListener(OnUnlockViewClick);
        // Stays hidden until OnLockViewClick locks the view.
        btnUnlockView.gameObject.ActiveObj(false);
    }

    public override void Refresh()
    {
        // 播放视频
        Singleton<UIRoot>.Instance.StartCoroutine(PlayVideo());
        LogUtil.Log("URL:" + AppConst.selectedVideoData.selectedUrl);

        // The check covers a player that does not exist yet. Assigning a different value fires
        // OnVolSliderChanged, which unmutes and writes the same volume back to the device.
        if (null != MediaPlayerManager.MediaPlayer && MediaPlayerManager.MediaPlayer.Control != null)
        {
            sliderVolBar.value = Galrinex.VrPlayer.Device.BaseDevice.GetDevice().GetVolumeNow();
        }

        MediaPlayerManager.SwitchEventSystem(false);
        // Resets the duration to 0, so the loop reads the new video's length.
        StartCoroutine();
        // OnBackClick handles both escape and the end of the video, so finishing playback also
        // closes the page.
        InputManager.OnEscapeClick += OnBackClick;
        MediaPlayerManager.OnBuffering += OnCinemaBuffering;
        MediaPlayerManager.OnFinishedPlaying += OnBackClick;
    }

    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnBackClick;
        MediaPlayerManager.OnFinishedPlaying -= OnBackClick;
        MediaPlayerManager.OnBuffering -= OnCinemaBuffering;
        // Undoes any lock made by OnLockViewClick before the page closes.
        BaseVRModule.SetupVRModule().LockView(false);
        StopCoroutine();
        // Hides the loading panel in case a buffering start came without its matching end before
        // unsubscribing.
        OnCinemaBuffering(false);
        base.Hide();
    }

    /// <summary>
    /// 初始化清晰度开关机图
    /// </summary>
    private void InitDefinitionToggle()
    {
        //本地视频【界面显示】隐藏【清晰度切换按钮】
        if (AppConst.selectedVideoData.isLocal)
        {
            // Turning off raycastTarget on both the toggle's Image and its ImagePress child stops
            // pointer rays from hitting the toggle, so it cannot be clicked.
            toggleSd.transform.Find("ImagePress").GetComponent<Image>().raycastTarget = false;
            toggleSd.GetComponent<Image>().raycastTarget = false;
            toggleHd.transform.Find("ImagePress").GetComponent<Image>().raycastTarget = false;
            toggleHd.GetComponent<Image>().raycastTarget = false;
            toggleUhd.transform.Find("ImagePress").GetComponent<Image>().raycastTarget = false;
            toggleUhd.GetComponent<Image>().raycastTarget = false;
            return;
        }

        // A definition with no URL is grayed out and made unclickable. It stays in the group, so
        // code can still turn it on.
        if (string.IsNullOrEmpty(AppConst.selectedVideoData.sd_url))
        {
            toggleSd.transform.Find("ImagePress").GetComponent<Image>().raycastTarget = false;
            toggleSd.GetComponent<Image>().raycastTarget = false;
            toggleSd.GetComponent<Image>().color = Color.gray;
        }
        if (string.IsNullOrEmpty(AppConst.selectedVideoData.hd_url))
        {
            toggleHd.transform.Find("ImagePress").GetComponent<Image>().raycastTarget = false;
            toggleHd.GetComponent<Image>().raycastTarget = false;
            toggleHd.GetComponent<Image>().color = Color.gray;
        }
        if (string.IsNullOrEmpty(AppConst.selectedVideoData.uhd_url))
        {
            toggleUhd.transform.Find("ImagePress").GetComponent<Image>().raycastTarget = false;
            toggleUhd.GetComponent<Image>().raycastTarget = false;
            toggleUhd.GetComponent<Image>().color = Color.gray;
        }
        RefreshDefinitionShow();
    }

    /// <summary>
    /// 刷新清晰度显示
    /// </summary>
    private void RefreshDefinitionShow()
    {
        //清晰度按钮组改为无选择状态
        toggleGroup.SetAllTogglesOff();

        // Any value outside the three cases shows UHD. Because the listeners are attached, the UHD
        // listener then stores UHD as the definition and starts a reload.
        switch (AppConst.selectedVideoData.definition)
        {
            case Definition.SD:
                toggleSd.isOn = true;
                break;
            case Definition.HD:
                toggleHd.isOn = true;
                break;
            case Definition.UHD:
                toggleUhd.isOn = true;
                break;
            default:
                toggleUhd.isOn = true;
                break;
        }
    }

    /// <summary>
    /// 响应：清晰度开关状态发生变化
    /// </summary>
    /// <param name="isOn">ture:打开 false：关闭</param>
    public void OnDefinitionChanged(Definition definition, bool isOn)
    {
        // Ignores off events, which fire for the previously selected toggle when the group
        // switches, and ignores re-selecting the stored definition. One change therefore causes
        // exactly one reload.
        if (definition == AppConst.selectedVideoData.definition || !isOn)
        {
            return;
        }

        switch (definition)
        {
            case Definition.SD:
                LogUtil.Log("++++++但屏切换清晰度：标清");
                AppConst.selectedVideoData.definition = Definition.SD;
                break;
            case Definition.HD:
                LogUtil.Log("++++++但屏切换清晰度：高清");
                AppConst.selectedVideoData.definition = Definition.HD;
                break;
            case Definition.UHD:
                LogUtil.Log("++++++但屏切换清晰度：超清");
                AppConst.selectedVideoData.definition = Definition.UHD;
                break;
            default:
                LogUtil.Log("#Exception：切换视频清晰度异常");
                break;
        }
        // PlayVideo loads selectedUrl. The definition stored above is the only value this page
        // changes before that load.
        Singleton<UIRoot>.Instance.StartCoroutine(PlayVideo());
    }

    /// <summary>
    /// 播放视频
    /// </summary>
    IEnumerator PlayVideo()
    {
        //0.2秒，特意等待让播放器停止播放并释放资源
        yield return new WaitForSeconds(0.2f);
        // Runs on the UIRoot singleton, so the load still happens if the page is hidden during the
        // 0.2 s wait.
        MediaPlayerManager.LoadVideo(AppConst.selectedVideoData.selectedUrl);
    }

    /// <summary>
    /// 响应：播放器音量Slider状态变化时，重新设置系统音量
    /// </summary>
    /// <param name="value"></param>
    void OnVolSliderChanged(float value)
    {
        // Dragging the slider while muted unmutes and puts back the on sprite, so the button's
        // look follows the audio state.
        if (MediaPlayerManager.MediaPlayer.Control.IsMuted())
        {
            btnVolOn.image.sprite = btnSprites[4];
            btnVolOn.spriteState = volBtnOnSprState;
            MediaPlayerManager.MediaPlayer.Control.MuteAudio(false);
        }
        Galrinex.VrPlayer.Device.BaseDevice.GetDevice().SetVolume(value);
    }

    #region UI event

    /// <summary>
    /// 响应:UI界面返回按钮
    /// </summary>
    void OnBackClick()
    {
        // With no player there is nothing to close, and the page stays open.
        if (null == MediaPlayerManager.MediaPlayer)
        {
            return;
        }
        //停止播放
        MediaPlayerManager.CloseVideo();
        if (loadingPanel != null)
        {
            loadingPanel.SetActive(false);
        }

        //注意：必须置于播放器关闭之后，因为按键会通知播放器判断当前状态
        UIManager.ClosePage<PlayerCinemaPage>();
        base.OnBackClick();
    }

    /// <summary>
    /// 响应:UI界面播放按钮
    /// </summary>
    void OnPlayClick()
    {
        // Toggles the player. While playing it pauses and shows sprite 1 with pauseBtnSprState;
        // while paused it resumes and shows sprite 0. In any other state, such as still loading,
        // nothing changes.
        if (MediaPlayerManager.MediaPlayer.Control.IsPlaying())
        {
            btnPlay.image.sprite = btnSprites[1];
            btnPlay.spriteState = pauseBtnSprState;
            MediaPlayerManager.MediaPlayer.Pause();
        }
        else if (MediaPlayerManager.MediaPlayer.Control.IsPaused())
        {
            btnPlay.image.sprite = btnSprites[0];
            btnPlay.spriteState = playBtnSprState;
            MediaPlayerManager.MediaPlayer.Play();
        }
    }

    /// <summary>
    /// 响应:UI界面打开音量
    /// </summary>
    void OnVolOn()
    {
        // A single button toggles mute. It shows index 5 while muted and index 4 while sound is
        // on. The slider handler also restores index 4 when it unmutes.
        if (MediaPlayerManager.MediaPlayer.Control.IsMuted())
        {
            btnVolOn.image.sprite = btnSprites[4];
            btnVolOn.spriteState = volBtnOnSprState;
            MediaPlayerManager.MediaPlayer.Control.MuteAudio(false);
        }
        else
        {
            btnVolOn.image.sprite = btnSprites[5];
            btnVolOn.spriteState = volBtnOffSprState; 
            MediaPlayerManager.MediaPlayer.Control.MuteAudio(true);
        }
    }

    /// <summary>
    /// 响应:UI界面关闭音量
    /// </summary>
    void OnVolOff()
    {
        btnVolOn.gameObject.SetActive(true);
        btnVolOff.gameObject.SetActive(false);
        MediaPlayerManager.MediaPlayer.Control.MuteAudio(true);
    }

    /// <summary>
    /// 响应:UI界面关闭电影屏幕
    /// </summary>
    void OnOpenCinemaSceneClick()
    {
        // ActiveCinemaModel receives the flag's value from before the flip. First click (false):
        // sprite 3 stays, ActiveCinemaModel(false) is called, and the flag becomes true. Second
        // click: sprite 2 is set, ActiveCinemaModel(true) is called, and the flag becomes false.
        if (isCinemaShow)
        {
            btnShowScene.image.sprite = btnSprites[2];
            btnShowScene.spriteState = showBtnSprState;
        }
        else
        {
            btnShowScene.image.sprite = btnSprites[3];
            btnShowScene.spriteState = hideBtnSprState;
        }
        MediaPlayerManager.ActiveCinemaModel(isCinemaShow);
        isCinemaShow = !isCinemaShow;
    }

    #endregion UI event

    #region UI Logic

    /// <summary>
    /// This runs on UIRoot, not on the page, so it stops only when isRefreshingProgress turns
    /// false. The loop then ends within a frame.
    /// </summary>
    IEnumerator RefreshCinemaProgress()
    {
        while (isRefreshingProgress)
        {
            // While the player or its control is missing, the loop waits a frame and checks again,
            // so it keeps running until a player appears.
            if (null == MediaPlayerManager.MediaPlayer || MediaPlayerManager.MediaPlayer.Control == null)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            // A duration of 0 means it is not known yet, so it is queried again each frame until
            // nonzero. This also avoids dividing by zero below. StartCoroutine resets it, so each
            // Refresh reads the new video's duration.
            if (videoDuration == 0)
            {
                sliderProgressBar.value = 0;
                videoDuration = MediaPlayerManager.MediaPlayer.Info.GetDurationMs();
                eventTriggerManager.videoDuration = videoDuration;
                textTotalTime.text = Utils.ConvertTimeIntToStr(videoDuration);
            }
            else
            {
                float currentTime = MediaPlayerManager.MediaPlayer.Control.GetCurrentTimeMs();
                textPastTime.text = Utils.ConvertTimeIntToStr(currentTime);
                // Worked example: a 120000 ms video at 30000 ms gives 0.25, and the slider gets
                // that value.
                videoPlayingPercent = currentTime / videoDuration;
                sliderProgressBar.value = videoPlayingPercent;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// The loop runs on UIRoot, not on the page; the page holds only the flag. Refresh and Hide
    /// pair these two calls.
    /// </summary>
    void StartCoroutine()
    {
        isRefreshingProgress = true;
        videoDuration = 0;
        Singleton<UIRoot>.Instance.StartCoroutine(RefreshCinemaProgress());
    }

    /// <summary>
    /// The loop sees the cleared flag at its next check and ends.
    /// </summary>
    void StopCoroutine()
    {
        isRefreshingProgress = false;
    }

    IEnumerator DelaySeconds(float time)
    {
        yield return new WaitForSeconds(time);
    }

    #endregion


    /// <summary>
    /// 响应：全景模式切换界面中切换按钮
    /// </summary>
    private void OnSingleEyeClick()
    {
        // Closes Player3DPage, shows Player2DPage and calls EnableVR(false).
        LogUtil.Log("single----------------");
        UIManager.ClosePage<Player3DPage>();
        UIManager.ShowPage<Player2DPage>();
        BaseVRModule.SetupVRModule().EnableVR(false);
    }

    void OnCinemaBuffering(bool isBuffering)
    {
        // Unity's object test is false for a missing or destroyed panel, so buffering events that
        // arrive after destruction do nothing.
        if (loadingPanel)
        {
            loadingPanel.SetActive(isBuffering);
        }
    }

    private void OnLockViewClick()
    {
        // Locking closes FollowPage, shows GazePage and shows the unlock button. OnUnlockViewClick
        // reverses each step.
        BaseVRModule.SetupVRModule().LockView(true);
        btnUnlockView.gameObject.ActiveObj(true);
        UIManager.ClosePage<FollowPage>();
        UIManager.ShowPage<GazePage>();
    }

    private void OnUnlockViewClick()
    {
        // Steps run in the reverse order of locking, so the view is unlocked last.
        btnUnlockView.gameObject.ActiveObj(false);
        UIManager.ClosePage<GazePage>();
        UIManager.ShowPage<FollowPage>();
        BaseVRModule.SetupVRModule().LockView(false);
    }

}
