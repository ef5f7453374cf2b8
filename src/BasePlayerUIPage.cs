/*
 * Base page for player UI screens that adds back navigation, event-trigger wiring and one
 * cancellable timer on top of UIPage. OnBackClick picks how to leave the scene from the selected
 * video data in AppConst. AddTriggersEvent attaches callbacks to a GameObject's EventTrigger.
 * StartTimer and StopTimer share the myTimer field, so at most one timer started through this page
 * is live at a time.
 */
using Galrinex.VrPlayer.Internal;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class BasePlayerUIPage : UIPage
{
    /// <summary>
    /// Last timer registered by StartTimer, kept so it can be cancelled later.
    /// </summary>
    private Timer myTimer;

    public BasePlayerUIPage(UIType type, UIMode mod)
        : base(type, mod)
    {
    }

    public virtual void OnBackClick()
    {
        // targetSceneID 1, or no video played yet (a live hall), goes back to MainUI with a fade
        // through the SceneController instance. Any other value loads Start directly.
        if (AppConst.selectedVideoData == null || AppConst.selectedVideoData.targetSceneID == (int)Scene.Start)
        {
            LogUtil.Log("退出到- MainUI");
            Singleton<SceneController>.Instance.LoadSceneFadeInOut("MainUI");
        }
        else
        {
            LogUtil.Log("退出到- Start");
            SceneController.LoadScene("Start");
        }
    }

    /// <summary>
    /// 添加事件
    /// </summary>
    public void AddTriggersEvent(GameObject obj, EventTriggerType eventID, UnityAction<BaseEventData> action)
    {
        EventTrigger eventTrigger;
        // An existing EventTrigger is reused, so callbacks registered on the object earlier are
        // kept.
        if (obj.GetComponent<EventTrigger>() != null)
        {
            eventTrigger = obj.GetComponent<EventTrigger>();
        }
        else
        {
            eventTrigger = obj.AddComponent<EventTrigger>();
        }
        if (eventTrigger.triggers.Count == 0)
        {
            eventTrigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();
        }
        // Each call appends a new entry, so registering the same action twice for one event makes
        // it run twice.
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = eventID;
        entry.callback.AddListener(action);
        eventTrigger.triggers.Add(entry);
    }

    /// <summary>
    /// 开始一个定时器
    /// </summary>
    public void StartTimer(float duration, Action onComplete)
    {
        // The previous timer is cancelled first, so restarting before it expires drops the earlier
        // onComplete and only the newest one fires.
        if (myTimer != null)
        {
            myTimer.Cancel();
        }
        myTimer = Timer.Register(duration , onComplete);
    }

    /// <summary>
    /// 关闭当前定时器
    /// </summary>
    public void StopTimer()
    {
        // Does nothing when no timer has been started.
        if (myTimer != null)
        {
            myTimer.Cancel();
        }
    }
}
