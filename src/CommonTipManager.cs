using System;
using Galrinex.VrPlayer.Internal;
using UnityEngine;

/// <summary>
/// Shared dialogs: the projection choice for a local video (SelectTypePage) and the tip shown to
/// the viewer. No tip page exists, so the current tip is kept as a TipInfo and logged.
/// </summary>
public static class CommonTipManager
{
    private static Action<string> selectTypeCallBack;
    private static TipInfo currentTip;
    private static Action onTipClick;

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
        LogUtil.Log("CommonTipManager: selected type", type ?? string.Empty);
        if (callBack != null)
        {
            callBack(type ?? string.Empty);
        }
    }

    /// <summary>
    /// Keeps a one-button tip with its text, placement and click callback, replacing the tip
    /// before.
    /// </summary>
    public static void ShowDialogTip(string content, bool is2Dmode, Vector3 pos, Vector3 rot, Action onClick)
    {
        currentTip = new TipInfo();
        currentTip.content = content ?? string.Empty;
        currentTip.tipType = TipType.Normal;
        currentTip.isTwoBtn = false;
        currentTip.is2Dmode = is2Dmode;
        currentTip.pos = pos;
        currentTip.rot = rot;
        onTipClick = onClick;
        LogUtil.Log("CommonTipManager: tip", currentTip.content, "2D:", is2Dmode, "pos:", pos, "rot:", rot);
    }

    /// <summary>
    /// Drops the current tip and its callback.
    /// </summary>
    public static void HideDialogTip()
    {
        if (currentTip != null)
        {
            LogUtil.Log("CommonTipManager: tip hidden", currentTip.content);
        }
        currentTip = null;
        onTipClick = null;
    }
}
