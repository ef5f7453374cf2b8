/*
 * Recommendation page that wraps up to seven VideoItem children as a hot list. It fills them from
 * a Resource array, clears them on hide and destroys them with the view. The history and
 * collection buttons are wired to handlers with no body.
 */
using System.Collections.Generic;
using Galrinex.VrPlayer.View.Internal;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Galrinex.VrPlayer.Model;

public class RecommandView : BaseView
{
    public RecommandView() : base("RecommandView", ViewType.WorldRoot, ViewMode.NeedBack)
    {
        for (int i = 0; i < 7; i++)
        {
            Transform videoItemTrans = viewObject.transform.Find("VideoItem" + i);
            // Missing slots are skipped, so a list index need not match the child's number. For
            // example, without VideoItem2, VideoItem3 lands at index 2.
            if (videoItemTrans == null)
            {
                continue;
            }
            GameObject videoItemObj = videoItemTrans.gameObject;
            VideoItem item = new VideoItem(videoItemObj);
            hotItemList.Add(item);
        }

        //add button listener
        Transform btnHistory = viewObject.transform.Find("BtnHistory");
        btnHistory.GetComponent<Button>().onClick.AddListener(OnHistoryClick);
        Transform btnCollection = viewObject.transform.Find("BtnCollection");
        btnCollection.GetComponent<Button>().onClick.AddListener(OnCollectionClick);
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    protected override void OnHide()
    {
        for (int i = 0; i < hotItemList.Count; i++)
        {
            // Clearing resets each item's image and name, so the next show starts blank until
            // UpdateData runs.
            hotItemList[i].Clear();
        }
    }

    protected override void OnDestroy()
    {
        for (int i = 0; i < hotItemList.Count; i++)
        {
            hotItemList[i].Destroy();
        }
    }

    public void UpdateData(Resource[] resources)
    {
        if (resources == null)
        {
            return;
        }
        // Extra resources or extra items are ignored. For example, 7 items and 4 resources fill
        // items 0 to 3, and items 4 to 6 keep whatever they showed before.
        int len = Mathf.Min(hotItemList.Count, resources.Length);
        for (int i = 0; i < len; i++)
        {
            hotItemList[i].InitItem(resources[i]);
        }
    }

    private void OnHistoryClick()
    {
    }

    private void OnCollectionClick()
    {
    }

    private List<VideoItem> hotItemList = new List<VideoItem>();
}
