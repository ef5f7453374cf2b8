/*
 * Local view built by BaseView under the name LocalView, with WorldRoot and NeedBack.
 */
using Galrinex.VrPlayer.View.Internal;

public class LocalView : BaseView
{
    public LocalView() : base("LocalView", ViewType.WorldRoot, ViewMode.NeedBack)
    {
    }
}
