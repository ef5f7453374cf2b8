/*
 * Shows a follow-3D overlay for video playback with a back button. Between Refresh and Hide it
 * handles escape and player buffering; buffering opens or closes LoadingPage. Back leaves for
 * MainUI or the Start scene.
 */
using Galrinex.VrPlayer.Internal;
using UnityEngine;
using Slider = UnityEngine.UI.Slider;
using Text = UnityEngine.UI.Text;

/// <summary>
/// 视频播放界面
/// </summary>
public class PlayerInterPage : UIPage
{
    private bool isLoading;

    public PlayerInterPage() : base(UIType.Follow3D, UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/PlayerInterPage";
    }

    public override void Awake(GameObject go)
    {
        var btnBack = go.transform.Find("OptionPanel/BtnBack").GetComponent<UnityEngine.UI.Button>();
        btnBack.onClick.AddListener(OnBackClick);
    }


    public override void Refresh()
    {
        // Set on every Refresh. Hide does not restore it.
        UIRoot.MaxYaw = 20;
 
        MediaPlayerManager.OnBuffering += OnBuffering;
        InputManager.OnEscapeClick += OnBackClick;
    }

    public override void Hide()
    {
        MediaPlayerManager.OnBuffering -= OnBuffering;
        InputManager.OnEscapeClick -= OnBackClick;

        OnBuffering(false);
        base.Hide();
    }

    /// <summary>
    /// 响应:UI界面返回按钮
    /// </summary>
    void OnBackClick()
    {
        HeadGestureDetect.Detect(false);

        UIManager.ClosePage<PlayerInterPage>();
        // Fades back to MainUI when the target scene is Start. Otherwise it loads "Start"
        // directly.
        if (AppConst.selectedVideoData.targetSceneID == (int)Scene.Start)
        {
            Singleton<SceneController>.Instance.LoadSceneFadeInOut("MainUI");
        }
        else
        {
            SceneController.LoadScene("Start");
        }
    }

    void OnBuffering(bool isBuffering)
    {
        // isLoading drops repeated events, so LoadingPage changes once per state change. A paused
        // player does not show it, but the end of buffering still closes it.
        if(isBuffering == isLoading)
        {
            return;
        }
        isLoading = isBuffering;

        if (isBuffering)
        {        
            if (!MediaPlayerManager.MediaPlayer.Control.IsPaused())
            {
                UIManager.ShowPage<LoadingPage>();
            }
        }
        else
        {
            UIManager.ClosePage<LoadingPage>();
        }
    }
}
