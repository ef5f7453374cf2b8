/*
 * Drives an in-headset 3D video player page and its gaze-operated controls. Awake finds the UI
 * parts and wires their events. Refresh either plays an ad first or starts the main video, and
 * subscribes to player, input and view-angle events that Hide later removes. While the page is
 * open, a loop hosted on UIRoot updates the time labels and progress bar each frame. The same loop
 * casts a ray from the head object so that pointer clicks on the progress or volume bar act on the
 * spot being looked at. Quality toggles reload the video at a new definition and resume from the
 * saved time when the first frame is ready.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer;
using Galrinex.VrPlayer.Internal;

/// <summary>
/// Hidden buttons such as btnPause, btnHidePanel and btnVolOff are kept only as sources of sprites
/// and sprite states, which are swapped onto the visible btnPlay, btnShowPanel and btnVolOn. The
/// fields below hold the state that the event handlers and the refresh loop share.
/// </summary>
public class Player3DPage : BasePlayerUIPage
{
    // 新添加的按钮
    private Button btnPlay;
    private Button btnPause;
    private Button btnBack;
    private Button btnShowPanel;
    private Button btnHidePanel;

    // 音量按钮
    private Button btnVolOn;
    private Button btnVolOff;

    // 声明UI控件
    private Toggle toggleSd;
    private Toggle toggleHd;
    private Toggle toggleUhd;

    private Image imgDefinition;

    private Slider sliderVolBar;
    private Slider sliderProgressBar;

    private Text textPastTime;
    private Text textTotalTime;
    private Text textTargetSeekTime;

    private GameObject functionPanel;
    private GameObject optionPanel;
    private GameObject volumePanel;
    private GameObject definitionPopPanel;
    
    private RectTransform rectDefinitionPopPanel;

    private CanvasGroup functionPanelGroup;
    private CanvasGroup optionPanelGroup;

    /// <summary>
    /// Fraction 0..1 under the gaze, written by RefreshProgressValue from whichever slider was hit
    /// last and read by the click handlers of both the progress bar and the volume bar.
    /// </summary>
    private float curSliderValue = 0;
    /// <summary>
    /// Last played fraction (current ms divided by duration ms), kept for the progress bar.
    /// </summary>
    private float videoPlayingPercent;

    /// <summary>
    /// Duration in milliseconds, set only while the video is playing; seek targets are this value
    /// times a 0..1 fraction.
    /// </summary>
    private float videoDuration;

    /// <summary>
    /// Set while the gaze is on either slider; RefreshProgressValue raycasts only when it is true.
    /// </summary>
    private bool isTrigger;
    /// <summary>
    /// Last buffering state seen by OnBuffering3D, compared against each new state to detect a
    /// change.
    /// </summary>
    private bool isLoading;
    
    /// <summary>
    /// Records whether the player was already paused when a drag began, so OnVideoEndDrag resumes
    /// only a video that had been playing.
    /// </summary>
    private bool isPausedBeforeSeek;

    // 是否正在拖拽视频的进度条
    private bool isDragging;

    /// <summary>
    /// Keeps Refresh3DProgress looping; cleared by StopCoroutine.
    /// </summary>
    private bool isRefreshingProgress = false;

    /// <summary>
    /// Tracks whether the function panel is faded in, so the gaze on btnShowPanel alternates
    /// between showing and hiding it.
    /// </summary>
    private bool isFuncPanelShow = false;

    /// <summary>
    /// Six slots filled in Awake: 0 play, 1 pause, 2 show panel, 3 hide panel, 4 volume on, 5
    /// volume off.
    /// </summary>
    private Sprite[] btnSprites;
    private SpriteState playBtnSprState;       // 播放按钮状态数组(两个状态)
    private SpriteState pauseBtnSprState;      // 暂停按钮状态数组
    private SpriteState showBtnSprState;       // 显示按钮状态数组
    private SpriteState hideBtnSprState;       // 隐藏按钮状态数组
    private SpriteState volBtnOnSprState;      // 开启音量按钮状态数组(两个状态)
    private SpriteState volBtnOffSprState;     // 关闭音量按钮状态数组

    public Player3DPage() : base(UIType.Follow3D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/Player3DPage";
    }

    /// <summary>
    /// Reused on every frame by RefreshProgressValue for the head-gaze raycast.
    /// </summary>
    Ray ray;
    RaycastHit hitInfo;

    /// <summary>
    /// Must run before Refresh, because every handler and the refresh loop use the references found
    /// here. The quality toggles are looked up only for non-local videos, so toggleSd, toggleHd and
    /// toggleUhd stay null for local playback.
    /// </summary>
    public override void Awake(GameObject go)
    {
        // 初始化播放按钮
		btnPlay = go.transform.FindChild("FunctionPanel/btnPlay").GetComponent<Button>();
		btnPlay.gameObject.SetActive(true);
        btnPlay.onClick.AddListener(OnPlayClick);

        // 初始化暂停按钮
		btnPause = go.transform.FindChild("FunctionPanel/tempbtnPause").GetComponent<Button>();
		btnPause.gameObject.SetActive(false);

        btnSprites = new Sprite[6];
        btnSprites[0] = btnPlay.image.sprite;
        btnSprites[1] = btnPause.image.sprite;
        playBtnSprState = btnPlay.spriteState;
        pauseBtnSprState = btnPause.spriteState;

        // 初始化进度条
		sliderProgressBar = go.transform.FindChild("FunctionPanel/sliderVideoSeekBar").GetComponent<Slider>();
		sliderProgressBar.onValueChanged.AddListener(OnVideoSliderChanged);
        // 默认关闭进度条的检测
        sliderProgressBar.GetComponent<BoxCollider>().enabled = false;

        // 初始化拖动时的时间标记
        textTargetSeekTime = go.transform.FindChild("FunctionPanel/sliderVideoSeekBar/textTargetTime").GetComponent<Text>();
        textTargetSeekTime.gameObject.SetActive(false);

        // 初始化时间文本
        textPastTime = go.transform.FindChild("FunctionPanel/textPasttime").GetComponent<Text>();
		textTotalTime = go.transform.FindChild("FunctionPanel/textTotaltime").GetComponent<Text>();
        // 初始化音量按钮
        btnVolOn = go.transform.FindChild("FunctionPanel/btnVolOn").GetComponent<Button>();
        btnVolOn.onClick.AddListener(OnVolOn);
        btnVolOn.gameObject.SetActive(true);
        btnVolOff = go.transform.FindChild("FunctionPanel/btnVolOff").GetComponent<Button>();
        btnVolOff.gameObject.SetActive(false);

        btnSprites[4] = btnVolOn.image.sprite;
        btnSprites[5] = btnVolOff.image.sprite;
        volBtnOnSprState = btnVolOn.spriteState;
        volBtnOffSprState = btnVolOff.spriteState;
        
        // 默认关闭音量Slider
        volumePanel = go.transform.FindChild("FunctionPanel/volumePanel").gameObject;
        volumePanel.SetActive(false);

        // 初始化音量条
        sliderVolBar = go.transform.FindChild("FunctionPanel/volumePanel/sliderVolBar").GetComponent<Slider>();

        // 默认关闭清晰度切换slider
        definitionPopPanel = go.transform.FindChild("FunctionPanel/definitionPopPanel").gameObject;
        definitionPopPanel.SetActive(false);

        rectDefinitionPopPanel = definitionPopPanel.GetComponent<RectTransform>();

        imgDefinition = go.transform.FindChild("FunctionPanel/imgDefinition").GetComponent<Image>();

        // 初始化清晰度按钮
        if (AppConst.selectedVideoData.isLocal)
        {
            go.transform.FindChild("FunctionPanel/imgLocalTip").gameObject.SetActive(true);
            imgDefinition.gameObject.SetActive(false);
        }
        else
        {
            go.transform.FindChild("FunctionPanel/imgLocalTip").gameObject.SetActive(false);
            imgDefinition.gameObject.SetActive(true);
            toggleSd = go.transform.FindChild("FunctionPanel/definitionPopPanel/toggleSd").GetComponent<Toggle>();
            // The listener fires for both the on and the off state; OnDefinitionChanged ignores
            // the off event and any re-selection of the current quality.
            toggleSd.onValueChanged.AddListener((bool isOn) =>
            {
                OnDefinitionChanged(Definition.SD, toggleSd.isOn);
            });
            toggleHd = go.transform.FindChild("FunctionPanel/definitionPopPanel/toggleHd").GetComponent<Toggle>();
            toggleHd.onValueChanged.AddListener((bool isOn) =>
            {
                OnDefinitionChanged(Definition.HD, toggleHd.isOn);
            });
            toggleUhd = go.transform.FindChild("FunctionPanel/definitionPopPanel/toggleUhd").GetComponent<Toggle>();
            toggleUhd.onValueChanged.AddListener((bool isOn) =>
            {
                OnDefinitionChanged(Definition.UHD, toggleUhd.isOn);
            });

            //默认初始化
            InitDefinitionToggle();
        }

        // 初始化返回按钮
		btnBack = go.transform.FindChild("OptionPanel/btnBack").GetComponent<Button>();
		btnBack.onClick.AddListener(OnBackClick);
        
        // 初始化显示按钮和隐藏按钮
        btnShowPanel = go.transform.FindChild("OptionPanel/btnShowPanel").GetComponent<Button>();
		btnShowPanel.gameObject.SetActive(true);

        btnHidePanel = go.transform.FindChild("OptionPanel/btnHidePanel").GetComponent<Button>();
		btnHidePanel.gameObject.SetActive(false);

        btnSprites[2] = btnShowPanel.image.sprite;
        btnSprites[3] = btnHidePanel.image.sprite;
        showBtnSprState = btnShowPanel.spriteState;
        hideBtnSprState = btnHidePanel.spriteState;

        // 对功能面板进行初始化，并赋予淡入淡出UI功能
		functionPanel = go.transform.FindChild("FunctionPanel").gameObject;
        // The added CanvasGroup lets the panel fade through DOTween; alpha 0 with blocksRaycasts
        // false leaves it invisible and not clickable until it is opened.
        functionPanelGroup = functionPanel.AddComponent<CanvasGroup>();
        functionPanelGroup.alpha = 0f;
        functionPanelGroup.blocksRaycasts = false;

        // 对选项面板进行初始化，并赋予淡入淡出UI功能
        optionPanel = go.transform.FindChild("OptionPanel").gameObject;
        optionPanelGroup = optionPanel.AddComponent<CanvasGroup>();
        optionPanelGroup.alpha = 0f;
        optionPanelGroup.blocksRaycasts = false;

        // 绑定点击方法
        AddTriggersEvent(sliderVolBar.gameObject, EventTriggerType.PointerEnter, OnVideoPointerEnter);
        AddTriggersEvent(sliderVolBar.gameObject, EventTriggerType.PointerExit, OnVideoPointerExit);
        AddTriggersEvent(sliderVolBar.gameObject, EventTriggerType.PointerClick, OnVolPointerClick);

        AddTriggersEvent(btnVolOff.gameObject, EventTriggerType.PointerEnter, OnVolBtnPointerEnter);
        AddTriggersEvent(btnVolOn.gameObject, EventTriggerType.PointerEnter, OnVolBtnPointerEnter);
        AddTriggersEvent(volumePanel.gameObject, EventTriggerType.PointerExit, OnVolPanelPointerExit);

        AddTriggersEvent(imgDefinition.gameObject, EventTriggerType.PointerEnter, OnDefiPanelPointerEnter);
        AddTriggersEvent(definitionPopPanel, EventTriggerType.PointerExit, OnDefiPanelPointerExit);

        AddTriggersEvent(sliderProgressBar.gameObject, EventTriggerType.PointerEnter, OnVideoPointerEnter);
        AddTriggersEvent(sliderProgressBar.gameObject, EventTriggerType.PointerExit, OnVideoPointerExit);
        AddTriggersEvent(sliderProgressBar.gameObject, EventTriggerType.PointerClick, OnVideoPointerClick);
        AddTriggersEvent(sliderProgressBar.gameObject, EventTriggerType.BeginDrag, OnVideoBeginDrag);
        AddTriggersEvent(sliderProgressBar.gameObject, EventTriggerType.EndDrag, OnVideoEndDrag);

        // Bound to PointerEnter rather than a click, so looking at the show button alone toggles
        // the function panel.
        AddTriggersEvent(btnShowPanel.gameObject, EventTriggerType.PointerEnter,OnOpenFunctionPanelClick);
    }

    /// <summary>
    /// Subscribes to MediaPlayerManager events by branch: the ad path subscribes only
    /// On3dAdsFinished, and the main path subscribes OnFirstFrameReady and OnFinishedPlaying. Hide
    /// uses AppConst.isAdsFinish to decide which set to remove.
    /// </summary>
    public override void Refresh()
    {
        
        //判断广告资源
        if (AppConst.selectedVideoData.ad != null && AppConst.selectedVideoData.ad.type == AppConst.selectedVideoData.type && !AppConst.isAdsFinish && !AppConst.selectedVideoData.isLocal)
        {
            // The show-panel button stays hidden while the ad plays; On3dAdsFinished shows it
            // again.
            btnShowPanel.gameObject.SetActive(false);

            MediaPlayerManager.OnFinishedPlaying += On3dAdsFinished;

            string adsRes = AppConst.selectedVideoData.ad.resource;
            // The load is deferred by 0.2 seconds through a coroutine hosted on UIRoot.Instance.
            UIRoot.Instance.StartCoroutine(PlayAdsVideo(adsRes, 0.2f));
        }
        else 
        {
            AppConst.isAdsFinish= true;
            btnShowPanel.gameObject.SetActive(true);

            // 注册首帧可播放事件
            MediaPlayerManager.OnFirstFrameReady += OnFirstFrameReady;

            MediaPlayerManager.OnFinishedPlaying += OnFinishedPlaying;

            string url = AppConst.selectedVideoData.selectedUrl;
            UIRoot.Instance.StartCoroutine(PlayVideo(url, 0.2f));
        }

        MediaPlayerManager.SwitchEventSystem(false);
        

        // 刷新页面
        RefreshUI();

        // 初始化计时器
        StartCoroutine();

        // 设置为3D模式的规定角度
        UIRoot.MaxYaw = 60;
        // 调用缓冲回调方法
        MediaPlayerManager.OnBuffering += OnBuffering3D;
        // 加入退出键监听
        InputManager.OnEscapeClick += OnBackClick;

        // The view-angle event fades the option panel in or hides both panels, through
        // OptionPanelSwitch.
        UIRoot.OnTriggerAngle += OptionPanelSwitch;
    }

    /// <summary>
    /// Undoes what Refresh set up: it resets the resume time and the labels and removes the same
    /// event handlers Refresh added. It stops the progress loop, turns the gyro back on and closes
    /// any loading page through OnBuffering3D(false).
    /// </summary>
    public override void Hide()
    {
        AppConst.currentTimeMs = 0;

        textPastTime.text = Utils.ConvertTimeIntToStr(0);
        textTotalTime.text = Utils.ConvertTimeIntToStr(videoDuration);
        
		// If the ad finished, On3dAdsFinished has already removed itself and added the main-video
		// handlers, so those are the ones to remove here; otherwise only the ad handler is still
		// attached.
		if (AppConst.isAdsFinish)
        {
			MediaPlayerManager.OnFirstFrameReady -= OnFirstFrameReady;
			MediaPlayerManager.OnFinishedPlaying -= OnFinishedPlaying;
		} else {
			MediaPlayerManager.OnFinishedPlaying -= On3dAdsFinished;
		}
        
		MediaPlayerManager.OnBuffering -= OnBuffering3D;

        InputManager.OnEscapeClick -= OnBackClick;

        UIRoot.OnTriggerAngle -= OptionPanelSwitch;

        StopCoroutine();

        BaseVRModule.SetupVRModule().EnableGyro(true);

        OnBuffering3D(false);

        base.Hide();
    }

    // 首帧可播放事件回调
    private void OnFirstFrameReady()
    {
        if (btnShowPanel != null)
        {
            btnShowPanel.gameObject.SetActive(true);
        }
        
        // 保存视频开始时间
        SaveStartTime();

        // 判断是否继续播放
        if (AppConst.currentTimeMs != 0)
        {
            MediaPlayerManager.MediaPlayer.Control.Seek(AppConst.currentTimeMs);
            AppConst.currentTimeMs = 0;
        }
    }

    // 刷新UI状态
    private void RefreshUI()
    {
        // 初始化播放按钮
        if (MediaPlayerManager.MediaPlayer.Control.IsPaused())
        {
            btnPlay.image.sprite = btnSprites[0];
            btnPlay.spriteState = playBtnSprState;
        }
        else
        {
            btnPlay.image.sprite = btnSprites[1];
            btnPlay.spriteState = pauseBtnSprState;
        }


        // 初始化进度条
        sliderProgressBar.value = 0;

        // 初始化音量条
        sliderVolBar.value = BaseDevice.GetDevice().GetVolumeNow();

        // 初始化清晰度选择按钮
        RefreshDefinitionShow();
    }

    // 开启视频播放
    private System.Collections.IEnumerator PlayVideo(string url, float time)
    {
        yield return new WaitForSeconds(time);
        MediaPlayerManager.LoadVideo(url);
    }

    private System.Collections.IEnumerator PlayAdsVideo(string adsurl, float time)
    {
        yield return new WaitForSeconds(time);
        MediaPlayerManager.LoadAdsVideo(adsurl);
    }

    // 返回上级目标
    public override void OnBackClick()
    {
        CloseVideo();
        UIManager.ClosePage<Player3DPage>();

        AppConst.isAdsFinish = false;

        base.OnBackClick();
    }

    // 关闭视频
    void CloseVideo()
    {
        if (MediaPlayerManager.MediaPlayer == null)
        {
            return;
        }

        if (AppConst.statisticsData != null)
        {
            AppConst.statisticsData.SendData();
        }
        
        AppConst.currentTimeMs = 0;
        MediaPlayerManager.CloseVideo();
    }

    #region ✎﹏PointerEvent

    /// <summary>
    /// 激活场景功能按钮
    /// </summary>
    private void OnOpenFunctionPanelClick(BaseEventData data)
    {
        definitionPopPanel.SetActive(false);
        volumePanel.SetActive(false);
        
        if (isFuncPanelShow)
        {
            btnShowPanel.image.sprite = btnSprites[2];
            btnShowPanel.spriteState = showBtnSprState;
            functionPanelGroup.DOFade(0,0.5f);
            functionPanelGroup.blocksRaycasts = false;
            sliderProgressBar.GetComponent<BoxCollider>().enabled = false;
            isFuncPanelShow = false;
        }
        else
        {
            btnShowPanel.image.sprite = btnSprites[3];
            btnShowPanel.spriteState = hideBtnSprState;
            functionPanelGroup.DOFade(1,0.5f);
            functionPanelGroup.blocksRaycasts = true;
            sliderProgressBar.GetComponent<BoxCollider>().enabled = true;
            isFuncPanelShow = true;
        }
    }

    /// <summary>
    /// Both branches need both CanvasGroups, which exist only after Awake. Showing fades in only
    /// the option panel over one second and asks UIRoot to recenter. Hiding fades out both panels
    /// and disables the seek bar collider.
    /// </summary>
    private void OptionPanelSwitch(bool isShown)
    {
        if (functionPanelGroup && optionPanelGroup)
        {
            if (isShown)
            {
                btnShowPanel.image.sprite = btnSprites[2];
                btnShowPanel.spriteState = showBtnSprState;
                optionPanelGroup.DOFade(1, 1);
                optionPanelGroup.blocksRaycasts = true;
                // 重置中心视角
                UIRoot.Recenter = true;
            }
            else
            {
                btnShowPanel.image.sprite = btnSprites[2];
                btnShowPanel.spriteState = showBtnSprState;
                functionPanelGroup.DOFade(0, 1);
                functionPanelGroup.blocksRaycasts = false;
                optionPanelGroup.DOFade(0, 1);
                optionPanelGroup.blocksRaycasts = false;

                sliderProgressBar.GetComponent<BoxCollider>().enabled = false;
            }

            // OnOpenFunctionPanelClick reads this flag to decide whether its next call shows or
            // hides the function panel; both branches leave its button on the show look.
            isFuncPanelShow = false;
        }
    }

    /// <summary>
    /// 视频点击事件
    /// </summary>
    void OnVideoPointerClick(BaseEventData data)
    {
        if(MediaPlayerManager.MediaPlayer)
        {
            MediaPlayerManager.MediaPlayer.Control.Seek(curSliderValue * videoDuration);
            sliderProgressBar.value = curSliderValue;
        }
    }
    
    /// <summary>
    /// 视频进入事件
    /// </summary>
    void OnVideoPointerEnter(BaseEventData data)
    {
        isTrigger = true;

        definitionPopPanel.SetActive(false);
    }
    
    /// <summary>
    /// 视频退出事件
    /// </summary>
    void OnVideoPointerExit(BaseEventData data)
    {
        isTrigger = false;
        textTargetSeekTime.gameObject.SetActive(false);
    }

    /// <summary>
    /// 视频拖动开始事件
    /// </summary>
    void OnVideoBeginDrag(BaseEventData data)
    {
        isDragging = true;
        // 记录拖拽进度条之前的状态
        if(MediaPlayerManager.MediaPlayer)
        {
            if (MediaPlayerManager.MediaPlayer.Control.IsPlaying())
            {
                isPausedBeforeSeek = false;
                MediaPlayerManager.MediaPlayer.Control.Pause();
            }
            else
            {
                isPausedBeforeSeek = true;
            }
        }
    }


    /// <summary>
    /// 视频拖动结束事件
    /// </summary>
    void OnVideoEndDrag(BaseEventData data)
    {
        isDragging = false;
        // 恢复拖拽之前的状态，避免视频结束时进度条拖动到末尾后不会自动播放
        if (MediaPlayerManager.MediaPlayer && MediaPlayerManager.MediaPlayer.Control.IsPaused() && !isPausedBeforeSeek)
        {
            MediaPlayerManager.MediaPlayer.Control.Play();
        }
    }

    /// <summary>
    /// 视频滑动条值变化事件
    /// </summary>
    void OnVideoSliderChanged(float value)
    {
        if (MediaPlayerManager.MediaPlayer && sliderProgressBar && isDragging)
        {
            // 设置视频帧的当前播放时间
            MediaPlayerManager.MediaPlayer.Control.Seek(sliderProgressBar.value * videoDuration);
        }
    }

    /// <summary>
    /// 点击时间处理
    /// </summary>
    void OnVolPointerClick(BaseEventData data)
    {
        MediaPlayerManager.MediaPlayer.Control.MuteAudio(false);
        sliderVolBar.value = curSliderValue;
        BaseDevice.GetDevice().SetVolume(curSliderValue);
        LogUtil.Log("OnClick:"+curSliderValue);
    }

    /// <summary>
    /// 音量Slider值变化
    /// </summary>
    void OnVolSliderChanged(float value)
    {
        BaseDevice.GetDevice().SetVolume(value);
    }

    /// <summary>
    /// 音量按钮
    /// </summary>
    void OnVolBtnPointerEnter(BaseEventData data)
    {
        definitionPopPanel.SetActive(false);

        sliderVolBar.value = BaseDevice.GetDevice().GetVolumeNow();
        volumePanel.SetActive(true);
    }

    /// <summary>
    /// 音量滑动Slider
    /// </summary>
    void OnVolPanelPointerExit(BaseEventData data)
    {
        volumePanel.SetActive(false);
    }

    /// <summary>
    /// 清晰度按钮
    /// </summary>
    public void OnDefiPanelPointerEnter(BaseEventData data)
    {
        volumePanel.SetActive(false);
        definitionPopPanel.SetActive(true);
    }

    /// <summary>
    /// 清晰度SLIDER
    /// </summary>
    public void OnDefiPanelPointerExit(BaseEventData data)
    {
        definitionPopPanel.SetActive(false);
    }
    #endregion


    #region 按钮点击事件
    /// <summary>
    /// 开启/暂停播放视频
    /// </summary>
    void OnPlayClick()
    {
        if (MediaPlayerManager.MediaPlayer.Control.IsPlaying())
        {
            btnPlay.image.sprite = btnSprites[0];
            btnPlay.spriteState = playBtnSprState;
            MediaPlayerManager.MediaPlayer.Pause();
             
        }
        else if(MediaPlayerManager.MediaPlayer.Control.IsPaused())
        {
            btnPlay.image.sprite = btnSprites[1];
            btnPlay.spriteState = pauseBtnSprState;
            MediaPlayerManager.MediaPlayer.Play();
        }
    }

    /// <summary>
    /// 开启音量
    /// </summary>
    void OnVolOn()
    {
        // 开关音量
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
    #endregion

    #region 清晰度切换事件
    /// <summary>
    /// 仅在但屏返回切换视频清晰度
    /// </summary>
    public void OnDefinitionChanged(Definition definition, bool isOn)
    {
        if(definition == AppConst.selectedVideoData.definition 
            || !isOn)
        {
            return;
        }
        
        AppConst.currentTimeMs = MediaPlayerManager.MediaPlayer.Control.GetCurrentTimeMs();
        switch (definition)
        {
            case Definition.SD:
                LogUtil.Log("++++++但屏切换清晰度：标清");
                MediaPlayerManager.MediaPlayer.CloseVideo();
                AppConst.selectedVideoData.definition = Definition.SD;
                // The selector icon takes the chosen toggle's sprite, and the chosen toggle's own
                // image is made clear while the other two are set to white.
                imgDefinition.sprite = toggleSd.GetComponent<Image>().sprite;
                toggleSd.GetComponent<Image>().color = Color.clear;
                toggleHd.GetComponent<Image>().color = Color.white;
                toggleUhd.GetComponent<Image>().color = Color.white;
                break;


            case Definition.HD:
                LogUtil.Log("++++++但屏切换清晰度：高清");
                MediaPlayerManager.MediaPlayer.CloseVideo();
                AppConst.selectedVideoData.definition = Definition.HD;
                imgDefinition.sprite = toggleHd.GetComponent<Image>().sprite;
                toggleSd.GetComponent<Image>().color = Color.white;
                toggleHd.GetComponent<Image>().color = Color.clear;
                toggleUhd.GetComponent<Image>().color = Color.white;
                break;


            case Definition.UHD:
                LogUtil.Log("++++++但屏切换清晰度：超清");
                MediaPlayerManager.MediaPlayer.CloseVideo();
                AppConst.selectedVideoData.definition = Definition.UHD;
                imgDefinition.sprite = toggleUhd.GetComponent<Image>().sprite;
                toggleSd.GetComponent<Image>().color = Color.white;
                toggleHd.GetComponent<Image>().color = Color.white;
                toggleUhd.GetComponent<Image>().color = Color.clear;
                break;


            // An unknown value only logs. The video is still reloaded below, even though it was
            // not closed.
            default:
                LogUtil.Log("#Exception：切换视频清晰度异常");
                break;
        }

		MediaPlayerManager.LoadVideo(AppConst.selectedVideoData.selectedUrl);
    }


    /// <summary>
    /// Called once in Awake for non-local videos: it sizes the quality pop-up first, then sets the
    /// toggles to the current definition.
    /// </summary>
    void InitDefinitionToggle()
    {
        RefreshDefinitionEnabled();
        RefreshDefinitionShow();
    }

    /// <summary>
    /// Sets each toggle's isOn from the current definition and applies the same icon and colour
    /// scheme as OnDefinitionChanged. Any other definition value is shown as HD.
    /// </summary>
    void RefreshDefinitionShow()
    {
        if(AppConst.selectedVideoData.isLocal)
        {
            return;
        }

        // Each quality is offered only when the video shown now has its link.
        toggleSd.gameObject.SetActive(!string.IsNullOrEmpty(AppConst.selectedVideoData.sd_url));
        toggleHd.gameObject.SetActive(!string.IsNullOrEmpty(AppConst.selectedVideoData.hd_url));
        toggleUhd.gameObject.SetActive(!string.IsNullOrEmpty(AppConst.selectedVideoData.uhd_url));

        switch (AppConst.selectedVideoData.definition)
        {
            case Definition.SD:
                toggleSd.isOn = true;
                toggleHd.isOn = false;
                toggleUhd.isOn = false;
                imgDefinition.sprite = toggleSd.GetComponent<Image>().sprite;
                toggleSd.GetComponent<Image>().color = Color.clear;
                toggleHd.GetComponent<Image>().color = Color.white;
                toggleUhd.GetComponent<Image>().color = Color.white;
                break;


            case Definition.HD:
                toggleSd.isOn = false;
                toggleHd.isOn = true;
                toggleUhd.isOn = false;
                imgDefinition.sprite = toggleHd.GetComponent<Image>().sprite;
                toggleSd.GetComponent<Image>().color = Color.white;
                toggleHd.GetComponent<Image>().color = Color.clear;
                toggleUhd.GetComponent<Image>().color = Color.white;
                break;


            case Definition.UHD:
                toggleSd.isOn = false;
                toggleHd.isOn = false;
                toggleUhd.isOn = true;
                imgDefinition.sprite = toggleUhd.GetComponent<Image>().sprite;
                toggleSd.GetComponent<Image>().color = Color.white;
                toggleHd.GetComponent<Image>().color = Color.white;
                toggleUhd.GetComponent<Image>().color = Color.clear;
                break;


            default:
                toggleSd.isOn = false;
                toggleHd.isOn = true;
                toggleUhd.isOn = false;
                imgDefinition.sprite = toggleHd.GetComponent<Image>().sprite;
                toggleSd.GetComponent<Image>().color = Color.white;
                toggleHd.GetComponent<Image>().color = Color.clear;
                toggleUhd.GetComponent<Image>().color = Color.white;
                break;
        }
    }

    /// <summary>
    /// 初始化清晰度按钮面板可用的按钮数
    /// </summary>
    void RefreshDefinitionEnabled()
    {
        if (AppConst.selectedVideoData.isLocal)
        {
            return;
        }

        int number = 4;

        if (string.IsNullOrEmpty(AppConst.selectedVideoData.sd_url))
        {
            number--;
            toggleSd.gameObject.SetActive(false);
        }

        if (string.IsNullOrEmpty(AppConst.selectedVideoData.hd_url))
        {
            number--;
            toggleHd.gameObject.SetActive(false);
        }

        if (string.IsNullOrEmpty(AppConst.selectedVideoData.uhd_url))
        {
            number--;
            toggleUhd.gameObject.SetActive(false);
        }

        rectDefinitionPopPanel.sizeDelta = new Vector2(rectDefinitionPopPanel.sizeDelta.x, rectDefinitionPopPanel.sizeDelta.y * number * 0.25f);
    }
    #endregion

    /// <summary>
    /// Runs each frame from Refresh3DProgress. It casts a ray from the head object along its
    /// forward direction and converts the hit point into the hit object's local space. It then
    /// tells the two sliders apart by the GameObject name.
    /// </summary>
    void RefreshProgressValue()
    {
        if (isTrigger)
        {
            Transform trans = BaseVRModule.SetupVRModule().HeadObj;
            ray = new Ray(trans.position,trans.forward);
            
            // 计算射线范围内对象
            if (Physics.Raycast(ray, out hitInfo))
            {
                Vector3 localPos = hitInfo.transform.InverseTransformPoint(hitInfo.point);

                // ---------------------------------- 进度条------------------------------
                // 检测是否是进度条
                if (hitInfo.transform.gameObject.name == "sliderVideoSeekBar")
                {
                    float sliderWidth = hitInfo.transform.gameObject.GetComponent<RectTransform>().sizeDelta.x;
                    // This assumes the bar's local origin is at its center, so x runs from minus
                    // half to plus half the width. For example, with a width of 800 and x equal to
                    // 200, the fraction is 200/800 + 0.5 = 0.75.
                    curSliderValue = localPos.x / sliderWidth + 0.5f;

                    // 刷新显示计时点位置
                    textTargetSeekTime.transform.localPosition = new Vector3(localPos.x, textTargetSeekTime.transform.localPosition.y, textTargetSeekTime.transform.localPosition.z);
                    if (!textTargetSeekTime.gameObject.activeSelf)
                    {
                        textTargetSeekTime.gameObject.SetActive(true);
                    }
                    // The label follows the gaze along the bar and shows the time a click would
                    // seek to.
                    textTargetSeekTime.text = Utils.ConvertTimeIntToStr(curSliderValue * videoDuration);
                }
                //------------------------------ 音量条 --------------------
                else if(hitInfo.transform.gameObject.name == "sliderVolBar")
                {
                    float sliderHeight = hitInfo.transform.gameObject.GetComponent<RectTransform>().sizeDelta.y;
                    // The same center-origin mapping is used on the vertical axis, then rounded to
                    // one decimal. For example, 0.737 becomes 0.7, so volume moves in steps of
                    // 0.1.
                    curSliderValue = localPos.y / sliderHeight + 0.5f;
                    curSliderValue = (float) System.Math.Round(curSliderValue, 1);
                    // The volume bar tracks the gaze live, but the device volume changes only on a
                    // click, in OnVolPointerClick.
                    sliderVolBar.value = curSliderValue;
                }
            }
        }


    }

    /// <summary>
    /// 定时刷新
    /// </summary>
    private System.Collections.IEnumerator Refresh3DProgress()
    {
        // The loop runs until isRefreshingProgress is cleared. StopCoroutine only clears the flag,
        // so the loop exits on its next pass.
        while (isRefreshingProgress)
        {
			if (MediaPlayerManager.MediaPlayer == null || MediaPlayerManager.MediaPlayer.Control == null)
			{
				yield return new WaitForEndOfFrame();
				continue;
			}
			

			// Time labels and the bar update only while playing, so they keep their last values
			// during a pause or buffering.
			if (MediaPlayerManager.MediaPlayer.Control.IsPlaying())
			{
				// 获取视频时间
                
				videoDuration = MediaPlayerManager.MediaPlayer.Info.GetDurationMs();
				textTotalTime.text = Utils.ConvertTimeIntToStr(videoDuration);

				float playingTime = MediaPlayerManager.MediaPlayer.Control.GetCurrentTimeMs();
				textPastTime.text = Utils.ConvertTimeIntToStr(playingTime);

				// 设置当前滑动条的值
				if (videoDuration != 0)
				{
					// For example, 30000 ms played of 120000 ms sets the bar to 0.25. A duration
					// of 0 resets the bar instead of dividing by zero.
					videoPlayingPercent = playingTime / videoDuration;
					sliderProgressBar.value = videoPlayingPercent;
				}
				else
				{
					sliderProgressBar.value = 0;
				}
			}
            
            // ---------------- 刷新进度条滑块位置 ----------------
            RefreshProgressValue();

            yield return new WaitForEndOfFrame();
        }
    }


    // 播放计时器启动
    private void StartCoroutine()
    {
       isRefreshingProgress = true;
       UIRoot.Instance.StartCoroutine(Refresh3DProgress());
    }

    // 播放计时器终止
    private void StopCoroutine()
    {
       isRefreshingProgress = false;
    }

    /// <summary>
    /// 显示/隐藏加载界面
    /// </summary>
    private void OnBuffering3D(bool isBuffering)
    {
        if (isBuffering)
        {
            UIManager.ShowPage<LoadingPage>();
        }
        else
        {
            UIManager.ClosePage<LoadingPage>();
        }
        
		if (isLoading != isBuffering)
		{
            if (Singleton<LogFps>.Instance.isCanKeep)
            {
				// statisticsData is used here without a null check.
				AppConst.statisticsData.loading_number++;
            }
		}
        
        isLoading = isBuffering; 
        Singleton<LogFps>.Instance.KeepTimer(isLoading);
	}

    /// <summary>
    /// 完整视频播放事件回调
    /// </summary>
    private void OnFinishedPlaying()
    {
        if (AppConst.statisticsData != null)
        {
            AppConst.statisticsData.play_full = true;
        }
        ShowRecommendContent();
    }

    /// <summary>
    /// Starts the stats timer and stamps the start time as local DateTime text, but only when
    /// statistics exist.
    /// </summary>
    private void SaveStartTime()
    {
        if (AppConst.statisticsData != null)
        {
            Singleton<LogFps>.Instance.StartKeepTimer();
            AppConst.statisticsData.start_time = System.DateTime.Now.ToString();
        }
    }

    /// <summary>
    /// 显示推荐栏目
    /// </summary>
    private void ShowRecommendContent()
    {
        // 非本地视频，展示推荐
        if (!AppConst.selectedVideoData.isLocal)
        {
            CloseVideo();
            UIManager.ClosePage<Player3DPage>();
            UIManager.ShowPage<Recommend3DPage>();
        }
        // 本地视频,播完返回
        else
        {
            OnBackClick();
        }
    }

    /// <summary>
    /// Switches from the ad to the main video by doing the same work as the non-ad branch of
    /// Refresh. It removes itself first so that the end of the main video does not run it again.
    /// </summary>
    void On3dAdsFinished()
    {
        AppConst.isAdsFinish = true;
        btnShowPanel.gameObject.SetActive(true);

        MediaPlayerManager.OnFinishedPlaying -= On3dAdsFinished;

        // 注册首帧可播放事件
        MediaPlayerManager.OnFirstFrameReady += OnFirstFrameReady;
        MediaPlayerManager.OnFinishedPlaying += OnFinishedPlaying;

        string url = AppConst.selectedVideoData.selectedUrl;
        UIRoot.Instance.StartCoroutine(PlayVideo(url, 0.2f));

    }

}
