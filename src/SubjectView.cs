using Galrinex.VrPlayer.View.Internal;

public class SubjectView : BaseView
{
    /// <summary>
    /// SubjectView shares the "VideoListView" name with Movie3DView and PanoramaView.
    /// </summary>
    public SubjectView() : base("VideoListView", ViewType.WorldRoot, ViewMode.NeedBack)
    {
    }
}
