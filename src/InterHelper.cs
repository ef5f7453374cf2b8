using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers of the interactive video's actions: removes an event's gaze buttons and keeps the
/// viewer's choices, by event point saveKey, while the player scene lasts.
/// </summary>
public class InterHelper : Singleton<InterHelper>
{
    private Dictionary<string, string> states = new Dictionary<string, string>();

    /// <summary>
    /// Destroys every button of the event; the caller clears its list.
    /// </summary>
    public void HideBtn(List<GameObject> btnList)
    {
        if (null == btnList)
            return;
        foreach (var btn in btnList)
        {
            if (btn != null)
                Destroy(btn);
        }
    }

    /// <summary>
    /// Keeps the chosen value under the key, replacing an earlier choice.
    /// </summary>
    public void SaveState(string key, string saveValue)
    {
        if (string.IsNullOrEmpty(key))
        {
            LogUtil.LogWarning("InterHelper: no key for state", saveValue);
            return;
        }
        states[key] = saveValue;
        LogUtil.Log("InterHelper: state", key, states[key]);
    }
}
