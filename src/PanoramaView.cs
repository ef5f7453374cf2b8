/*
 * Panorama view built under the shared VideoListView name, with WorldRoot and NeedBack.
 */
using Galrinex.VrPlayer.View.Internal;

public class PanoramaView : BaseView
{
    public PanoramaView() : base("VideoListView", ViewType.WorldRoot, ViewMode.NeedBack)
    {
    }
}
