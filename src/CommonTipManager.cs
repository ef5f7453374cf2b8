using System;
using Galrinex.VrPlayer.Internal;
using UnityEngine;

/// <summary>
/// Shared dialogs: the projection choice for a local video (SelectTypePage) and the tip shown to
/// the viewer. No tip page exists, so a tip is only logged.
/// </summary>
public static class CommonTipManager
{
    private static Action<string> selectTypeCallBack;

    /// <summary>
    /// Keeps the callback and shows SelectTypePage; OK on the page hands the choice to
    /// SelectCallBack, cancel leaves the callback unused.
    /// </summary>
    public static void ShowSelectTypeDialogTip(Action<string> onSelected)
    {
        selectTypeCallBack = onSelected;
        UIManager.ShowPage<SelectTypePage>();
    }

    /// <summary>
    /// Hands the chosen type string ("" when none is chosen) to the kept callback once.
    /// </summary>
    public static void SelectCallBack(string type)
    {
        Action<string> callBack = selectTypeCallBack;
        selectTypeCallBack = null;
        LogUtil.Log("CommonTipManager: selected type", type);
        if (callBack != null)
        {
            callBack(type);
        }
    }

    /// <summary>
    /// Logs a one-button tip with its text and placement.
    /// </summary>
    public static void ShowDialogTip(string content, bool is2Dmode, Vector3 pos, Vector3 rot, Action onClick)
    {
        LogUtil.Log("CommonTipManager: tip", content, "2D:", is2Dmode, "pos:", pos, "rot:", rot);
    }

    public static void HideDialogTip()
    {
        LogUtil.Log("CommonTipManager: tip hidden");
    }
}
