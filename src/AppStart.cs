using UnityEngine;
using UnityEngine.SceneManagement;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Device;

/// <summary>
/// The start: made in scene Start and kept across scenes, it makes the input and log handlers,
/// kept too, and creates in each scene what the scene holds that no code creates. Every scene gets
/// its UIRoot; Start plays the video the phone app launched the player with, if any, and otherwise
/// goes on to MainUI; MainUI gets its first pages; the player scenes get
/// their media player managers, and VRPlayer the DragScreenView on the headset rig. The rig faces
/// forward with its camera unzoomed in each new scene.
/// </summary>
public class AppStart : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(InputManager.Instance.gameObject);
        DontDestroyOnLoad(new GameObject("LogOutputHandler").AddComponent<LogOutputHandler>().gameObject);
        SceneManager.sceneLoaded += OnSceneLoaded;
        OnSceneLoaded(SceneManager.GetActiveScene(), LoadSceneMode.Single);
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
    {
        new GameObject("UIRoot").AddComponent<UIRoot>();
        BaseVRModule rig = BaseVRModule.SetupVRModule();
        rig.transform.rotation = Quaternion.identity;
        rig.HeadObj.GetComponent<Camera>().fieldOfView = 60f;
        switch (scene.name)
        {
            case "Start":
                string playUrl = BaseDevice.GetDevice().GetPlayUrl();
                if (playUrl == null)
                {
                    SceneController.LoadScene("MainUI");
                    break;
                }
                // Built as NativeItem.OnClickPlay builds a local video, but back goes to Start.
                AppConst.statisticsData = null;
                VideoData videoData = new VideoData();
                videoData.sd_url = string.Empty;
                videoData.hd_url = playUrl;
                videoData.uhd_url = string.Empty;
                videoData.targetSceneID = 0;
                videoData.definition = Definition.HD;
                videoData.isLocal = !playUrl.Contains("://");
                AppConst.selectedVideoData = videoData;
                AppManager.LoadLevel(videoData.GetVideoType());
                break;
            case "MainUI":
                UIManager.ShowPage<FollowPage>();
                UIManager.ShowPage<HomeMenuPage>();
                break;
            case "VRPlayer":
                DragScreenView view = rig.GetComponent<DragScreenView>();
                if (view == null)
                {
                    view = rig.gameObject.AddComponent<DragScreenView>();
                }
                view.Refresh();
                new GameObject("MediaPlayerManager").AddComponent<MediaPlayerManager>();
                break;
            case "Cinema":
                new GameObject("MediaPlayerManager").AddComponent<MediaPlayerManager>();
                break;
            case "LiveCinemaDemo":
                new GameObject("LiveMediaPlayerManager").AddComponent<LiveMediaPlayerManager>();
                break;
        }
    }
}
