/*
 * Brand view built by BaseView under the name BrandView, with WorldRoot and NeedBack.
 */
using Galrinex.VrPlayer.View.Internal;

public class BrandView : BaseView
{
    public BrandView() : base("BrandView", ViewType.WorldRoot, ViewMode.NeedBack)
    {
    }
}
