/// <summary>
/// Scene ids kept in VideoData.targetSceneID: 1 returns to MainUI after playback.
/// </summary>
public enum Scene
{
    Start = 1
}
