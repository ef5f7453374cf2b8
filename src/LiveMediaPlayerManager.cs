/*
 * Runs one video player and the projection players that show its frames. Awake makes the player
 * dictionary and the video component, then Start sets up the VR module before showing the player
 * for the first program's type and the UI pages. Each frame Update checks for stalls every 0.2
 * seconds and LateUpdate hands the current texture to each shown player. Player events are passed
 * on as static events. Disabling or destroying clears the static state.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using RenderHeads.Media.AVProVideo;
using Galrinex.VrPlayer.Internal;

public class LiveMediaPlayerManager : MonoBehaviour {
	// playing url, support mp4 & stream url.
	private static string	playingUrl		= string.Empty;
	// ads url, support mp4 & stream url.
	private static string	playingAdsUrl	= string.Empty;

	/// <summary>
	/// Raised about every 0.2 seconds with true while playback time has not moved.
	/// </summary>
	public static event Action<bool>	OnBuffering;

	public static event Action OnMetaDataReady;

	public static event Action OnReadyToPlay;

	public static event Action OnStarted;

	public static event Action OnFirstFrameReady;

	public static event Action OnFinishedPlaying;

	public static event Action OnCloseVideo;

	public static MediaPlayer	MediaPlayer { get; private set; }
	private static Dictionary<VideoType, BaseMediaPlayer> playerDic;

	private float oldProgress;

	private static GameObject cinemaObj;
	private float tickTime = 0.2F;

	void Awake()
	{
		// ShowMediaPlayer uses this dictionary, so it must run after Awake and before
		// FinishWatching sets it to null.
		playerDic = new Dictionary<VideoType, BaseMediaPlayer>();
		SetupMediaPlayer();
	}

	void Start()
	{
		StartCoroutine(StartInit());
	}

	IEnumerator StartInit()
	{
		yield return StartCoroutine(InitVRModule());

		// Needs the hall data loaded with at least one program.
		string type = AppConst.singleCinemaHallData.data.program[0].type;
		ShowMediaPlayer(Utils.GetVideoTypeByString(type));
		StartCoroutine(ShowUI());
		yield break;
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
		FinishWatching();
	}

	void OnDestroy()
	{
		FinishWatching();
	}

	void SetupMediaPlayer()
	{
		// An existing component is reused as is; m_AutoOpen is cleared only on one added here.
		MediaPlayer = gameObject.GetComponent<MediaPlayer>();
		if (null == MediaPlayer) {
			MediaPlayer = gameObject.AddComponent<MediaPlayer>();
			MediaPlayer.m_AutoOpen = false;
		}

		MediaPlayer.Events.AddListener(OnMediaPlayerEvent);
	}

	void OnMediaPlayerEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
	{
		switch (et) {
			case MediaPlayerEvent.EventType.MetaDataReady:
				if (OnMetaDataReady != null) {
					OnMetaDataReady();
				}
				break;
			case MediaPlayerEvent.EventType.ReadyToPlay:
				if (OnReadyToPlay != null) {
					OnReadyToPlay();
				}
				break;
			case MediaPlayerEvent.EventType.Started:
				if (OnStarted != null) {
					OnStarted();
				}
				break;
			case MediaPlayerEvent.EventType.FirstFrameReady:
				if (OnFirstFrameReady != null) {
					OnFirstFrameReady();
				}
				break;
			case MediaPlayerEvent.EventType.FinishedPlaying:
				if (OnFinishedPlaying != null) {
					OnFinishedPlaying();
				}
				break;
		}

		// Any error, whatever the event type, reopens the hall's HD HLS url.
		if (errorCode != ErrorCode.None) {
			LoadVideo(AppConst.singleCinemaHallData.data.play_url.hd.hls_url);
		}
	}

	void UpdateTexture()
	{
		if (!ReadyUpdate()) {
			return;
		}
		var tex = MediaPlayer.TextureProducer.GetTexture();
		if (null == tex) {
			return;
		}

		// The flip is read once per frame and passed to every shown player.
		var flip = MediaPlayer.TextureProducer.RequiresVerticalFlip();
		foreach (var mp in playerDic.Values) {
			if (false == mp.IsShow) {
				continue;
			}
			mp.UpdateTexture(tex, flip);
		}
	}

	private bool ReadyUpdate()
	{
		return (null != MediaPlayer && null != MediaPlayer.TextureProducer && null != playerDic && playerDic.Count > 0);
	}

	void CheckBuffering()
	{
		bool isBuffering = false;
		tickTime -= Time.deltaTime;
		if (tickTime > 0f)
			return;
		tickTime = 0.2f;
		// With no player or control yet, the check reports buffering.
		if (null == MediaPlayer || null == MediaPlayer.Control) {
			isBuffering = true;
		} else {
			float newProgress = MediaPlayer.Control.GetCurrentTimeMs();
			// Same time as 0.2 seconds ago while neither paused nor finished counts as a stall.
			// oldProgress only moves when time has moved.
			if (newProgress == oldProgress && !MediaPlayer.Control.IsPaused() && !MediaPlayer.Control.IsFinished()) {
				isBuffering = true;
			} else {
				oldProgress = newProgress;
				isBuffering = false;
			}
		}
		if (OnBuffering != null) {
			OnBuffering.Invoke(isBuffering);
		}
	}

	/// <summary>
	/// Returns null for any type not listed.
	/// </summary>
	private static BaseMediaPlayer CreateMediaPlayer(VideoType type)
	{
		BaseMediaPlayer newmp = null;
		switch (type) {
			case VideoType.Panorama:
				newmp = new PanoramaPlayer();
				break;

			case VideoType.LeftRight360:
				newmp = new LeftRight360Player();
				break;

			case VideoType.TopBottom360:
				newmp = new TopBottom360Player();
				break;

			case VideoType.LeftRight180:
				newmp = new LeftRight180Player();
				break;

			case VideoType.TopBottom180:
				newmp = new TopBottom180Player();
				break;

			case VideoType.LeftRight3D:
				newmp = new LeftRight3DPlayer();
				break;

			case VideoType.TopBottom3D:
				newmp = new TopBottom3DPlayer();
				break;

			case VideoType.Common2D:
				newmp = new Common2DPlayer();
				break;

			case VideoType.Cinema2D:
				newmp = new Cinema2DPlayer();
				break;
		}

		return newmp;
	}

	IEnumerator ShowUI()
	{
		yield return new WaitForSeconds(0.1f);

		// Yaw limit 70 is set before the pages are shown.
		UIRoot.MaxYaw = 70f;
		BaseVRModule.SetupVRModule().EnableVR(true);
		UIManager.ShowPage<FollowPage>();
		UIManager.ShowPage<PlayerLiveCinemaDemo>();
		yield return new WaitForEndOfFrame();
	}

	IEnumerator InitVRModule()
	{
		BaseVRModule vrModule = BaseVRModule.SetupVRModule();
		vrModule.SetActive(true);
		vrModule.ClearSkybox(true);
		vrModule.SetPosition(Vector3.zero);
		yield return new WaitForEndOfFrame();
	}

	void FinishWatching()
	{
		// Runs on both disable and destroy. The second time MediaPlayer is already null, so the
		// close is skipped.
		if (null != MediaPlayer) {
			MediaPlayer.CloseVideo();
		}

		MediaPlayer = null;
		playerDic = null;

		playingUrl = null;
		playingAdsUrl = null;
	}

	public static void LoadVideo(string url)
	{
		// Unlike LoadAdsVideo, the same url is opened again. The error retry in OnMediaPlayerEvent
		// depends on this.
		if (null == MediaPlayer || string.IsNullOrEmpty(url)) {
			LogUtil.LogWarning("MediaPlayer null:", null == MediaPlayer,
				"url null:", string.IsNullOrEmpty(url),
				"playingUrl equals url:", string.Equals(playingUrl, url));
			return;
		}

		playingUrl = url;
		MediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, url, true);
	}

	public static void LoadAdsVideo(string adsurl)
	{
		// Repeating the ads url is ignored until CloseVideo or FinishWatching clears
		// playingAdsUrl.
		if (null == MediaPlayer || string.IsNullOrEmpty(adsurl) || string.Equals(playingAdsUrl, adsurl)) {
			LogUtil.LogWarning("MediaPlayer null:", null == MediaPlayer,
			"url null:", string.IsNullOrEmpty(adsurl),
			"playingAdsUrl equals url:", string.Equals(playingAdsUrl, adsurl));
			return;
		}

		playingAdsUrl = adsurl;
		MediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, adsurl, true);
	}

	public static void CloseVideo()
	{
		if (null == MediaPlayer) {
			return;
		}
		// Listeners run before the urls are cleared and the video closes.
		if (OnCloseVideo != null) {
			OnCloseVideo();
		}
		playingUrl = string.Empty;
		playingAdsUrl = string.Empty;
		MediaPlayer.Control.CloseVideo();
	}

	public static void ShowMediaPlayer(VideoType type)
	{
		BaseMediaPlayer mp = null;
		// Players are built once per type and reused on later calls.
		if (!playerDic.TryGetValue(type, out mp)) {
			mp = CreateMediaPlayer(type);
			playerDic[type] = mp;
		}

		// Only the requested type is shown, so UpdateTexture feeds just that player.
		foreach (var playerKV in playerDic) {
			if (playerKV.Key == type) {
				playerKV.Value.Show();
			} else {
				playerKV.Value.Hide();
			}
		}
	}

	public static void ActiveCinemaModel(bool active)
	{
		if (null == cinemaObj) {
			// Looked up once and cached in a static field.
			cinemaObj = GameObject.Find("CompleteCinema/Cinema");
		}
		cinemaObj.ActiveObj(active);
	}
}
