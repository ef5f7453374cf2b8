/*
 * Plays the selected video on a flat-screen page, with fading top and bottom bars, definition and
 * projection dropdowns, a seekable progress bar and a first-use guide. Awake finds the controls by
 * path and wires their handlers. Refresh either plays an ad first or loads the chosen video, and
 * subscribes MediaPlayerManager events to match. A coroutine polls the player for time and
 * duration while isRefreshingProgress is set, and Hide clears that flag and removes the handlers.
 * Static AppConst state carries the resume position, the ad-finished flag and the play statistics
 * between these steps, and Refresh relies on the fields Awake assigns.
 */
using DG.Tweening;
using Galrinex.VrPlayer;
using Galrinex.VrPlayer.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Player2DPage : BasePlayerUIPage
{
    //进度百分比
    float videoPlayingPercent;
    /// <summary>
    /// Duration in milliseconds, cached on each progress tick. Slider handlers multiply a 0..1
    /// slider value by it to get a seek time, so it is zero until the first tick with a player.
    /// </summary>
    float videoDuration;
    /// <summary>
    /// Assigned only when the first-use key is missing; the guide step handlers slide these two
    /// pages.
    /// </summary>
    RectTransform rectPage1;
    RectTransform rectPage2;


    Image definitionImage;
    Image typeImage;
    Text definitionText;
    Text typeText;
    Text txtVideoTitle;
    Text txtCurrentTime;
    Text txtTotalTime;
    Button btnBack;
    Button btnPlay;
    Button btnPause;
    Button btnDualEye;
    Button btnSlide;
    Button btnGyro;
    Button btnUISwitch;

    Button btnNextStep;
    Button btnLastStep;
    Button btnFinishGuide;

    Dropdown dropdownDefinition;
    Dropdown dropdownVideoType;
    Slider sliderProgressBar;

    /// <summary>
    /// Parallel to dropdownDefinition's options, so dropdown index i selects definitionList[i].
    /// </summary>
    List<Definition> definitionList = new List<Definition>();
    /// <summary>
    /// Parallel to dropdownVideoType's options in the same way.
    /// </summary>
    List<VideoType> videoTypeList = new List<VideoType>();

    private Dictionary<string, Text> textDic = new Dictionary<string, Text>();
    private GameObject topBarGo;
    private GameObject bottomBarGo;
    private GameObject bgGo;
    private GameObject loadingPanel;
    private GameObject guidePage;
    /// <summary>
    /// Added to the bars in Awake; setUIstate fades them and switches their raycast blocking.
    /// </summary>
    private CanvasGroup topBarCanGroup;
    private CanvasGroup bottomBarCanGroup;

    /// <summary>
    /// Tracks whether the bars were last set to shown; OnUISwitchClick reads it to decide which way
    /// to toggle.
    /// </summary>
    private bool is2dBarShow;
    /// <summary>
    /// True between begin and end drag on the switch button, so a drag does not count as a tap.
    /// </summary>
    private bool isScreenDragging;
    /// <summary>
    /// While true, the progress loop leaves the slider alone and value changes don't seek; the seek
    /// happens once on end drag.
    /// </summary>
    private bool isSliderDragging;
    /// <summary>
    /// Loop condition of Refresh2DProgress.
    /// </summary>
    private bool isRefreshingProgress;
    
    /// <summary>
    /// Pending auto-hide timer; it is cancelled before every toggle so only one hide is ever
    /// pending.
    /// </summary>
    private Timer myTimer;

    /// <summary>
    /// Page2's starting x offset. The guide slides page1 to -distance and page2 to 0, and back
    /// again.
    /// </summary>
    float distance;

    public Player2DPage() : base(UIType.Root2D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/Player2DPage";
    }

    public override void Awake(GameObject go)
    {
        //Top Bar
        definitionImage = go.transform.FindChild("TopBar/Bg/Definition").GetComponent<Image>();
        // typeImage and typeText must be found before InitVideoTypeDropdown runs, because it sets
        // their colours.
        typeImage = go.transform.FindChild("TopBar/Bg/Type").GetComponent<Image>();
        definitionText = go.transform.FindChild("TopBar/Bg/Definition/DropdownDefinition/Label").GetComponent<Text>();
        typeText = go.transform.FindChild("TopBar/Bg/Type/DropdownVideoType/Label").GetComponent<Text>();
        dropdownDefinition = go.transform.FindChild("TopBar/Bg/Definition/DropdownDefinition").GetComponent<Dropdown>();
        InitDefinitionDropdown();
        dropdownVideoType = go.transform.FindChild("TopBar/Bg/Type/DropdownVideoType").GetComponent<Dropdown>();
        InitVideoTypeDropdown();
        txtVideoTitle = go.transform.FindChild("TopBar/Bg/TxtVideoTitle").GetComponent<Text>();

        txtCurrentTime = go.transform.FindChild("BottomBar/TxtCurrentTime").GetComponent<Text>();
        txtTotalTime = go.transform.FindChild("BottomBar/TxtTotalTime").GetComponent<Text>();
        btnBack = go.transform.FindChild("TopBar/BtnBack").GetComponent<Button>();
        btnBack.onClick.AddListener(OnBackClick);

        //Bottom Bar
        btnPlay = go.transform.FindChild("BottomBar/BtnPlay").GetComponent<Button>();
        btnPlay.onClick.AddListener(OnPlayClick);
        btnPlay.gameObject.SetActive(false);//默认播放，播放按钮隐藏

        btnPause = go.transform.FindChild("BottomBar/BtnPause").GetComponent<Button>();
        btnPause.onClick.AddListener(OnPauseClick);

        btnGyro = go.transform.FindChild("BottomBar/BtnGyro").GetComponent<Button>();
        btnGyro.onClick.AddListener(OnGyroClick);
        btnGyro.gameObject.SetActive(false);//默认滑动，陀螺仪按钮隐藏

        btnSlide = go.transform.FindChild("BottomBar/BtnSlide").GetComponent<Button>();
        btnSlide.onClick.AddListener(OnSlideClick);
        btnSlide.gameObject.SetActive(true);//默认滑动，滑动按钮显示

        btnDualEye = go.transform.FindChild("BottomBar/BtnDualEye").GetComponent<Button>();
        btnDualEye.onClick.AddListener(OnDualEyeClick);

        btnUISwitch = go.transform.FindChild("BtnUISwitch").GetComponent<Button>();
        // The switch button uses EventTrigger entries, so a drag brackets isScreenDragging and the
        // click that follows it is ignored.
        AddTriggersEvent(btnUISwitch.gameObject, EventTriggerType.BeginDrag, OnUISwitchBeginDrag);
        AddTriggersEvent(btnUISwitch.gameObject, EventTriggerType.EndDrag, OnUISwitchEndDrag);
        AddTriggersEvent(btnUISwitch.gameObject, EventTriggerType.PointerClick, OnUISwitchClick);
        topBarGo = go.transform.Find("TopBar").gameObject;
        bottomBarGo = go.transform.Find("BottomBar").gameObject;
        bgGo = go.transform.Find("TopBar/Bg").gameObject;
        // Canvas groups let one fade and one raycast switch act on a whole bar.
        topBarCanGroup = topBarGo.AddComponent<CanvasGroup>();
        bottomBarCanGroup = bottomBarGo.AddComponent<CanvasGroup>();

        sliderProgressBar = go.transform.FindChild("BottomBar/SliderProgress").GetComponent<Slider>();
        // onValueChanged fires both for user taps and for the progress loop's writes; the handler
        // tells them apart by value.
        sliderProgressBar.onValueChanged.AddListener(OnVideoSliderValueChanged);
        // Begin and end drag bracket a scrub, and the seek happens only once, at the end.
        AddTriggersEvent(sliderProgressBar.gameObject, EventTriggerType.BeginDrag, OnVideoSliderDown);
        AddTriggersEvent(sliderProgressBar.gameObject, EventTriggerType.EndDrag, OnVideoSliderUp);

        //Loading Panel
        go.transform.Find("LoadingPanel/SDKLoadingPanel").gameObject.SetActive(false);
        go.transform.Find("LoadingPanel/OneselfLoadingPanel").gameObject.SetActive(true);
        loadingPanel = go.transform.Find("LoadingPanel").gameObject;
        loadingPanel.SetActive(false);

        //Guide Page
        guidePage = go.transform.FindChild("GuidePage").gameObject;
        guidePage.SetActive(false);

        // The guide is wired only while the first-use key is missing. Once OnFinishGuideClick
        // stores the key, later Awakes leave these fields unassigned.
        if (!PlayerPrefs.HasKey("2DPlayerFirstUseFlag"))
        {
            //点击进入引导类
            btnNextStep = go.transform.FindChild("GuidePage/page1/btnNextStep").GetComponent<Button>();
            btnNextStep.onClick.AddListener(OnNextStepClick);
            btnLastStep = go.transform.FindChild("GuidePage/page2/btnLastStep").GetComponent<Button>();
            btnLastStep.onClick.AddListener(OnLastStepClick);
            btnFinishGuide = go.transform.FindChild("GuidePage/page2/btnFinishGuide").GetComponent<Button>();
            btnFinishGuide.onClick.AddListener(OnFinishGuideClick);
            rectPage1 = go.transform.FindChild("GuidePage/page1").GetComponent<RectTransform>();
            rectPage2 = go.transform.FindChild("GuidePage/page2").GetComponent<RectTransform>();
            distance = rectPage2.localPosition.x;
        }

    }

    /// <summary>
    /// Chooses the ad path or the main path and subscribes a matching set of handlers. Hide later
    /// removes a set according to AppConst.isAdsFinish, so that flag must reflect which set was
    /// added here.
    /// </summary>
    public override void Refresh()
    {
        if (GazeInputModule.gazePointer != null)
        {
            GazeInputModule.gazePointer.OnGazeDisabled();
        }

        // The ad path runs only when an ad exists, its type equals the video's type, the ad has
        // not finished, and the video is not local.
        if (AppConst.selectedVideoData.ad != null && AppConst.selectedVideoData.ad.type == AppConst.selectedVideoData.type && !AppConst.isAdsFinish && !AppConst.selectedVideoData.isLocal)
        {
            // The background, bottom bar and switch button stay hidden during the ad;
            // OnFirstFrameReady shows them once the main video starts.
            bgGo.SetActive(false);
            bottomBarGo.SetActive(false);
            btnUISwitch.gameObject.SetActive(false);
            MediaPlayerManager.OnFinishedPlaying += On2dAdsFinished;
            var adsurl = AppConst.selectedVideoData.ad.resource;
            // Each load is delayed 0.2 seconds by the coroutine before MediaPlayerManager is asked
            // to load.
            Singleton<UIRoot>.Instance.StartCoroutine(PlayAdsVideo(adsurl, 0.2f));
        }
        else
        {
            bgGo.SetActive(true);
            bottomBarGo.SetActive(true);
            btnUISwitch.gameObject.SetActive(true);
            // Marks the ad as done so that Hide removes the main-path handlers subscribed next.
            AppConst.isAdsFinish = true;
            MediaPlayerManager.OnFirstFrameReady += OnFirstFrameReady;
            MediaPlayerManager.OnFinishedPlaying += OnFinishedPlaying;
            string url = AppConst.selectedVideoData.selectedUrl;
            Singleton<UIRoot>.Instance.StartCoroutine(PlayVideo(url, 0.2f));
        }

        MediaPlayerManager.SwitchEventSystem(true);

        // RefreshUI returns early if no player or control exists yet. Otherwise it ends by
        // toggling the bars through OnUISwitchClick.
        RefreshUI();

        StartCoroutine();

        MediaPlayerManager.OnBuffering += OnBuffering2D;
        InputManager.OnEscapeClick += OnBackClick;
        // Both labels show zero until the progress loop's first tick with a player.
        txtCurrentTime.text = Utils.ConvertTimeIntToStr(0);
        txtTotalTime.text = Utils.ConvertTimeIntToStr(0);

        // On first use, the guide is shown and playback is paused; OnFinishGuideClick resumes it.
        if (!PlayerPrefs.HasKey("2DPlayerFirstUseFlag"))
        {
            guidePage.SetActive(true);
            Singleton<UIRoot>.Instance.StartCoroutine(DelayTime(0.3f));
            OnPauseClick();
        }
    }

    /// <summary>
    /// Zeroes the resume position so the next open starts from the beginning, and resets the view
    /// to gyro input and the slide button. It then removes whichever handler set Refresh or
    /// On2dAdsFinished left subscribed.
    /// </summary>
    public override void Hide()
    {
        AppConst.currentTimeMs = 0;
        OnGyroClick();
        if (AppConst.isAdsFinish)
        {
            MediaPlayerManager.OnFirstFrameReady -= OnFirstFrameReady;
            MediaPlayerManager.OnFinishedPlaying -= OnFinishedPlaying;
        }
        else
        {
            MediaPlayerManager.OnFinishedPlaying -= On2dAdsFinished;
        }
        // Set only after the branch above, so the choice of handlers reads the value current at
        // hide time.
        AppConst.isAdsFinish = true;
        //clear evenlisenners
        InputManager.OnEscapeClick -= OnBackClick;
        MediaPlayerManager.OnBuffering -= OnBuffering2D;

        // Only clears the flag, so the loop ends at its next while check after its current yield.
        StopCoroutine();

        // Hides the loading panel outside VR mode and hands the panel state to the LogFps keep
        // timer.
        OnBuffering2D(false);
        MediaPlayerManager.SwitchEventSystem(false);
        BaseVRModule.SetupVRModule().EnableGyro(true);
        base.Hide();
    }

    /// <summary>
    /// Waits the given seconds, then loads the URL.
    /// </summary>
    IEnumerator PlayVideo(string url, float time)
    {
        yield return new WaitForSeconds(time);
        MediaPlayerManager.LoadVideo(url);
    }
    IEnumerator PlayAdsVideo(string adsurl, float time)
    {
        yield return new WaitForSeconds(time);
        MediaPlayerManager.LoadAdsVideo(adsurl);
    }

    /// <summary>
    /// Shows the controls hidden during an ad. A nonzero AppConst.currentTimeMs, saved by
    /// OnDefinitionChanged before a reload, is sought to so playback resumes where it was.
    /// </summary>
    void OnFirstFrameReady()
    {
        bgGo.SetActive(true);
        bottomBarGo.SetActive(true);
        btnUISwitch.gameObject.SetActive(true);
        if (AppConst.currentTimeMs != 0)
        {
            MediaPlayerManager.MediaPlayer.Control.Seek(AppConst.currentTimeMs);
        }

        SaveStartTime();
    }

    /// <summary>
    /// Marks the play as full in the statistics, then leaves for the recommend page or goes back.
    /// </summary>
    void OnFinishedPlaying()
    {
        // 标记为完整播放
        if (AppConst.statisticsData != null)
        {
            AppConst.statisticsData.play_full = true;
        }
        ShowRecommendContent();
    }

    /// <summary>
    /// Runs only when statistics exist. It starts the LogFps keep timer and records the start as
    /// DateTime.Now in string form.
    /// </summary>
    void SaveStartTime()
    {
        if (AppConst.statisticsData != null)
        {
            Singleton<LogFps>.Instance.StartKeepTimer();
            AppConst.statisticsData.start_time = DateTime.Now.ToString();
        }
    }

    /// <summary>
    /// Local videos get no options and no listener. Otherwise SD, HD and UHD are added in that
    /// order, only for non-empty URLs; with only hd_url and uhd_url set, index 0 is HD and index 1
    /// is UHD.
    /// </summary>
    void InitDefinitionDropdown()
    {
        definitionList.Clear();
        dropdownDefinition.ClearOptions();

        //本地判断
        if (AppConst.selectedVideoData.isLocal)
        {
            return;
        }

        if (!string.IsNullOrEmpty(AppConst.selectedVideoData.sd_url))
        {
            InsertItemToDefiDropDown(Definition.SD, "标清");
        }
        if (!string.IsNullOrEmpty(AppConst.selectedVideoData.hd_url))
        {
            InsertItemToDefiDropDown(Definition.HD, "高清");
        }
        if (!string.IsNullOrEmpty(AppConst.selectedVideoData.uhd_url))
        {
            InsertItemToDefiDropDown(Definition.UHD, "超清");
        }

        dropdownDefinition.onValueChanged.AddListener(OnDefinitionChanged);
    }

    /// <summary>
    /// Adds the option and the list entry together, so the indexes stay aligned.
    /// </summary>
    void InsertItemToDefiDropDown(Definition definition, string definitionName)
    {
        Dropdown.OptionData optionData = new Dropdown.OptionData();
        optionData.text = definitionName;
        dropdownDefinition.options.Add(optionData);
        definitionList.Add(definition);
    }

    /// <summary>
    /// Ignores indexes outside the list and the definition already in use. The second check also
    /// stops a reload when RefreshDefinitionShow assigns the current value.
    /// </summary>
    void OnDefinitionChanged(int defiIndex)
    {
        if (defiIndex < 0 || defiIndex >= definitionList.Count)
        {
            return;
        }

        Definition definition = definitionList[defiIndex];
        if (definition == AppConst.selectedVideoData.definition)
        {
            return;
        }

        // Saved so that OnFirstFrameReady can seek back to this position after the reload.
        AppConst.currentTimeMs = MediaPlayerManager.MediaPlayer.Control.GetCurrentTimeMs();

        switch (definition)
        {
            case Definition.SD:
                MediaPlayerManager.MediaPlayer.CloseVideo();
                AppConst.selectedVideoData.definition = Definition.SD;
                break;
            case Definition.HD:
                MediaPlayerManager.MediaPlayer.CloseVideo();
                AppConst.selectedVideoData.definition = Definition.HD;
                break;
            case Definition.UHD:
                MediaPlayerManager.MediaPlayer.CloseVideo();
                AppConst.selectedVideoData.definition = Definition.UHD;
                break;
            // Auto and any unknown value fall back to HD, as in RefreshDefinitionShow.
            case Definition.Auto:
                MediaPlayerManager.MediaPlayer.CloseVideo();
                AppConst.selectedVideoData.definition = Definition.HD;
                break;
            default:
                MediaPlayerManager.MediaPlayer.CloseVideo();
                AppConst.selectedVideoData.definition = Definition.HD;
                break;
        }

        // Reloads from selectedUrl once the definition has been changed above.
        MediaPlayerManager.LoadVideo(AppConst.selectedVideoData.selectedUrl);
    }

    /// <summary>
    /// A local video offers six fixed projections at full opacity and can be changed. An online
    /// video lists only its own type, at alpha 153 of 255, and the dropdown is locked. The value is
    /// assigned before the listener is added, so the initial selection does not call
    /// OnVideoTypeChanged.
    /// </summary>
    void InitVideoTypeDropdown()
    {
        videoTypeList.Clear();
        dropdownVideoType.ClearOptions();

        var type = AppConst.selectedVideoData.GetVideoType();

        //本地判断
        if (AppConst.selectedVideoData.isLocal)
        {
            typeImage.color = new Color32(255, 255, 255, 255);
            typeText.color = new Color32(255, 255, 255, 255);
            InsertItemToVideoDropDown(VideoType.Panorama, "全景");
            InsertItemToVideoDropDown(VideoType.LeftRight360, "左右360");
            InsertItemToVideoDropDown(VideoType.TopBottom360, "上下360");
            InsertItemToVideoDropDown(VideoType.LeftRight180, "左右180");
            InsertItemToVideoDropDown(VideoType.TopBottom180, "上下180");
            InsertItemToVideoDropDown(VideoType.Common2D, "原片");
            dropdownVideoType.interactable = true;
        }
        else
        {
            typeImage.color = new Color32(255, 255, 255, 153);
            typeText.color = new Color32(255, 255, 255, 153);
            switch (type)
            {
                case VideoType.Panorama:
                    InsertItemToVideoDropDown(type, "全景");
                    break;
                case VideoType.LeftRight360:
                    InsertItemToVideoDropDown(type, "左右360");
                    break;
                case VideoType.TopBottom360:
                    InsertItemToVideoDropDown(type, "上下360");
                    break;
                case VideoType.LeftRight180:
                    InsertItemToVideoDropDown(type, "左右180");
                    break;
                case VideoType.TopBottom180:
                    InsertItemToVideoDropDown(type, "上下180");
                    break;
                case VideoType.LeftRight3D:
                    InsertItemToVideoDropDown(type, "左右3D");
                    break;
                case VideoType.TopBottom3D:
                    InsertItemToVideoDropDown(type, "上下3D");
                    break;
                case VideoType.Common2D:
                    InsertItemToVideoDropDown(type, "原片");
                    break;
                case VideoType.Cinema2D:
                    InsertItemToVideoDropDown(type, "影院2D");
                    break;
                // An unlisted type is still stored with its own value but labelled as panorama.
                default:
                    InsertItemToVideoDropDown(type, "全景");
                    break;
            }
            dropdownVideoType.interactable = false;
        }

        SetVideoNameByType(type);
        dropdownVideoType.value = videoTypeList.IndexOf(type);
        dropdownVideoType.onValueChanged.AddListener(OnVideoTypeChanged);
    }

    void InsertItemToVideoDropDown(VideoType type, string typeName)
    {
        Dropdown.OptionData optionData = new Dropdown.OptionData();
        optionData.text = typeName;
        dropdownVideoType.options.Add(optionData);
        videoTypeList.Add(type);
    }

    /// <summary>
    /// Writes the caption directly; an unmatched type leaves it empty.
    /// </summary>
    private void SetVideoNameByType(VideoType type)
    {
        var typeName = string.Empty;
        switch (type)
        {
            case VideoType.Panorama:
                typeName = "全景";
                break;
            case VideoType.LeftRight180:
                typeName = "左右180";
                break;
            case VideoType.TopBottom180:
                typeName = "上下180";
                break;
            case VideoType.LeftRight360:
                typeName = "左右360";
                break;
            case VideoType.TopBottom360:
                typeName = "上下360";
                break;
            case VideoType.Common2D:
                typeName = "原片";
                break;
            case VideoType.LeftRight3D:
                typeName = "左右3D";
                break;
            case VideoType.TopBottom3D:
                typeName = "上下3D";
                break;
            case VideoType.Cinema2D:
                typeName = "影院2D";
                break;
            default:
                break;
        }
        dropdownVideoType.captionText.text = typeName;
    }

    void OnVideoTypeChanged(int typeIndex)
    {
        // The switch runs 0.151 seconds later through SwitchPlayMode.
        Singleton<UIRoot>.Instance.StartCoroutine(SwitchPlayMode(typeIndex));
    }

    IEnumerator SwitchPlayMode(int typeIndex)
    {
        yield return new WaitForSeconds(0.151f);
        ChangeVideoType(typeIndex);
    }

    /// <summary>
    /// Ignores indexes outside the list and the type already in use, so assigning the current value
    /// in RefreshVideoTypeShow changes nothing.
    /// </summary>
    void ChangeVideoType(int typeIndex)
    {
        if (typeIndex < 0 || typeIndex >= videoTypeList.Count)
        {
            return;
        }

        VideoType videoType = videoTypeList[typeIndex];
        if (videoType == AppConst.selectedVideoData.GetVideoType())
        {
            return;
        }
        // The chosen projection becomes the video's type, so the checks here and later read it.
        AppConst.selectedVideoData.type = videoType.ToString();

        // The type was just stored, so OnDualEyeClick sees the new type. For any type other than
        // these two it switches to the 3D page. ShowMediaPlayer below still runs after that
        // switch.
        if (videoType != VideoType.Panorama && videoType != VideoType.Common2D)
        {
            OnDualEyeClick();
        }

        MediaPlayerManager.ShowMediaPlayer(videoType);
    }

    /// <summary>
    /// Runs once per frame. At 30000 ms of a 120000 ms video, the slider is set to 0.25. A zero
    /// duration gives 0 instead of dividing by zero.
    /// </summary>
    IEnumerator Refresh2DProgress()
    {
        while (isRefreshingProgress)
        {
            // The loop waits a frame while no player or control exists, and stops once Hide clears
            // isRefreshingProgress.
            if (MediaPlayerManager.MediaPlayer == null || MediaPlayerManager.MediaPlayer.Control == null)
            {
                yield return null;
                continue;
            }

            float timeMs = MediaPlayerManager.MediaPlayer.Control.GetCurrentTimeMs();
            //设置当前播放时间
            txtCurrentTime.text = Utils.ConvertTimeIntToStr(timeMs);

            //获取视频时长
            videoDuration = MediaPlayerManager.MediaPlayer.Info.GetDurationMs();

            txtTotalTime.text = Utils.ConvertTimeIntToStr(videoDuration);

            if (videoDuration != 0)
            {
                //设置进度条
                videoPlayingPercent = timeMs / videoDuration;
            }
            else
            {
                videoPlayingPercent = 0;
            }
            // Left untouched while dragging, so the thumb stays under the finger.
            if (!isSliderDragging)
            {
                sliderProgressBar.value = videoPlayingPercent;
            }
                

            yield return new WaitForEndOfFrame();
        }
    }


    /// <summary>
    /// The buttons change only when the player reports playing or paused; in any other state they
    /// stay as they are.
    /// </summary>
    void RefreshUI()
    {
        if (MediaPlayerManager.MediaPlayer == null || MediaPlayerManager.MediaPlayer.Control == null)
        {
            return;
        }

        //暂停播放状态
        if (MediaPlayerManager.MediaPlayer.Control.IsPlaying())
        {
            btnPause.gameObject.SetActive(true);
            btnPlay.gameObject.SetActive(false);
        }
        else if (MediaPlayerManager.MediaPlayer.Control.IsPaused())
        {
            btnPause.gameObject.SetActive(false);
            btnPlay.gameObject.SetActive(true);
        }

        RefreshDefinitionShow();

        RefreshVideoTypeShow();

        txtVideoTitle.text = AppConst.selectedVideoData.name;

        // is2dBarShow starts false, so the first refresh shows the bars and starts the auto-hide
        // timer.
        OnUISwitchClick(null);
    }

    /// <summary>
    /// Local videos hide the definition control entirely.
    /// </summary>
    void RefreshDefinitionShow()
    {
        //本地判断
        if (AppConst.selectedVideoData.isLocal)
        {
            definitionImage.gameObject.SetActive(false);
            return;
        }

        definitionImage.gameObject.SetActive(true);
        Definition definition = AppConst.selectedVideoData.definition;
        // IndexOf gives -1 for a definition not in the list, such as Auto. The caption is
        // therefore set explicitly below.
        dropdownDefinition.value = definitionList.IndexOf(definition);

        string definitionName = string.Empty;
        switch (definition)
        {
            case Definition.SD:
                definitionName = "标清";
                break;
            case Definition.HD:
                definitionName = "高清";
                break;
            case Definition.UHD:
                definitionName = "超清";
                break;
            case Definition.Auto:
                definitionName = "高清";
                break;
            default:
                definitionName = "高清";
                break;
        }
        dropdownDefinition.captionText.text = definitionName;
    }

    void RefreshVideoTypeShow()
    {
        var type = AppConst.selectedVideoData.GetVideoType();
        // Assigning the value may fire OnVideoTypeChanged; ChangeVideoType then returns, because
        // the type is unchanged.
        dropdownVideoType.value = videoTypeList.IndexOf(type);
    }

    /// <summary>
    /// Also runs on escape, through InputManager.OnEscapeClick. Clearing isAdsFinish lets the next
    /// Refresh play the ad again.
    /// </summary>
    public override void OnBackClick()
    {
        CloseVideo();
        UIManager.ClosePage<Player2DPage>();
        AppConst.isAdsFinish = false;
        base.OnBackClick();
    }

    /// <summary>
    /// Does nothing without a player. Otherwise it sends the statistics and zeroes the resume
    /// position before closing.
    /// </summary>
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

    /// <summary>
    /// Swaps the play and pause buttons to match the player's new state.
    /// </summary>
    void OnPlayClick()
    {
        btnPause.gameObject.SetActive(true);
        btnPlay.gameObject.SetActive(false);
        MediaPlayerManager.MediaPlayer.Play();
    }

    void OnPauseClick()
    {
        btnPlay.gameObject.SetActive(true);
        btnPause.gameObject.SetActive(false);
        MediaPlayerManager.MediaPlayer.Pause();
    }

    /// <summary>
    /// Does nothing for Common2D. Otherwise it restores gyro input, enables VR, closes this page
    /// and the recommend page, and shows the 3D player page.
    /// </summary>
    void OnDualEyeClick()
    {
        if (AppConst.selectedVideoData.GetVideoType() == VideoType.Common2D)
        {
            return;
        }
        OnGyroClick();

        BaseVRModule.SetupVRModule().EnableVR(true);
        UIManager.ClosePage<Recommend2DPage>();
        UIManager.ClosePage<Player2DPage>();
        UIManager.ShowPage<Player3DPage>();
    }

    /// <summary>
    /// Turns gyro input off and shows the gyro button, whose handler turns it back on.
    /// </summary>
    void OnSlideClick()
    {
        btnGyro.gameObject.SetActive(true);
        btnSlide.gameObject.SetActive(false);
        BaseVRModule.SetupVRModule().EnableGyro(false);
    }

    void OnGyroClick()
    {
        btnSlide.gameObject.SetActive(true);
        btnGyro.gameObject.SetActive(false);
        BaseVRModule.SetupVRModule().EnableGyro(true);
    }

    /// <summary>
    /// Ignores the click that ends a drag. It cancels any pending hide, then toggles the bars;
    /// showing them registers a timer of 8 that hides them again.
    /// </summary>
    void OnUISwitchClick(BaseEventData eventData)
    {
        if (isScreenDragging)
        {
            return;
        }
        if (myTimer != null)
        {
            myTimer.Cancel();
        }

        if (is2dBarShow)
        {
            setUIstate(false);
        }
        else
        {
            setUIstate(true);
            myTimer = Timer.Register(8,()=> { setUIstate(false); });
        }
    }
    /// <summary>
    /// Raycast blocking and is2dBarShow change at once, while the fade takes 0.5 seconds; hidden
    /// bars stop taking input even while they are still visible.
    /// </summary>
    void setUIstate(bool isOn)
    {
        topBarCanGroup.blocksRaycasts = isOn;
        topBarCanGroup.DOFade(isOn == true ? 1 : 0, 0.5f);
        bottomBarCanGroup.blocksRaycasts = isOn;
        bottomBarCanGroup.DOFade(isOn == true ? 1 : 0, 0.5f);
        is2dBarShow = isOn;
    }

    void OnUISwitchBeginDrag(BaseEventData eventData)
    {
        isScreenDragging = true;
    }
    void OnUISwitchEndDrag(BaseEventData eventData)
    {
        isScreenDragging = false;
    }

    /// <summary>
    /// The loading panel is read before it is changed, so a change counts as an interruption.
    /// Outside VR mode the panel follows the flag, so both the start and the end of a stall add one
    /// while LogFps.isCanKeep is set.
    /// </summary>
    void OnBuffering2D(bool isBuffering)
    {
        if (loadingPanel == null)
        {
            return;
        }

        //记录播放过程中的中断次数
        if (loadingPanel.activeSelf != isBuffering && Singleton<LogFps>.Instance.isCanKeep)
        {
                AppConst.statisticsData.loading_number++;

        }
        if (!BaseVRModule.SetupVRModule().IsVRMode())
        {
            loadingPanel.SetActive(isBuffering);
        }

        // The keep timer is given the panel's state after the update. In VR mode the panel is
        // never changed here.
        Singleton<LogFps>.Instance.KeepTimer(loadingPanel.activeSelf);
    }

    /// <summary>
    /// vedio进度条
    /// </summary>
    /// <param name="value"></param>
    void OnVideoSliderValueChanged(float value)
    {
        if (!isSliderDragging)
        {
            // Skip a seek when the slider was set by the progress loop itself. That loop writes
            // exactly videoPlayingPercent, so only a tap that moves the value seeks. For example, a
            // value of 0.5 on a 120000 ms video seeks to 60000 ms.
            if (value != videoPlayingPercent)
                MediaPlayerManager.MediaPlayer.Control.Seek(value * videoDuration);
        }
    }

    /// <summary>
    /// Dragging is flagged only when a player exists; otherwise the loop keeps writing the slider.
    /// </summary>
    void OnVideoSliderDown(BaseEventData data)
    {
        if (MediaPlayerManager.MediaPlayer)
        {
            isSliderDragging = true;
        }
    }

    /// <summary>
    /// Seeks to the ceiling of value times duration. For example, 0.25 × 90001 = 22500.25 becomes
    /// 22501 ms. The flag is cleared only after the seek.
    /// </summary>
    void OnVideoSliderUp(BaseEventData data)
    {
        if (MediaPlayerManager.MediaPlayer)
        {
            MediaPlayerManager.MediaPlayer.Control.Seek((float)Math.Ceiling(sliderProgressBar.value * videoDuration));
            isSliderDragging = false;
        }
    }

    /// <summary>
    /// Pauses again, then slides page1 left by distance and page2 into place over 1 second.
    /// </summary>
    void OnNextStepClick()
    {
        OnPauseClick();
        rectPage1.DOLocalMoveX(-distance, 1);
        rectPage2.DOLocalMoveX(0, 1);
    }
    /// <summary>
    /// Reverses the slide of OnNextStepClick.
    /// </summary>
    void OnLastStepClick()
    {
        rectPage2.DOLocalMoveX(distance, 1);
        rectPage1.DOLocalMoveX(0, 1);
    }
    /// <summary>
    /// Storing the key keeps the guide from showing or being wired on later opens.
    /// </summary>
    void OnFinishGuideClick()
    {
        PlayerPrefs.SetInt("2DPlayerFirstUseFlag", 1);
        guidePage.SetActive(false);
        OnPlayClick();
    }


    /// <summary>
    /// Local playback goes back instead of showing recommendations. Otherwise the video closes,
    /// this page closes and the recommend page opens with the event system switched on.
    /// </summary>
    void ShowRecommendContent()
    {
        //本地播放不显示推荐页
        if (AppConst.selectedVideoData.isLocal)
        {
            OnBackClick();
        }
        else
        {
            CloseVideo();
            UIManager.ClosePage<Player2DPage>();
            MediaPlayerManager.SwitchEventSystem(true);
            UIManager.ShowPage<Recommend2DPage>();
        }
    }

    /// <summary>
    /// Removes the ad handler and adds the main-path pair, matching Refresh's main branch. It then
    /// closes the ad and loads the main video after 0.2 seconds.
    /// </summary>
    void On2dAdsFinished()
    {
        AppConst.isAdsFinish = true;
        MediaPlayerManager.OnFinishedPlaying -= On2dAdsFinished;
        MediaPlayerManager.OnFirstFrameReady += OnFirstFrameReady;
        MediaPlayerManager.OnFinishedPlaying += OnFinishedPlaying;
        MediaPlayerManager.CloseVideo();
        string url = AppConst.selectedVideoData.selectedUrl;
        Singleton<UIRoot>.Instance.StartCoroutine(PlayVideo(url, 0.2f));
    }

    /// <summary>
    /// The flag is set before the loop starts, so its first while check passes.
    /// </summary>
    void StartCoroutine()
    {
        isRefreshingProgress = true;
        Singleton<UIRoot>.Instance.StartCoroutine(Refresh2DProgress());
    }
    void StopCoroutine()
    {
        isRefreshingProgress = false;
    }
    /// <summary>
    /// Waits the given seconds and then ends with no further action.
    /// </summary>
    IEnumerator DelayTime(float time)
    {
        yield return new WaitForSeconds(time);
    }
}
