/*
 * Loading overlay opened from its prefab; each Refresh makes it the last sibling so it is drawn
 * above the other children of its parent.
 */
using UnityEngine;
using UnityEngine.UI;
using Galrinex.VrPlayer.Internal;

public class LoadingPage : UIPage
{
    public LoadingPage()
        : base(UIType.Trace3D, UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/LoadingPage";
    }

    public override void Awake(GameObject go)
    {
        
    }

    public override void Refresh()
    {
        transform.SetAsLastSibling();
    }

    public override void Hide()
    {
        base.Hide();
    }
}
