/*
 * Drives playback in the player scenes: one AVPro MediaPlayer decodes the video, and each frame
 * its texture is pushed into whichever BaseMediaPlayer projection is shown for the current video
 * type. Awake sets up the decoder and, for interactive videos, the director; Start waits for the
 * VR module, shows the projection for AppConst.selectedVideoData, then opens the interactive page
 * or the 2D, 3D or cinema UI. Decoder events and buffering state are re-broadcast as static
 * events, and static methods let other code load, close and switch videos, while disabling or
 * destroying the component clears that static state.
 */
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Galrinex.VrPlayer.Internal;

public class MediaPlayerManager : MonoBehaviour
{
    public static event Action<bool> OnBuffering;
    public static event Action OnMetaDataReady;
    public static event Action OnReadyToPlay;
    public static event Action OnStarted;
    public static event Action OnFirstFrameReady;
    public static event Action OnFinishedPlaying;
    ///當關閉影片時觸發
    public static event Action OnCloseVideo;

    /// <summary>
    /// video player.
    /// </summary>
    public static MediaPlayer MediaPlayer { get; private set; }
    /// <summary>
    /// all type of media players.
    /// </summary>
    private static Dictionary<VideoType, BaseMediaPlayer> playerDic;
    private static string playingUrl = string.Empty; //正在播放的本片URL
    private static string playingAdsUrl = string.Empty;//正在播放的廣告URL

    /// <summary>
    /// Countdown in seconds until the next buffering check; reset to 0.2 after each check.
    /// </summary>
    private float tickTime = 0.2f;
    /// <summary>
    /// Playback time in ms seen at the last check that found progress; it is left unchanged while
    /// stalled, so each stalled tick compares against the same value.
    /// </summary>
    private float oldProgress;
    private void Awake()
    {
        playerDic = new Dictionary<VideoType, BaseMediaPlayer>();
        SetupMediaPlayer();
        SetupDirector();
    }

    private void Start()
    {
        StartCoroutine(StartInit());
    }

    private IEnumerator StartInit()
    {
        // Waits for InitVRModule to finish, so the VR module is already active, its skybox cleared
        // and placed at the origin before a projection is shown.
        yield return StartCoroutine(InitVRModule());
        //根据场景类型实例化MediaPlayer
        ShowMediaPlayer(AppConst.selectedVideoData.GetVideoType());
        // Interactive videos get only PlayerInterPage; the 2D/3D page choice in ShowUI is skipped
        // for them.
        if (AppConst.selectedVideoData.is_interaction)
            UIManager.ShowPage<PlayerInterPage>();
        else
            StartCoroutine(ShowUI());
    }

    void Update()
    {
        CheckBuffering();
    }

    void LateUpdate()
    {
        UpdateTexture();
    }

    void OnDisable()
    {
        // Both OnDisable and OnDestroy run this; the second call finds MediaPlayer null and only
        // resets the fields again.
        FinishWatching();
    }

    void OnDestroy()
    {
        FinishWatching();
    }

    private void SetupMediaPlayer()
    {
        // Reuses a MediaPlayer already on the object; only a newly added one has m_AutoOpen turned
        // off here.
        MediaPlayer = gameObject.GetComponent<MediaPlayer>();
        if (MediaPlayer == null)
        {
            MediaPlayer = gameObject.AddComponent<MediaPlayer>();
            MediaPlayer.m_AutoOpen = false;
        }
        //MediaPlayer事件监听
        MediaPlayer.Events.AddListener(OnMediaPlayerEvent);
    }

    private void SetupDirector()
    {
        //Start interact function.
        if (AppConst.selectedVideoData.is_interaction)
            Singleton<InterDirector>.Instance.StartAction(AppConst.selectedVideoData.scripts);
    }

    /// <summary>
    /// Forwards five AVPro event types to the matching static events; other event types, and the
    /// error code, are not passed on.
    /// </summary>
    private void OnMediaPlayerEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        switch (et)
        {
            case MediaPlayerEvent.EventType.MetaDataReady:
                if (OnMetaDataReady != null)
                    OnMetaDataReady();
                break;
            case MediaPlayerEvent.EventType.ReadyToPlay:
                if (OnReadyToPlay != null)
                    OnReadyToPlay();
                break;
            case MediaPlayerEvent.EventType.Started:
                if (OnStarted != null)
                    OnStarted();
                break;
            case MediaPlayerEvent.EventType.FirstFrameReady:
                if (OnFirstFrameReady != null)
                    OnFirstFrameReady();
                break;
            case MediaPlayerEvent.EventType.FinishedPlaying:
                if (OnFinishedPlaying != null)
                    OnFinishedPlaying();
                break;
        }
    }

    private void UpdateTexture()
    {
        // Skips until a decoder with a texture producer exists and at least one projection has
        // been created.
        if (!ReadyUpdate())
            return;

        //update texture by player
        var tex = MediaPlayer.TextureProducer.GetTexture(0);
        if (null == tex)
            return;
        var flip = MediaPlayer.TextureProducer.RequiresVerticalFlip();
        foreach (var player in playerDic.Values)
        {
            if (!player.IsShow)
                continue;
            player.UpdateTexture(tex, flip);
        }
    }

    private bool ReadyUpdate()
    {
        return (null != MediaPlayer
            && MediaPlayer.TextureProducer != null
            && playerDic != null
            && playerDic.Count > 0);
    }

    /// <summary>
    /// Stall detection: every 0.2 s the playback time is compared with the stored value; for
    /// example 1000 ms then 1000 ms while playing reports true, and a later 1200 ms reports false
    /// and stores 1200. Paused or finished playback never counts as buffering, while a missing
    /// decoder or control always does, and the event fires on every check, not only on changes.
    /// </summary>
    private void CheckBuffering()
    {
        bool isBuffering = false;
        tickTime -= Time.deltaTime;
        if (tickTime > 0)
            return;
        tickTime = 0.2f;
        if (null == MediaPlayer || MediaPlayer.Control == null)
            isBuffering = true;
        else
        {
            float currentProgress = MediaPlayer.Control.GetCurrentTimeMs();
            if (currentProgress == oldProgress && !MediaPlayer.Control.IsPaused() && !MediaPlayer.Control.IsFinished())
                isBuffering = true;
            else
            {
                oldProgress = currentProgress;
                isBuffering = false;
            }
        }
        if (OnBuffering != null)
            OnBuffering(isBuffering);
    }

    /// <summary>
    /// 根据播放类型创建对应的MediaPlayer.
    /// </summary>
    private static BaseMediaPlayer CreateMediaPlayer(VideoType type)
    {
        BaseMediaPlayer player = null;
        switch (type)
        {
            case VideoType.Panorama:
                //全景播放
                player = new PanoramaPlayer();
                break;
            case VideoType.LeftRight360:
                //360度播放
                player = new LeftRight360Player();
                break;
            case VideoType.TopBottom360:
                player = new TopBottom360Player();
                break;
            case VideoType.LeftRight180:
                //180度播放
                player = new LeftRight180Player();
                break;
            case VideoType.TopBottom180:
                //180度播放
                player = new TopBottom180Player();
                break;
            case VideoType.LeftRight3D:
                //左右3D播放
                player = new LeftRight3DPlayer();
                break;
            case VideoType.TopBottom3D:
                player = new TopBottom3DPlayer();
                break;
            case VideoType.Common2D:
                //Android上面播放2Dyuan
                player = new Common2DPlayer();
                break;
            case VideoType.Cinema2D:
                //小影院播放2D
                player = new Cinema2DPlayer();
                break;
        }
        return player;
    }

    IEnumerator ShowUI()
    {
        //等待球面创建好，设置合理的水平视野
        yield return new WaitForSeconds(0.1f);
        UIRoot.MaxYaw = 70f;

        // The scene name picks the UI: VRPlayer chooses a 2D or 3D page, Cinema shows the follow
        // and cinema pages, and any other scene gets only the yaw limit.
        var currentScene = Application.loadedLevelName;
        if (currentScene.Equals("VRPlayer"))
        {
            // Common2D, or a panorama with targetSceneID 0, plays with VR off on Player2DPage;
            // every other type turns VR on and opens Player3DPage.
            var targetSceneId = AppConst.selectedVideoData.targetSceneID;
            var isLocal = AppConst.selectedVideoData.isLocal;
            var type = AppConst.selectedVideoData.GetVideoType();
            //来自外跳
            if ((targetSceneId == 0 && type == VideoType.Panorama) || type == VideoType.Common2D)
            {
                BaseVRModule.SetupVRModule().EnableVR(false);
                UIManager.ShowPage<Player2DPage>();
            }
            else
            {
                //非2D界面
                BaseVRModule.SetupVRModule().EnableVR(true);
                UIManager.ShowPage<Player3DPage>();
            }
        }
        else if (currentScene.Equals("Cinema"))
        {
            BaseVRModule.SetupVRModule().EnableVR(true);
            UIManager.ShowPage<FollowPage>();
            UIManager.ShowPage<PlayerCinemaPage>();
        }
        yield return new WaitForEndOfFrame();
    }

    private IEnumerator InitVRModule()
    {
        // Activates the module, clears its skybox and moves it to the origin, then yields to the
        // end of the frame so StartInit resumes only after that frame.
        var vrModule = BaseVRModule.SetupVRModule();
        vrModule.SetActive(true);
        vrModule.ClearSkybox(true);
        vrModule.SetPosition(Vector3.zero);
        yield return new WaitForEndOfFrame();
    }

    private void FinishWatching()
    {
        if (null != MediaPlayer)
            MediaPlayer.CloseVideo();
        // After this the static LoadVideo, LoadAdsVideo and CloseVideo return early until another
        // manager's Awake sets MediaPlayer again.
        MediaPlayer = null;
        playerDic = null;
        playingUrl = null;
        playingAdsUrl = null;
    }

    #region public method
    /// <summary>
    /// Load the video from the given url.
    /// </summary>
    public static void LoadVideo(string url)
    {
        // Refuses to reopen the URL already playing, so repeated calls with the same address don't
        // restart it; CloseVideo empties playingUrl so the same URL can be loaded again.
        if (null == MediaPlayer
            || string.IsNullOrEmpty(url)
            || string.Equals(playingUrl, url))
        {
            LogUtil.LogWarning("MediaPlayer null:", null == MediaPlayer,
                "url null:", string.IsNullOrEmpty(url),
                "playingUrl equals url:", string.Equals(playingUrl, url));
            return;
        }
        playingUrl = url;
        MediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, url, true);
    }

    /// <summary>
    /// Same guard as LoadVideo but tracked in playingAdsUrl, so the ad and the main video each
    /// remember their own last URL while sharing one decoder.
    /// </summary>
    public static void LoadAdsVideo(string adsurl)
    {
        if (null == MediaPlayer
            || string.IsNullOrEmpty(adsurl)
            || string.Equals(playingAdsUrl, adsurl))
        {
            LogUtil.LogWarning("MediaPlayer null:", null == MediaPlayer,
                "url null:", string.IsNullOrEmpty(adsurl),
                "playingAdsUrl equals url:", string.Equals(playingAdsUrl, adsurl));
            return;
        }
        playingAdsUrl = adsurl;
        MediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, adsurl, true);
    }

    /// <summary>
    /// 关闭当前正在运行的视频
    /// </summary>
    public static void CloseVideo()
    {
        if (null == MediaPlayer)
            return;
        if (OnCloseVideo != null)
            OnCloseVideo();
        playingUrl = string.Empty;
        playingAdsUrl = string.Empty;
        MediaPlayer.Control.CloseVideo();
    }
    /// <summary>
    /// Show the media player by video type.
    /// </summary>
    public static void ShowMediaPlayer(VideoType type)
    {
        BaseMediaPlayer player = null;
        // Projections are created once per type and cached, so switching back to a type reuses its
        // object.
        if (!playerDic.TryGetValue(type, out player))
        {
            player = CreateMediaPlayer(type);
            playerDic[type] = player;
        }
        // Afterwards only the projection for type is shown and all others are hidden, so
        // UpdateTexture feeds only that one.
        foreach (var pair in playerDic)
        {
            if (pair.Key == type)
                pair.Value.Show();
            else
                pair.Value.Hide();
        }
    }

    /// <summary>
    /// 切换2d/3d界面时，切换交互系统。
    /// </summary>
    public static void SwitchEventSystem(bool is2d)
    {
        // Both systems are turned off before one is turned on, so the two are never active
        // together; is2d true enables the UIRoot system, false the VR module's.
        Singleton<UIRoot>.Instance.ActiveEventSystem(false);
        BaseVRModule.SetupVRModule().ActiveEventSystem(false);
        Singleton<UIRoot>.Instance.ActiveEventSystem(is2d);
        BaseVRModule.SetupVRModule().ActiveEventSystem(!is2d);
    }

    /// <summary>
    /// 射屏放入大厅需显示影院场景 放入房间会隐藏
    /// </summary>
    /// <param name="active">If set to <c>true</c> active.</param>
    private static GameObject cinemaObj;
    /// <summary>
    /// Caches the lookup because GameObject.Find only finds active objects; once cached, the model
    /// can be hidden and shown again, but the first call must happen while it is active.
    /// </summary>
    public static void ActiveCinemaModel(bool active)
    {
        if (cinemaObj == null)
            cinemaObj = GameObject.Find("CompleteCinema/Cinema");
        cinemaObj.ActiveObj(active);
    }
    #endregion
}
