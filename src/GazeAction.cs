using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GazeAction : BaseAction
{
    private GameObject uiTran;
    List<GameObject> btnList = new List<GameObject>();
   public GazeAction(List<InterInfo> info):base(info)
    {

    }

    /// <summary>
    /// Creates one hidden button per InterInfo. They all share btnList, so picking any one hides
    /// every button from this event.
    /// </summary>
    public override bool Action(EventPoint eventPoint)
    {
        for (int i = 0; i < interInfos.Count; i++)
        {
           
            HandleGaze(eventPoint.saveKey, interInfos[i]);
        }
        return true;
    }

    public void HandleGaze(string key, InterInfo btnInfo)
    {
        HeadGestureDetect.Detect(false);
        // UIRoot is looked up once and cached. It stays hidden while the buttons are live and is
        // shown again on a pick.
        if (uiTran==null)
        uiTran = GameObject.Find("UIRoot");
       
        if (uiTran.activeInHierarchy)
        uiTran.SetActive(false);
        var effect = Object.Instantiate(Resources.Load("CubeBtn") as GameObject) as GameObject;

        btnList.Add(effect);
      
        // The cube is visible only in the Windows editor. On a device the gaze target is
        // invisible.
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            effect.GetComponent<MeshRenderer>().enabled = false;
        }
        effect.transform.parent = GameObject.Find("InterTran").transform;
        effect.transform.localPosition = btnInfo.transformInfo.position;
        effect.transform.localScale = btnInfo.transformInfo.scale;
        effect.transform.LookAt(GameObject.Find("Cardboard").transform.position);

        // The jump time and the saved value are computed once here and captured by the handler.
        var timePoint = Singleton<InterDirector>.Instance.ConversionTimeFrame(btnInfo.skipPoint);

        var stateInfo = btnInfo.saveValue;

        EventTrigger trigger = effect.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry tEntry = new EventTrigger.Entry();
        tEntry.eventID = EventTriggerType.PointerDown;

        tEntry.callback = new EventTrigger.TriggerEvent();
        UnityEngine.Events.UnityAction<BaseEventData> _on_event = (BaseEventData data) =>
        {
            // Both branches do the same steps. PlayPoint jumps before saving; any other result
            // saves before jumping.
            if (btnInfo.InterFunc == InterResult.PlayPoint)
            {

                Singleton<InterHelper>.Instance.HideBtn(btnList);
                
                // Cleared so the next event starts with an empty list.
                btnList.Clear();
                Singleton<InterDirector>.Instance.PlayByTimePoint(timePoint, btnInfo.willIndex);
                if (!uiTran.activeInHierarchy)
                    uiTran.SetActive(true);
                Singleton<InterHelper>.Instance.SaveState(key, stateInfo);
            }
            else
            {
                Singleton<InterHelper>.Instance.HideBtn(btnList);
                btnList.Clear();
                Singleton<InterHelper>.Instance.SaveState(key, stateInfo);
                if (!uiTran.activeInHierarchy)
                    uiTran.SetActive(true);
                Singleton<InterDirector>.Instance.PlayByTimePoint(timePoint, btnInfo.willIndex);
            }
        };
        tEntry.callback.AddListener(_on_event);
        trigger.triggers.Add(tEntry);
    }
}
