/*
 * 3D movie view, sharing the VideoListView name with the panorama and subject views.
 */
using Galrinex.VrPlayer.View.Internal;

public class Movie3DView : BaseView
{
    public Movie3DView() : base("VideoListView", ViewType.WorldRoot, ViewMode.NeedBack)
    {
    }
}
