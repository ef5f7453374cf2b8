/*
 * Drives the gaze-shown control panels and the seek and volume sliders of a VR video player. Start
 * finds child panels, sliders and raycast targets by path, adds a CanvasGroup to each panel, and
 * wires EventTrigger entries through AddTriggersEvent. Entering an inner raycast target fades its
 * panel in. Entering an outer one schedules a timed fade-out of all three panels, and a later show
 * or outer entry cancels that pending hide. Each physics step, while the pointer is over a slider,
 * RefreshProgressValue casts a gaze ray and turns the hit point into curSliderValue, which the
 * click handlers apply as a seek or volume value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using RenderHeads.Media.AVProVideo;
using System;
using Galrinex.VrPlayer.Internal;

public class PlayerCinemaEventTriggerManager : MonoBehaviour
{
    private GameObject LeftPanelGo;
    private GameObject RightPanelGo;
    private GameObject BottomPanelGo;

    private CanvasGroup leftCanvasGroup;
    private CanvasGroup rightCanvasGroup;
    private CanvasGroup bottomCanvasGroup;

    private GameObject LeftInnerPanelRaycastTargetGo;
    private GameObject LeftOuterPanelRaycastTargetGo;

    private GameObject RightInnerPanelRaycastTargetGo;
    private GameObject RightOuterPanelRaycastTargetGo;

    private GameObject BottomInnerPanelRaycastTargetGo;
    private GameObject BottomOuterPanelRaycastTargetGo;

    private Slider sliderProgressBar;
    private Slider sliderVolBar;
    private Image progressSliderBg;
    private Text curSlidertext;
    /// <summary>
    /// Multiplies every 0–1 slider fraction to give a seek or label time, so while it is zero every
    /// seek goes to 0.
    /// </summary>
    public float videoDuration;
    private float videoPlayingPercent;
    private float curSliderValue;
    /// <summary>
    /// True while the pointer is over either slider; RefreshProgressValue raycasts only while it is
    /// set.
    /// </summary>
    private bool isTrigger;
    private bool isDragging;
    private Ray ray;
    private RaycastHit hitInfo;
    /// <summary>
    /// The single pending hide; ShowGo and HideGo cancel it before acting, so at most one hide is
    /// queued.
    /// </summary>
    private Timer myTimer;
    /// <summary>
    /// Records whether playback was already paused when a drag began, so OnVideoEndDrag resumes
    /// only playback the drag itself paused.
    /// </summary>
    private bool isPausedBeforeSeek;

    private void Start()
    {
        // These paths must match the child hierarchy; if a child is renamed, FindChild returns
        // nothing and GetComponent throws.
        sliderProgressBar = transform.FindChild("BottomPanel/sliderVideoSeekBar").GetComponent<Slider>();
        sliderProgressBar.onValueChanged.AddListener(OnVideoSliderChanged);

        progressSliderBg = transform.FindChild("BottomPanel/sliderVideoSeekBar/sliderBg").GetComponent<Image>();
        // The hover time label stays hidden until RefreshProgressValue finds the gaze on the seek
        // bar.
        progressSliderBg.gameObject.SetActive(false);
        curSlidertext = transform.FindChild("BottomPanel/sliderVideoSeekBar/sliderBg/currentValue").GetComponent<Text>();
        sliderVolBar = transform.FindChild("RightPanel/sliderVolBar").GetComponent<Slider>();

        // Both sliders share OnPointerEnter and OnPointerExit, so isTrigger does not say which one
        // is hovered; RefreshProgressValue tells them apart by the hit object's name.
        AddTriggersEvent(sliderProgressBar.gameObject, EventTriggerType.PointerEnter, OnPointerEnter);
        AddTriggersEvent(sliderProgressBar.gameObject, EventTriggerType.PointerClick, OnPointerClick);
        AddTriggersEvent(sliderProgressBar.gameObject, EventTriggerType.PointerExit, OnPointerExit);
        AddTriggersEvent(sliderProgressBar.gameObject, EventTriggerType.BeginDrag, OnVideoBeginDrag);
        AddTriggersEvent(sliderProgressBar.gameObject, EventTriggerType.EndDrag, OnVideoEndDrag);

        AddTriggersEvent(sliderVolBar.gameObject, EventTriggerType.PointerEnter, OnPointerEnter);
        AddTriggersEvent(sliderVolBar.gameObject, EventTriggerType.PointerExit, OnPointerExit);
        AddTriggersEvent(sliderVolBar.gameObject, EventTriggerType.PointerClick, OnVolPointerClick);

        LeftPanelGo = transform.FindChild("LeftPanel").gameObject;
        LeftPanelGo.SetActive(true);
        // Panels stay active and are shown or hidden only through this group's alpha and
        // blocksRaycasts in PanelSwitch.
        leftCanvasGroup = LeftPanelGo.AddComponent<CanvasGroup>();

        RightPanelGo = transform.FindChild("RightPanel").gameObject;
        RightPanelGo.SetActive(true);
        rightCanvasGroup = RightPanelGo.AddComponent<CanvasGroup>();

        BottomPanelGo = transform.FindChild("BottomPanel").gameObject;
        BottomPanelGo.SetActive(true);
        bottomCanvasGroup = BottomPanelGo.AddComponent<CanvasGroup>();


        LeftInnerPanelRaycastTargetGo = transform.FindChild("RaycastTargets/LeftInnerRaycastTarget").gameObject;
        LeftOuterPanelRaycastTargetGo = transform.FindChild("RaycastTargets/LeftOuterRaycastTarget").gameObject;

        RightInnerPanelRaycastTargetGo = transform.FindChild("RaycastTargets/RightInnerRaycastTarget").gameObject;
        RightOuterPanelRaycastTargetGo = transform.FindChild("RaycastTargets/RightOuterRaycastTarget").gameObject;

        BottomInnerPanelRaycastTargetGo = transform.FindChild("RaycastTargets/BottomInnerRaycastTarget").gameObject;
        BottomOuterPanelRaycastTargetGo = transform.FindChild("RaycastTargets/BottomOuterRaycastTarget").gameObject;


        // Each side has a pair of targets: the inner one shows its panel, and the outer one only
        // schedules a hide.
        AddTriggersEvent(LeftInnerPanelRaycastTargetGo, EventTriggerType.PointerEnter, (data) => { this.ShowGo(data, LeftPanelGo); });
        AddTriggersEvent(LeftOuterPanelRaycastTargetGo, EventTriggerType.PointerEnter, (data) => { this.HideGo(data, LeftPanelGo); });

        AddTriggersEvent(RightInnerPanelRaycastTargetGo, EventTriggerType.PointerEnter, (data) => { this.ShowGo(data, RightPanelGo); });
        AddTriggersEvent(RightOuterPanelRaycastTargetGo, EventTriggerType.PointerEnter, (data) => { this.HideGo(data, RightPanelGo); });

        AddTriggersEvent(BottomInnerPanelRaycastTargetGo, EventTriggerType.PointerEnter, (data) => { this.ShowGo(data, BottomPanelGo); });
        AddTriggersEvent(BottomOuterPanelRaycastTargetGo, EventTriggerType.PointerEnter, (data) => { this.HideGo(data, BottomPanelGo); });
    }


    private void Update()
    {

    }

    private void FixedUpdate()
    {
        //进度条实时更新
        RefreshProgressValue();
    }

    private void ShowGo(BaseEventData data, GameObject go)
    {
        // Cancelling here keeps a hide that was queued earlier from fading out a panel the user
        // has just returned to.
        if (myTimer != null)
        {
            myTimer.Cancel();
        }
        PanelSwitch(go, true);
    }

    private void HideGo(BaseEventData data, GameObject go)
    {
        if (myTimer != null)
        {
            myTimer.Cancel();
        }

        // Replacing the timer restarts the delay on every outer-target entry, so only the last
        // exit's countdown fires.
        myTimer = Timer.Register(7f, () =>
        {
            PanelSwitch(go, false);
        });

    }


    /// <summary>
    /// Showing fades in only the named panel over one second. Hiding ignores which panel was passed
    /// and fades out all three.
    /// </summary>
    private void PanelSwitch(GameObject panel, bool isOn)
    {
        if (isOn == true)
        {
            CanvasGroup panelCanvasGroup = new CanvasGroup();
            // Matches on the object's name, which must equal the names used in Start. The default
            // case only logs and leaves a group that is not one of the three panels.
            switch (panel.name)
            {
                case "LeftPanel":
                    panelCanvasGroup = leftCanvasGroup;
                    break;
                case "RightPanel":
                    panelCanvasGroup = rightCanvasGroup;
                    break;
                case "BottomPanel":
                    panelCanvasGroup = bottomCanvasGroup;
                    break;
                default:
                    LogUtil.Log("no compare gameobject");
                    break;
            }

             // Raycast blocking is switched together with the fade, so a faded-out panel does not
             // catch gaze events.
             panelCanvasGroup.blocksRaycasts = isOn;
             panelCanvasGroup.DOFade(1, 1f);
        }
        else {
            leftCanvasGroup.blocksRaycasts = isOn;
            leftCanvasGroup.DOFade(0, 1f);

            rightCanvasGroup.blocksRaycasts = isOn;
            rightCanvasGroup.DOFade(0, 1f);

            bottomCanvasGroup.blocksRaycasts = isOn;
            bottomCanvasGroup.DOFade(0, 1f);
        }
    }


    private void OnVideoSliderChanged(float value)
    {
        // Seeks only during a drag; RefreshProgressValue and OnPointerClick set the slider value
        // in code, and without the isDragging check that change would fire a second seek.
        if (MediaPlayerManager.MediaPlayer && sliderProgressBar&&isDragging)
        {
            MediaPlayerManager.MediaPlayer.Control.Seek(value * videoDuration);
        }
    }

    private void OnPointerEnter(BaseEventData data)
    {
        isTrigger = true;
        LogUtil.Log("OnPointerEnter");
    }

    private void OnPointerExit(BaseEventData data)
    {
        isTrigger = false;
        // The time label is hidden on exit, since RefreshProgressValue stops updating it once
        // isTrigger is false.
        progressSliderBg.gameObject.SetActive(false);
        LogUtil.Log("OnPointerExit");
    }

    //手动滑动进度条
    private void OnPointerClick(BaseEventData data)
    {
        // curSliderValue is the last gaze fraction from RefreshProgressValue, not the slider's own
        // value. For example, 0.25 with videoDuration 200 calls Seek(50).
        LogUtil.Log("滑动进度条：" + curSliderValue);
        if (MediaPlayerManager.MediaPlayer)
        {
            MediaPlayerManager.MediaPlayer.Control.Seek(curSliderValue * videoDuration);
            sliderProgressBar.value = curSliderValue;
        }
        LogUtil.Log("OnPointerClick");
    }

    private void OnVideoBeginDrag(BaseEventData data)
    {
        // Set before pausing so that every slider change during the drag seeks through
        // OnVideoSliderChanged.
        isDragging = true;
        if (MediaPlayerManager.MediaPlayer)
        {
            if (MediaPlayerManager.MediaPlayer.Control.IsPlaying())
            {
                isPausedBeforeSeek = false;
                // Pausing during the drag keeps playback from moving the video while it is being
                // scrubbed.
                MediaPlayerManager.MediaPlayer.Control.Pause();
            }
            else {
                isPausedBeforeSeek = true;
            }
        }
    }


    private void OnVideoEndDrag(BaseEventData data)
    {
        
        isDragging = false;
        if (MediaPlayerManager.MediaPlayer)
        {
            // Resumes only when the video is paused now but was playing at drag start; a video
            // paused before the drag stays paused.
            if (MediaPlayerManager.MediaPlayer.Control.IsPaused()&&!isPausedBeforeSeek)
            {
                MediaPlayerManager.MediaPlayer.Control.Play();
            }
        }
    }


    //调节音量
    private void OnVolPointerClick(BaseEventData data)
    {
        // Unmutes, then moves the volume slider to the last gaze fraction, which is already
        // rounded to tenths for this bar.
        MediaPlayerManager.MediaPlayer.Control.MuteAudio(false);
        sliderVolBar.value = curSliderValue;
        LogUtil.Log("OnVolPointerClick");
    }


    //获得当前进度值
    private void RefreshProgressValue()
    {

        if (isTrigger)
        {

            // The ray starts at the head and points along its forward direction, so the first
            // collider in gaze direction decides the hit.
            Transform headObj = BaseVRModule.SetupVRModule().HeadObj;
            ray = new Ray(headObj.position, headObj.forward);
            if (Physics.Raycast(ray, out hitInfo))
            {
                // The hit point is converted into the hit object's local space, so x and y are
                // measured from that transform's origin.
                Vector3 pos = hitInfo.transform.InverseTransformPoint(hitInfo.point);
                if (hitInfo.transform.gameObject.name == "sliderVideoSeekBar")//进度条
                {
                    float sliderPointSizeWidth = hitInfo.transform.gameObject.GetComponent<RectTransform>().sizeDelta.x;
                    // The +0.5 treats the origin as the bar's centre: on a 400-wide bar, a hit at
                    // x = -100 gives -0.25 + 0.5 = 0.25.
                    curSliderValue = pos.x / sliderPointSizeWidth + 0.5f;
                    // Only x follows the gaze, so the label slides along the bar at its fixed
                    // height.
                    progressSliderBg.transform.localPosition = new Vector3(pos.x, progressSliderBg.transform.localPosition.y, progressSliderBg.transform.localPosition.z);
                    if (!progressSliderBg.gameObject.activeSelf)
                    {
                        progressSliderBg.gameObject.SetActive(true);
                    }
                    curSlidertext.text = Utils.ConvertTimeIntToStr(curSliderValue * videoDuration);
                }
                else if (hitInfo.transform.gameObject.name == "sliderVolBar")
                {
                    float sliderPointSizeHeight = hitInfo.transform.gameObject.GetComponent<RectTransform>().sizeDelta.y;
                    // The volume bar is vertical, so y is used, and the result is rounded to one
                    // decimal: 0.46 becomes 0.5.
                    curSliderValue = pos.y / sliderPointSizeHeight + 0.5f;
                    curSliderValue = (float)Math.Round(curSliderValue, 1);
                }
            }
        }
    }

    /// <summary>
    /// Reuses the object's EventTrigger if it has one. Each call appends a new entry, so repeated
    /// calls for the same event make all of their callbacks fire.
    /// </summary>
    private void AddTriggersEvent(GameObject obj, EventTriggerType eventID, UnityAction<BaseEventData> action)
    {
        EventTrigger trigger;
        if (obj.GetComponent<EventTrigger>() != null)
        {
            trigger = obj.GetComponent<EventTrigger>();
        }
        else {
            trigger = obj.AddComponent<EventTrigger>();
        }
        // Only an empty list is replaced; entries added by earlier calls are kept.
        if (trigger.triggers.Count == 0)
        {
            trigger.triggers = new List<EventTrigger.Entry>();
        }
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = eventID;
        entry.callback.AddListener(action);
        trigger.triggers.Add(entry);
    }

}
