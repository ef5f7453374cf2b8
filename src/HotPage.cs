/*
 * Shows a page of up to seven recommended items. Awake wraps each HotItem child object in a
 * HotItem. Refresh hooks the Escape key and requests the recommend list, whose callback fills the
 * items from the JSON reply. Hide unhooks Escape, and Escape clears the items and returns to the
 * Start scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using System;

public class HotPage : UIPage
{
    private List<HotItem> hotItemList = new List<HotItem>();
    private string encryptToken = string.Empty;
    public HotPage()
        : base(UIType.Root3D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/HotPage";
    }

    public override void Awake(GameObject go)
    {
        // Children HotItem0 to HotItem6 are looked up by name and any missing one is skipped, so
        // the list keeps the found items in index order but may hold fewer than seven.
        for (int i = 0; i < 7; ++i)
        {
            Transform itemTransform = transform.Find("HotItem" + i);
            if (itemTransform == null)
            {
                continue;
            }
            GameObject goItem = itemTransform.gameObject;
            HotItem item = new HotItem(goItem);
            hotItemList.Add(item);
        }
        transform.Find("HistoryBtn").GetComponent<Button>().onClick.AddListener(OnClickHistory);
        transform.Find("CollectBtn").GetComponent<Button>().onClick.AddListener(OnClickCollect);
        encryptToken = Utils.EncryptToken();
        CurvedUI.CurvedUISettings curvedUI = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUI.CurvedUISettings>();
        if (curvedUI != null)
        {
            curvedUI.AddEffectToChildren();
        }
    }

    public override void Refresh()
    {
        // Subscribed on each Refresh and removed in Hide; the two must stay paired, or one Escape
        // press would run OnClickBack more than once.
        InputManager.OnEscapeClick += OnClickBack;
        RequestHotRecommend();
    }

    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnClickBack;
        base.Hide();
    }

    private void RequestHotRecommend()
    {
        NetworkManager.Instance.Request("https://app.vrvideo.example/v1/recommend/unity-index", null, OnRespond);
    }

    /// <summary>
    /// Every item is cleared first, then only the first min(item count, resource count) items are
    /// filled. With seven items and five resources, items 0 to 4 show data and items 5 and 6 stay
    /// empty.
    /// </summary>
    private void OnRespond(string data)
    {
        
        for (int i = 0; i < hotItemList.Count; i++)
        {
            hotItemList[i].Clear();
        }

        RecommandData hotWebData = JsonUtility.FromJson<RecommandData>(data);
        HotModel hotData = hotWebData.data;
        Resource[] resources = hotData.resources;

        int resNumber;
        if (hotItemList.Count >= resources.Length)
        {
            resNumber = resources.Length;
        }
        else
        {
            resNumber = hotItemList.Count;
        }

        for (int i = 0; i < resNumber; i++)
        {
            hotItemList[i].InitItem(resources[i]);
        }
    }

    private void OnClickHistory()
    {
        UIManager.ShowPage<HistoryPage>();
    }

    private void OnClickCollect()
    {
        UIManager.ShowPage<Collectpage>();
    }

    /// <summary>
    /// Clears the items before closing the page, then forces a collection and loads the Start
    /// scene.
    /// </summary>
    private void OnClickBack()
    {
        for (int i = 0; i < hotItemList.Count; i++)
        {
            hotItemList[i].Clear();
        }
        UIManager.ClosePage<HotPage>();
        GC.Collect();
        SceneController.LoadScene("Start");
    }
}
