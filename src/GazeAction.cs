/*
 * Turns an event point into gaze-selectable buttons, one cube per interaction, placed around the
 * viewer and turned to face the camera rig. Action builds a button for each InterInfo, and all of
 * them share btnList, so pressing any one hides the whole set. A press shows the UI root again,
 * saves the chosen state and jumps playback to that interaction's time point through the
 * InterDirector and InterHelper singletons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GazeAction : BaseAction
{
    /// <summary>
    /// Found once by name and then reused by later buttons and presses.
    /// </summary>
    private GameObject uiRoot;
    /// <summary>
    /// Holds every button this action has made until one is pressed. It is cleared right after
    /// hiding, so a later press never acts on buttons that are already hidden.
    /// </summary>
    List<GameObject> btnList = new List<GameObject>();
   public GazeAction(List<InterInfo> info):base(info)
    {

    }

    public override bool Action(EventPoint eventPoint)
    {
        for (int i = 0; i < interInfos.Count; i++)
        {
           
            HandleGaze(eventPoint.saveKey, interInfos[i]);
        }
        // Always reports success, and creates exactly interInfos.Count buttons.
        return true;
    }

    public void HandleGaze(string key, InterInfo btnInfo)
    {
        HeadGestureDetect.Detect(false);
        if (uiRoot==null)
        uiRoot = GameObject.Find("UIRoot");
       
        // The UI stays hidden while the buttons are up; each press handler turns it back on.
        if (uiRoot.activeInHierarchy)
        uiRoot.SetActive(false);
        var cubeBtn = Object.Instantiate(Resources.Load("CubeBtn") as GameObject);

        btnList.Add(cubeBtn);
      
        // Only in the Windows editor does the cube's mesh stay visible.
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            cubeBtn.GetComponent<MeshRenderer>().enabled = false;
        }
        cubeBtn.transform.parent = GameObject.Find("InterTran").transform;
        cubeBtn.transform.localPosition = btnInfo.transformInfo.position;
        cubeBtn.transform.localScale = btnInfo.transformInfo.scale;
        cubeBtn.transform.LookAt(GameObject.Find("Cardboard").transform.position);

        // Converted once here and captured by the handler, so a press uses the value worked out
        // when the button was made.
        var timePoint = Singleton<InterDirector>.Instance.ConversionTimeFrame(btnInfo.skipPoint);

        var stateInfo = btnInfo.saveValue;

        EventTrigger trigger = cubeBtn.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;

        entry.callback = new EventTrigger.TriggerEvent();
        UnityEngine.Events.UnityAction<BaseEventData> onPointerDown = (BaseEventData data) =>
        {
            // Both branches do the same work. PlayPoint plays first and then saves the state, and
            // any other result saves the state before playing.
            if (btnInfo.InterFunc == InterResult.PlayPoint)
            {

                Singleton<InterHelper>.Instance.HideBtn(btnList);
                
                btnList.Clear();
                Singleton<InterDirector>.Instance.PlayByTimePoint(timePoint, btnInfo.willIndex);
                if (!uiRoot.activeInHierarchy)
                    uiRoot.SetActive(true);
                Singleton<InterHelper>.Instance.SaveState(key, stateInfo);
            }
            else
            {
                Singleton<InterHelper>.Instance.HideBtn(btnList);
                btnList.Clear();
                Singleton<InterHelper>.Instance.SaveState(key, stateInfo);
                if (!uiRoot.activeInHierarchy)
                    uiRoot.SetActive(true);
                Singleton<InterDirector>.Instance.PlayByTimePoint(timePoint, btnInfo.willIndex);
            }
        };
        entry.callback.AddListener(onPointerDown);
        trigger.triggers.Add(entry);
    }
}
