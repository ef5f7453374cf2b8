/*
 * Overlay on the follow root that holds a recenter button and forwards its clicks to the Recenter
 * callback. Each time it is shown, it sets UIRoot.MaxYaw to zero and moves the button to a height
 * chosen by the active scene.
 */
using System;
using Galrinex.VrPlayer.View.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Galrinex.VrPlayer.Internal;

public class FollowView : BaseView
{
    public Action Recenter;
    public FollowView() : base("FollowView", ViewType.FollowRoot, ViewMode.None)
    {
        btnRecenter = viewObject.transform.Find("BtnRecenter").GetComponent<Button>();
        btnRecenter.onClick.AddListener(OnRecenterClick);
    }

    protected override void OnShow()
    {
        UIRoot.MaxYaw = 0;
        string sceneName = SceneManager.GetActiveScene().name;
        // MainUI puts the button at y 520 and Cinema at y 618; any other scene keeps its last
        // position.
        if (sceneName.Equals("MainUI"))
        {
            btnRecenter.transform.localPosition = new Vector3(0, 520, 1.5f);
        }
        else if (sceneName.Equals("Cinema"))
        {
            btnRecenter.transform.localPosition = new Vector3(0, 618, 1.5f);
        }
    }

    private Button btnRecenter;
    private void OnRecenterClick()
    {
        if (Recenter != null)
        {
            Recenter();
        }
    }
}
