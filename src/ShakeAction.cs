/*
 * Lets the viewer answer an event point by nodding or shaking the head. Action shows the event's
 * description as a dialog tip at a fixed position and rotation. HandleShake then binds each
 * InterInfo to one of the two HeadGestureDetect callbacks. When the gesture fires, the handler
 * hides the tip, saves the state under the event's key and jumps playback to that info's time
 * point.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShakeAction : BaseAction
{
    public ShakeAction(List<InterInfo> info):base(info)
    {

    }

    public override bool Action(EventPoint eventPoint)
    {
        CommonTipManager.ShowDialogTip(eventPoint.desc, false, new Vector3(358.5f, 5.2f, 827f),new Vector3(0,26.9f,0),null);
        for (int i = 0; i < interInfos.Count; i++)
        {

            HandleShake(eventPoint.saveKey, interInfos[i]);
        }
        // Returns true even when no info set up a callback.
        return true;
    }
   private void HandleShake(string key, InterInfo btnInfo)
    {
        // Passes true here, while the gaze path passes false.
        HeadGestureDetect.Detect(true);
        var timePoint = Singleton<InterDirector>.Instance.ConversionTimeFrame(btnInfo.skipPoint);
        var stateInfo = btnInfo.saveValue;
        // An info with any other InterFunc, or with a shakeValue other than Nod or Shake, sets up
        // no callback.
        if (btnInfo.InterFunc == InterResult.PlayPoint)
        {
            if (btnInfo.shakeValue == ShakeHeadValue.Nod)
            {
                // The callback is assigned, not added, so when two infos use the same gesture the
                // later one in the list replaces the earlier.
                HeadGestureDetect.OnHeadFullNod = () =>
                {
                    CommonTipManager.HideDialogTip();
                    Singleton<InterDirector>.Instance.PlayByTimePoint(timePoint, btnInfo.willIndex);
                    Singleton<InterHelper>.Instance.SaveState(key, stateInfo);
                };
            }
            else if (btnInfo.shakeValue == ShakeHeadValue.Shake)
            {
                HeadGestureDetect.OnHeadFullShake = () =>
                {
                    CommonTipManager.HideDialogTip();
                    Singleton<InterDirector>.Instance.PlayByTimePoint(timePoint, btnInfo.willIndex);
                    Singleton<InterHelper>.Instance.SaveState(key, stateInfo);
                };
            }
        }
        else if (btnInfo.InterFunc == InterResult.SaveState)
        {
            // Same as the PlayPoint branch, except the state is saved before playback jumps.
            if (btnInfo.shakeValue == ShakeHeadValue.Nod)
            {
                HeadGestureDetect.OnHeadFullNod = () =>
                {
                    CommonTipManager.HideDialogTip();
                    Singleton<InterHelper>.Instance.SaveState(key, stateInfo);
                    Singleton<InterDirector>.Instance.PlayByTimePoint(timePoint, btnInfo.willIndex);
                };
            }
            else if (btnInfo.shakeValue == ShakeHeadValue.Shake)
            {
                HeadGestureDetect.OnHeadFullShake = () =>
                {
                    CommonTipManager.HideDialogTip();
                    Singleton<InterHelper>.Instance.SaveState(key, stateInfo);
                    Singleton<InterDirector>.Instance.PlayByTimePoint(timePoint, btnInfo.willIndex);
                };
            }
        }
    }
}
