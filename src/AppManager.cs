using Galrinex.VrPlayer.Internal;

/// <summary>
/// Opens the player scene for a video type. The flat cinema and 3D types play on the screens of
/// the "Cinema" scene (the CompleteCinema players); every other type plays in "VRPlayer".
/// </summary>
public static class AppManager
{
    /// <summary>
    /// Loads the type's player scene after a fade, as the other player entries do.
    /// </summary>
    public static void LoadLevel(VideoType type)
    {
        string sceneName = "VRPlayer";
        switch (type)
        {
            case VideoType.Cinema2D:
            case VideoType.LeftRight3D:
            case VideoType.TopBottom3D:
                sceneName = "Cinema";
                break;
        }
        LogUtil.Log("LoadLevel:", type, sceneName);
        Singleton<SceneController>.Instance.LoadSceneFadeInOut(sceneName);
    }
}
