/*
 * Shows two paginated lists in a 3D UI page: one of cached downloads and one of local videos. Each
 * list is read as a JSON string from the device and shown in a fixed grid of eight slots. Awake
 * finds the slots, page toggles and arrow buttons in the prefab and wires their listeners, and
 * Refresh then opens the tab stored in AppConst.myToggleIndex. Choosing a tab or a page runs a
 * coroutine that clears the slots, parses the device string and fills the slots for the current
 * page, while the PageManage methods redraw a pager of ten buttons. The escape key is subscribed
 * in Refresh and removed in Hide; it clears the slots and loads the Start scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using System.Collections.Generic;
using Galrinex.VrPlayer.Device;
using UnityEngine.Events;
using System;

/// <summary>
/// Keeps parallel per-slot lists for each tab, so index i in every list of one tab refers to the
/// same grid slot.
/// </summary>
public class MyPage : UIPage
{
    /// <summary>
    /// Root3D and HideOther are handed to the base page, and uiPath names the prefab that the UI
    /// framework loads for this page.
    /// </summary>
    public MyPage()
        : base(UIType.Root3D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/MyPage";
    }
    private int PageNumber
    {
        get
        {
            return pageNumber;
        }
        set
        {
            // Zero and negative values are ignored, so the stored page stays at least 1 when it is
            // set through the property.
            if (value > 0)
            {
                pageNumber = value;
                if (pageNumber != value)
                {
                    SetPageNumber(value);
                }
            }
        }
    }
    private int PageNumberNative
    {
        get
        {
            return pageNumberNative;
        }
        set
        {
            // Has the same positive-only rule. GetNativeData reads the backing field
            // pageNumberNative, and the native toggle handler writes that field directly without
            // going through this check.
            if (value > 0)
            {
                pageNumberNative = value;
            }
        }
    }
    private int PageNumberCollect
    {
        get
        {
            return pageNumberCollect;
        }
        set
        {
            if (value > 0)
            {
                pageNumberCollect = value;
            }
        }
    }
    private List<GameObject> firstPanelObj = new List<GameObject>();
    private Vector3 panVe3;
    //==========================CollectPage===============================
    private GameObject collectItemObj;
    private GameObject nativeItemObj;
    private GameObject cacheItemObj;
    public static Toggle collectTitleBtn;
    public static Toggle nativeTitleBtn;
    public static Toggle cacheTitleBtn;
    private GameObject firstobj;
    private GameObject cacheSingle;
    private GameObject titleBtns;

    /// <summary>
    /// Eight is both the number of CacheItem slots looked up in Awake and the number of entries
    /// shown per page in GetCacheData, so these two must stay in step with the prefab.
    /// </summary>
    private int pageSize = 8;
    private int maxPageCount = Int32.MaxValue;

    private List<GameObject> cacheItemList = new List<GameObject>();
    private List<CacheItem> itemList = new List<CacheItem>();
    //---------------下载中的组件
    private List<Transform> ImgCover = new List<Transform>();
    private List<Text> txtPercent = new List<Text>();
    private List<Text> txtSpeed = new List<Text>();
    private List<Text> txtName = new List<Text>();

    private List<Transform> btnDownload = new List<Transform>();
    private List<Transform> btnPause = new List<Transform>();
    private List<Transform> btnPlay = new List<Transform>();
    private List<RawImage> btnGroup = new List<RawImage>();

    private Text txtPage;
    private Button btnCachePagL;
    private Button btnCachePagR;
    /// <summary>
    /// cachePageListNumber is the 1-based group of ten page buttons now on screen, and
    /// cachePageListSize is how many such groups the data needs.
    /// </summary>
    private int cachePageListNumber;
    private int cachePageListSize;
    private GameObject cachePageGroup;
    /// <summary>
    /// Holds the total number of cache pages, not the current page; the current page is kept in
    /// pageNumber.
    /// </summary>
    private int cachePage;
    private List<Toggle> cacheTogglePageBtnList = new List<Toggle>();
    private List<Text> cachePageTxtList = new List<Text>();

    /// <summary>
    /// This is the current cache page, 1-based. Slot i shows entry i + pageSize * (pageNumber - 1).
    /// </summary>
    private int pageNumber = 1;
    private int pageSizeNative = 8;
    private int maxPageCountNative = Int32.MaxValue;

    private List<GameObject> nativeItemList = new List<GameObject>();
    private List<NativeItem> itemNativeList = new List<NativeItem>();
    private List<Text> nativeTxtTitle = new List<Text>();
    private List<Button> nativeBtnPlay = new List<Button>();
    private List<RawImage> nativeBtnGroup = new List<RawImage>();

    private Text nativetxtPage;
    private Button btnNativePagL;
    private Button btnNativePagR;
    /// <summary>
    /// These mirror the cache pager fields for the local-video tab.
    /// </summary>
    private int nativePageListNumber;
    private int nativePageListSize;
    private GameObject nativePageGroup;
    private int nativePage;
    private List<Toggle> nativeTogglePageBtnList = new List<Toggle>();
    private List<Text> nativePageTxtList = new List<Text>();

    private int pageNumberNative = 1;

    //------------native


    //收藏视频
    private List<GameObject> collectItemList = new List<GameObject>();
    private List<CollectItem> itemCollectList = new List<CollectItem>();
    private List<Button> collectBtnEntry = new List<Button>();
    private List<RawImage> imgCollect = new List<RawImage>();
    private List<Text> collectTxtName = new List<Text>();
    //收藏设置的转发组件
    private Text collectTxtPage;
    private Button btnCollectPagL;
    private Button btnCollectPagR;

    private int pageNumberCollect = 1;
    public override void Awake(GameObject go)
    {
        // Starts every tab on its first page each time the page object is set up.
        PageNumber = 1;
        PageNumberNative = 1;
        PageNumberCollect = 1;

        // Finds the children CacheItem0 to CacheItem7 by name and wraps each one in a CacheItem,
        // which later fills and clears that slot.
        for (int i = 0; i < pageSize; i++)
        {
            GameObject obj = transform.Find("CachePage/Page/GridGroup/" + "CacheItem" + i).gameObject;
            cacheItemList.Add(obj);
            if (obj == null)
            {
                continue;
            }
            CacheItem cacheitem = new CacheItem(obj);
            itemList.Add(cacheitem);

        }
        // Caches each slot's widgets in the same order as cacheItemList and hides every play
        // button until data arrives.
        for (int i = 0; i < pageSize; i++)
        {
            cacheItemList[i].transform.FindChild("BtnGroup/BtnPlay").gameObject.SetActive(false);
            ImgCover.Add(cacheItemList[i].transform.FindChild("BtnGroup/ImgCover"));
            txtPercent.Add(cacheItemList[i].transform.FindChild("BtnGroup/TxtPercent").gameObject.GetComponent<Text>());
            txtSpeed.Add(cacheItemList[i].transform.FindChild("BtnGroup/TxtSpeed").gameObject.GetComponent<Text>());
            btnDownload.Add(cacheItemList[i].transform.FindChild("BtnGroup/BtnDownload"));
            btnPause.Add(cacheItemList[i].transform.FindChild("BtnGroup/BtnPause"));
            btnPlay.Add(cacheItemList[i].transform.FindChild("BtnGroup/BtnPlay"));
            btnGroup.Add(cacheItemList[i].transform.FindChild("BtnGroup").gameObject.GetComponent<RawImage>());
            txtName.Add(cacheItemList[i].transform.FindChild("BtnGroup/TxtTitle").gameObject.GetComponent<Text>());
        }
        // Ten toggles form one group of page buttons. All of them report to the same handler,
        // which works out which one is on.
        for (int i = 0; i < 10; i++)
        {
            Toggle togglePagBtn = transform.Find("CachePage/Page/PageGroup1/TogglePageBtn" + i).gameObject.GetComponent<Toggle>();
            togglePagBtn.onValueChanged.AddListener(OnClickCachePageToggle);
            cacheTogglePageBtnList.Add(togglePagBtn);
            cachePageTxtList.Add(togglePagBtn.transform.FindChild("Text").GetComponent<Text>());
        }
        btnCachePagL = transform.Find("CachePage/Page/PageGroup1/BtnLeft/Btn").GetComponent<Button>();
        btnCachePagL.onClick.AddListener(OnClickCachePrePage);
        btnCachePagR = transform.Find("CachePage/Page/PageGroup1/BtnRight/Btn").GetComponent<Button>();
        btnCachePagR.onClick.AddListener(OnClickCacheNextPage);
        cachePageGroup = transform.Find("CachePage/Page/PageGroup1").gameObject;
        // The pager starts on its first group of ten pages.
        cachePageListNumber = 1;
        //----------------native




        for (int i = 0; i < pageSizeNative; i++)
        {
            // The local tab reuses the CacheItem0 to CacheItem7 child names, but under NativePage,
            // and wraps each slot in a NativeItem.
            GameObject obj = transform.Find("NativePage/Page/GridGroup/" + "CacheItem" + i).gameObject;
            nativeItemList.Add(obj);
            if (obj == null)
            {
                continue;
            }
            NativeItem nativeItem = new NativeItem(obj);
            itemNativeList.Add(nativeItem);

        }
        // Caches the title, play button and background of each local slot in slot order and hides
        // every play button.
        for (int i = 0; i < pageSizeNative; i++)
        {
            nativeItemList[i].transform.FindChild("BtnPlay").gameObject.SetActive(false);
            nativeTxtTitle.Add(nativeItemList[i].transform.FindChild("TxtTitle").gameObject.GetComponent<Text>());
            nativeBtnPlay.Add(nativeItemList[i].transform.FindChild("BtnPlay").gameObject.GetComponent<Button>());
            nativeBtnGroup.Add(nativeItemList[i].transform.FindChild("BtnGroup").gameObject.GetComponent<RawImage>());
        }
        // These are the ten page toggles for the local tab, wired the same way as the cache ones.
        for (int i = 0; i < 10; i++)
        {
            Toggle togglePagBtn = transform.Find("NativePage/Page/PageGroup1/TogglePageBtn" + i).gameObject.GetComponent<Toggle>();
            togglePagBtn.onValueChanged.AddListener(OnClickNativePageToggle);
            nativeTogglePageBtnList.Add(togglePagBtn);
            nativePageTxtList.Add(togglePagBtn.transform.FindChild("Text").GetComponent<Text>());
        }
        btnNativePagL = transform.Find("NativePage/Page/PageGroup1/BtnLeft/Btn").GetComponent<Button>();
        btnNativePagL.onClick.AddListener(OnClickNativePrePage);
        btnNativePagR = transform.Find("NativePage/Page/PageGroup1/BtnRight/Btn").GetComponent<Button>();
        btnNativePagR.onClick.AddListener(OnClickNativeNextPage);
        nativePageGroup = transform.Find("NativePage/Page/PageGroup1").gameObject;
        nativePageListNumber = 1;

        titleBtns = transform.Find("TitleBtns").gameObject;
        cacheSingle = transform.Find("CacheSingle").gameObject;


        nativeItemObj = transform.Find("NativePage").gameObject;
        cacheItemObj = transform.Find("CachePage").gameObject;

        // collectItemObj is never assigned, so this adds null to the list.
        firstPanelObj.Add(collectItemObj);

        // Both title toggles report on/off changes; their handlers act only on the "on" event.
        nativeTitleBtn = transform.Find("TitleBtns/NativeTitleBtn").GetComponent<Toggle>();
        cacheTitleBtn = transform.Find("TitleBtns/CacheTitleBtn").GetComponent<Toggle>();

        nativeTitleBtn.onValueChanged.AddListener(OnClickTitleNativeBtn);
        cacheTitleBtn.onValueChanged.AddListener(OnClickTitleCacheBtn);
        // Runs after all widgets are found, so CurvedUI adds its curved-canvas effect to the
        // children now under UIRoot/WorldRoot.
        CurvedUI.CurvedUISettings curveSet = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUI.CurvedUISettings>();
        if (curveSet != null)
            curveSet.AddEffectToChildren();
    }
    void SetPageNumber(int num)
    {
        txtPage.text = num.ToString();
    }
    public override void Refresh()
    {
        // Resets the stored page totals; GetCacheData and GetNativeData compute them again on the
        // next load.
        nativePage = 1;
        cachePage = 1;
        // Refresh subscribes the escape key here and Hide removes it, so showing and hiding the
        // page stays balanced and the handler is not added twice.
        InputManager.OnEscapeClick += OnClickBack;
        titleBtns.gameObject.SetActive(true);
        cacheSingle.gameObject.SetActive(false);
        // When the saved tab's toggle is off, setting it on fires its listener, which loads the
        // data. When it is already on, no change event would fire, so the load is started here
        // instead.
        switch (AppConst.myToggleIndex)
        {

            case 0:
                if (!cacheTitleBtn.isOn)
                {
                    cacheTitleBtn.isOn = true;
                }
                else
                {
                    UIRoot.Instance.StartCoroutine(RequestCacheRecommend());

                }
                break;
            case 1:
                if (!nativeTitleBtn.isOn)
                {
                    nativeTitleBtn.isOn = true;
                }
                else
                {
                    UIRoot.Instance.StartCoroutine(RequestNativeRecommend());
                }
                break;
        }
        // Flipping the first page toggle of each pager fires its onValueChanged. When the flip
        // turns it on, the page handler scans the toggles for the active page.
        nativeTogglePageBtnList[0].isOn = !nativeTogglePageBtnList[0].isOn;
        cacheTogglePageBtnList[0].isOn = !cacheTogglePageBtnList[0].isOn;
        HomeMenuPage.MenuBig();
    }
    public override void Hide()
    {
        // Removes the escape subscription that Refresh added, before the base class hides the
        // page.
        InputManager.OnEscapeClick -= OnClickBack;
        base.Hide();
    }
    void OnClickBack()
    {

        // Empties every slot of both tabs, then closes the page, forces a garbage collection and
        // loads the Start scene.
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].Clear();

        }
        for (int i = 0; i < itemNativeList.Count; i++)
        {
            itemNativeList[i].Clear();
        }

        UIManager.ClosePage<MyPage>();
        GC.Collect();
        SceneController.LoadScene("Start");
    }

    /// <summary>
    /// All the work runs before the first yield, so the slots are cleared and refilled within the
    /// frame in which the coroutine starts; the yield only ends the coroutine after the frame.
    /// </summary>
    IEnumerator RequestCacheRecommend()
    {
        LogUtil.Log("请求缓存数据");
        int i = 0;
        while (i < pageSize)
        {
            itemList[i].Clear();
            i++;
        }


        // Copies the current page into the static CachePageRequest before the cache string is read
        // and parsed.
        CachePageRequest.pageNumber = pageNumber;
        GetCacheData(BaseDevice.GetDevice().GetLocalCache());

        yield return new WaitForEndOfFrame();

    }
    IEnumerator RequestNativeRecommend()
    {
        int i = 0;
        while (i < pageSizeNative)
        {
            itemNativeList[i].Clear();
            i++;
        }
        GetNativeData(BaseDevice.GetDevice().GetLocal());
        yield return new WaitForEndOfFrame();

    }
    /// <summary>
    /// Parses the device string as LocalData. When data is null or empty, it hides the pager,
    /// disables every slot's EventTrigger and stops, leaving the slots that were cleared before the
    /// call.
    /// </summary>
    void GetNativeData(string cacheData)
    {

        LocalData local = JsonUtility.FromJson<LocalData>(cacheData);
        if (local.data == null || local.data.Length == 0)
        {
            nativePageGroup.gameObject.SetActive(false);
            for (int i = 0; i < nativeItemList.Count; i++)
            {
                nativeItemList[i].GetComponent<EventTrigger>().enabled = false;
            }
            return;
        }
        else
        {
            nativePageGroup.gameObject.SetActive(true);
            for (int j = 0; j < nativeItemList.Count; j++)
            {
                nativeItemList[j].GetComponent<EventTrigger>().enabled = true;
            }

        }

        // Example: 19 entries with 8 per page give ceil(19/8) = 3 pages and ceil(3/10) = 1 group
        // of page buttons.
        nativePage = (int)Math.Ceiling(local.data.Length / (double)pageSizeNative);
        LogUtil.Log("++++++++++++++++++++++++++page" + nativePage);
        nativePageListSize = (int)Math.Ceiling(nativePage / 10.0);
        LogUtil.Log("++++++++++++++++++++++++++pageListSize" + nativePageListSize);
        NativePageManage();
        int itemCount = 0;

        // This decides how many slots the current page fills. With 19 entries on page 3: 19 - 16 =
        // 3, which is 8 or fewer, so itemCount is 3 and slots 3 to 7 are blanked and disabled. On
        // page 1: 19 - 0 = 19 is more than 8, so all 8 slots are used.
        if (local.data == null || local.data.Length - (pageNumberNative - 1) * pageSizeNative <= pageSizeNative)
        {
            if (local.data != null)

                itemCount = local.data.Length - (pageNumberNative - 1) * pageSizeNative;
            else
            {
                itemCount = 0;
            }
            for (int i = 0; i < pageSizeNative; i++)
            {
                if (i >= itemCount)
                {
                    nativeTxtTitle[i].text = string.Empty;
                    nativeItemList[i].GetComponent<EventTrigger>().enabled = false;
                    itemNativeList[i].Clear();
                }
            }
            if (local.data == null)
            {
                return;
            }
        }
        else if (local.data.Length - (pageNumberNative - 1) * pageSizeNative > pageSizeNative)
        {
            itemCount = pageSizeNative;
        }
        // Slot i shows entry i + 8 * (page - 1), so page 3 shows entries 16, 17 and 18 in slots 0
        // to 2.
        for (int i = 0; i < itemCount; i++)
        {
            nativeItemList[i].GetComponent<EventTrigger>().enabled = true;
            nativeItemList[i].transform.FindChild("BtnPlay").gameObject.SetActive(false);
            itemNativeList[i].InitItem(local.data[i + pageSizeNative * (pageNumberNative - 1)]);
        }
    }

    void GetCacheData(string cacheData)
    {
        // The static url and title lists are emptied at the start of every load, before any slot
        // is filled for this page.
        CachePageRequest.url.Clear();
        CachePageRequest.title.Clear();

        CacheData cache = JsonUtility.FromJson<CacheData>(cacheData);
        // Null data and empty data end the same way: the pager is hidden, every slot stops taking
        // events, and nothing is drawn.
        if (cache.data == null)
        {

            cachePageGroup.gameObject.SetActive(false);
            for (int i = 0; i < cacheItemList.Count; i++)
            {
                cacheItemList[i].GetComponent<EventTrigger>().enabled = false;
            }
            return;
        }

        if (cache.data.Length == 0)
        {

            cachePageGroup.gameObject.SetActive(false);
            for (int i = 0; i < cacheItemList.Count; i++)
            {
                cacheItemList[i].GetComponent<EventTrigger>().enabled = false;
            }
            return;
        }
        else
        {

            cachePageGroup.gameObject.SetActive(true);
            for (int j = 0; j < cacheItemList.Count; j++)
            {
                cacheItemList[j].GetComponent<EventTrigger>().enabled = true;
            }
        }
        // Page count and group count are worked out as in GetNativeData. CachePageManage then
        // needs both to redraw the ten buttons and the arrows.
        cachePage = (int)Math.Ceiling(cache.data.Length / (double)pageSize);
        LogUtil.Log("++++++++++++++++++++++++++page" + cachePage);
        cachePageListSize = (int)Math.Ceiling(cachePage / 10.0);
        LogUtil.Log("++++++++++++++++++++++++++pageListSize" + cachePageListSize);
        CachePageManage();
        int itemCount = 0;

        // Uses the same count as the local tab: the last page takes the remainder, and the slots
        // past it are emptied, with their cover, text and buttons hidden. Any earlier page fills
        // all eight slots.
        if (cache.data == null || cache.data.Length - (pageNumber - 1) * pageSize <= pageSize)
        {
            if (cache.data != null)

                itemCount = cache.data.Length - (pageNumber - 1) * pageSize;
            else
            {
                itemCount = 0;
            }
            for (int i = 0; i < pageSize; i++)
            {
                if (i >= itemCount)
                {
                    cacheItemList[i].GetComponent<EventTrigger>().enabled = false;
                    ImgCover[i].gameObject.SetActive(false);
                    txtPercent[i].text = null;
                    txtSpeed[i].text = null;
                    txtName[i].text = null;
                    btnDownload[i].gameObject.SetActive(false);
                    btnPause[i].gameObject.SetActive(false);
                    btnPlay[i].gameObject.SetActive(false);
                    itemList[i].Clear();
                }
            }
            if (cache.data == null)
            {
                return;
            }
        }
        else if (cache.data.Length - (pageNumber - 1) * pageSize > pageSize)
        {
            itemCount = pageSize;
        }
        // Each filled slot gets its EventTrigger back on and its play button hidden before
        // CacheItem.InitItem receives the entry for this page.
        if (cache.data.Length > 0)
        {
            for (int i = 0; i < itemCount; i++)
            {
                cacheItemList[i].GetComponent<EventTrigger>().enabled = true;
                btnPlay[i].gameObject.SetActive(false);
                LogUtil.Log("+++++++++++++++++++++++++++++++++new CacheItem");
                itemList[i].InitItem(cache.data[i + pageSize * (pageNumber - 1)]);
            }
        }

    }
    /// <summary>
    /// Runs for every toggle change; "off" events are ignored. On "on", it takes the index of the
    /// first active child toggle between the first and last children of the pager.
    /// </summary>
    void OnClickCachePageToggle(bool toggle)
    {
        if (!toggle)
        {
            return;
        }
        for (int i = 1; i < cachePageGroup.transform.childCount - 1; i++)
        {
            Toggle toggleBtn = cachePageGroup.transform.GetChild(i).GetComponent<Toggle>();

            if (toggleBtn.isOn)
            {
                int toggleIndex = i;
                // Page number = child index + 10 * (group - 1); for example, child 3 in group 2
                // gives page 13. If that page is already the current one, nothing is reloaded. The
                // field is written directly, bypassing the PageNumber property.
                if (pageNumber == i + (cachePageListNumber - 1) * 10)
                {
                    return;
                }
                pageNumber = i + (cachePageListNumber - 1) * 10;

                UIRoot.Instance.StartCoroutine(RequestCacheRecommend());
            }

        }

    }
    /// <summary>
    /// Steps back one group of ten pages, never below 1, then redraws the pager.
    /// </summary>
    void OnClickCachePrePage()
    {
        if (cachePageListNumber > 1)
        {
            cachePageListNumber--;
        }

        LogUtil.Log("+++++page" + cachePage);
        LogUtil.Log("+++++pageListNumber" + cachePageListNumber);
        CachePageManage();
        // Flipping toggle 0 raises a change event, so a page inside the new group can be picked
        // and loaded.
        cacheTogglePageBtnList[0].isOn = !cacheTogglePageBtnList[0].isOn;


    }
    /// <summary>
    /// Redraws the pager for the current group. The button at position i stands for global page i +
    /// 10 * (group - 1) + 1.
    /// </summary>
    void CachePageManage()
    {
        btnCachePagL.enabled = cachePageListNumber > 1;
        LogUtil.Log("+++++++pageListNumber" + cachePageListNumber);

        for (int i = 0; i < 10; i++)
        {
            LogUtil.Log("++++++++++++++++++++++++++pageListNumber" + i);
            // Example: with 13 pages and group 2, positions 0 to 2 show labels 11, 12 and 13, and
            // positions 3 to 9 are hidden.
            if (i + 10 * (cachePageListNumber - 1) <= cachePage - 1)
            {
                cacheTogglePageBtnList[i].gameObject.SetActive(true);
                cachePageTxtList[i].text = ((i + 10 * (cachePageListNumber - 1)) + 1).ToString();
            }
            else
            {
                cacheTogglePageBtnList[i].gameObject.SetActive(false);
            }
        }

        // The left arrow works only past the first group; otherwise it is grayed and stops
        // receiving raycasts, so it cannot be clicked.
        if (cachePageListNumber > 1)
        {
            btnCachePagL.gameObject.GetComponent<Image>().color = Color.white;
            btnCachePagL.gameObject.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            btnCachePagL.gameObject.GetComponent<Image>().color = Color.gray;
            btnCachePagL.gameObject.GetComponent<Image>().raycastTarget = false;
        }
        // The right arrow stays active while a later group exists, for example group 1 of 2. On
        // the last group it is disabled, grayed and not raycast.
        if (cachePageListNumber < cachePageListSize)
        {
            btnCachePagR.enabled = true;
            btnCachePagR.gameObject.GetComponent<Image>().color = Color.white;
            btnCachePagR.gameObject.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            btnCachePagR.enabled = false;
            btnCachePagR.gameObject.GetComponent<Image>().color = Color.gray;
            btnCachePagR.gameObject.GetComponent<Image>().raycastTarget = false;
        }
    }
    void OnClickCacheNextPage()
    {
        // This has no upper check of its own; it relies on CachePageManage having disabled the
        // right arrow on the last group.
        cachePageListNumber++;
        LogUtil.Log("+++++page" + cachePage);
        LogUtil.Log("+++++pageListNumber" + cachePageListNumber);
        CachePageManage();
        cacheTogglePageBtnList[0].isOn = !cacheTogglePageBtnList[0].isOn;
    }
    //-------native
    void OnClickNativePageToggle(bool toggle)
    {
        // This is the local-tab page handler. It works like OnClickCachePageToggle but reads and
        // writes pageNumberNative and the native pager group.
        if (!toggle)
        {
            return;
        }
        for (int i = 1; i < nativePageGroup.transform.childCount - 1; i++)
        {
            Toggle toggleBtn = nativePageGroup.transform.GetChild(i).GetComponent<Toggle>();

            if (toggleBtn.isOn)
            {
                int toggleIndex = i;
                if (pageNumberNative == i + (nativePageListNumber - 1) * 10)
                {
                    return;
                }
                pageNumberNative = i + (nativePageListNumber - 1) * 10;

                UIRoot.Instance.StartCoroutine(RequestNativeRecommend());
            }

        }

    }
    /// <summary>
    /// Steps back one native group, never below 1, redraws the pager and flips toggle 0 to raise a
    /// page-selection event.
    /// </summary>
    void OnClickNativePrePage()
    {
        if (nativePageListNumber > 1)
        {
            nativePageListNumber--;
        }

        LogUtil.Log("+++++page" + nativePage);
        LogUtil.Log("+++++pageListNumber" + nativePageListNumber);
        NativePageManage();
        nativeTogglePageBtnList[0].isOn = !nativeTogglePageBtnList[0].isOn;


    }
    /// <summary>
    /// Redraws the native pager the same way CachePageManage does, using nativePage,
    /// nativePageListNumber and nativePageListSize.
    /// </summary>
    void NativePageManage()
    {
        btnNativePagL.enabled = nativePageListNumber > 1;
        LogUtil.Log("+++++++pageListNumber" + nativePageListNumber);

        for (int i = 0; i < 10; i++)
        {
            LogUtil.Log("++++++++++++++++++++++++++pageListNumber" + i);
            if (i + 10 * (nativePageListNumber - 1) <= nativePage - 1)
            {
                nativeTogglePageBtnList[i].gameObject.SetActive(true);
                nativePageTxtList[i].text = ((i + 10 * (nativePageListNumber - 1)) + 1).ToString();
            }
            else
            {
                nativeTogglePageBtnList[i].gameObject.SetActive(false);
            }
        }

        if (nativePageListNumber > 1)
        {
            btnNativePagL.gameObject.GetComponent<Image>().color = Color.white;
            btnNativePagL.gameObject.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            btnNativePagL.gameObject.GetComponent<Image>().color = Color.gray;
            btnNativePagL.gameObject.GetComponent<Image>().raycastTarget = false;
        }
        if (nativePageListNumber < nativePageListSize)
        {
            btnNativePagR.enabled = true;
            btnNativePagR.gameObject.GetComponent<Image>().color = Color.white;
            btnNativePagR.gameObject.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            btnNativePagR.enabled = false;
            btnNativePagR.gameObject.GetComponent<Image>().color = Color.gray;
            btnNativePagR.gameObject.GetComponent<Image>().raycastTarget = false;
        }
    }
    /// <summary>
    /// This relies on NativePageManage having disabled the right arrow on the last native group;
    /// the increment itself has no bound.
    /// </summary>
    void OnClickNativeNextPage()
    {
        nativePageListNumber++;
        LogUtil.Log("+++++page" + nativePage);
        LogUtil.Log("+++++pageListNumber" + nativePageListNumber);
        NativePageManage();
        nativeTogglePageBtnList[0].isOn = !nativeTogglePageBtnList[0].isOn;
    }




    /// <summary>
    /// Acts only when the cache tab turns on. It loads the cached list, shows the cache panel
    /// instead of the local one, and records the tab.
    /// </summary>
    public void OnClickTitleCacheBtn(bool toggle)
    {
        if (!toggle)
        {
            return;
        }
        UIRoot.Instance.StartCoroutine(RequestCacheRecommend());

        nativeItemObj.gameObject.SetActive(false);
        cacheItemObj.gameObject.SetActive(true);
        // The stored index lets Refresh reopen this same tab the next time the page is shown.
        AppConst.myToggleIndex = 0;

    }
    /// <summary>
    /// This is the local-tab counterpart: it loads the local list, shows NativePage, hides
    /// CachePage and stores index 1.
    /// </summary>
    public void OnClickTitleNativeBtn(bool toggle)
    {
        if (!toggle)
        {
            return;
        }


        UIRoot.Instance.StartCoroutine(RequestNativeRecommend());
        nativeItemObj.gameObject.SetActive(true);
        cacheItemObj.gameObject.SetActive(false);
        AppConst.myToggleIndex = 1;
    }
}
