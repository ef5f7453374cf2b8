/*
 * Shows 3D content in two modes on one page. One is a recommended view of up to seven hot items;
 * the other is a channel view with up to eleven channel toggles, an eight-slot grid and page
 * toggles grouped in tens. Refresh opens the recommended view, unless AppConst.threeID holds a
 * remembered channel, in which case it goes straight to the channel titles. Get3DTitleData labels
 * the channel toggles and turns one on, and OnClickToggle and OnClickPageToggle lead to
 * RequestChannelList, whose reply GetChannelData draws. The channel and page are kept in AppConst
 * so they survive leaving the page, and escape switches between leaving the page and going back to
 * the recommended view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galrinex.VrPlayer.Model;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Galrinex.VrPlayer.Internal;
using CurvedUI;
using DG.Tweening;

public class ThreeDPage : UIPage {

    public ThreeDPage() : base(UIType.Root3D, UIMode.HideOther) { uiPath = "UIPrefabs/PanoramaPage"; }
    private RawImage image;
    private Text txt;
    private Text txtPage;
    private Text txtTitle;
    /// <summary>
    /// Id of the channel whose list is shown; OnClickPageToggle requests further pages of this
    /// channel.
    /// </summary>
    string caId;

    private Button btnPrePage;
    private Button btnNextPage;

    /// <summary>
    /// One-based block of ten page toggles on show; block 2 covers pages 11 to 20.
    /// </summary>
    private int pageListNumber;

    /// <summary>
    /// Number of blocks, ceil(page / 10); the next button stays active only while pageListNumber is
    /// below it.
    /// </summary>
    private int pageListSize;

    private GameObject pageGroup;

    private ToggleGroup toggleGroup;

    /// <summary>
    /// Reply from the channel title request; entry i belongs to channel toggle i, and OnClickToggle
    /// looks it up by that index.
    /// </summary>
    private PanoramaData channelListData;

    /// <summary>
    /// Total pages of the current channel, ceil(total / 8), set by GetChannelData.
    /// </summary>
    private int page;

    private int pageNumber;

    /// <summary>
    /// Sent as the page size in RequestChannelList; it matches the eight grid slots.
    /// </summary>
    private int pageSize = 8;

    int maxPageCount = int.MaxValue;

    GameObject channelObj;
    GameObject channelHotObj;

    private Button btnBack;

    /// <summary>
    /// Values of zero or below are ignored, so this setter never moves the page under 1.
    /// </summary>
    private int PageNumber
    {
        get
        {
            return pageNumber;
        }

        set
        {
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


    List<HotItem> hotItemList = new List<HotItem>();
    List<ChannelListItem> channelItemList = new List<ChannelListItem>();
    List<Button> btnEntry = new List<Button>();
    List<RawImage> imgChannel = new List<RawImage>();
    List<Text> txtName = new List<Text>();
    private List<Toggle> toggleChannel = new List<Toggle>();

    private List<Toggle> togglePageBtnList = new List<Toggle>();
    private List<Text> pageTxtList = new List<Text>();

    /// <summary>
    /// True from Refresh until the recommended list arrives; while true, OnClickToggle keeps the
    /// stored page for the remembered channel.
    /// </summary>
    bool isFirst = true;

    public override void Awake(GameObject go)
    {
        go.name = "ThreeDPage";
        PageNumber = 1;

        // Grid slots ChannelItem0 to 7, looked up once; index i also indexes txtName, imgChannel
        // and btnEntry, which are filled below.
        for (int i = 0; i < 8; i++)
        {
            GameObject obj = transform.Find("PanoramaPage/GridGroup/ChannelItem" + i).gameObject;

            if (null == obj)
            {
                continue;
            }
            ChannelListItem item = new ChannelListItem(obj);
            channelItemList.Add(item);
        }
        // Eleven channel toggles; toggleChannel[i] shows channel i of the title reply.
        for (int i = 0; i < 11; i++)
        {
            Toggle toggle = transform.Find("PanoramaPage/Toggle3DGroup/Toggle" + i).gameObject.GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnClickToggle);
            toggleChannel.Add(toggle);
        }
        // Recommended slots; GetChannelHotData fills at most this many.
        for (int i = 0; i < 7; i++)
        {
            GameObject obj = transform.Find("PanoramaPage/PanHotGroup/PanHotItem" + i).gameObject;

            if (null == obj)
            {
                continue;
            }
            HotItem item = new HotItem(obj);
            hotItemList.Add(item);
        }
        for (int i = 0; i < 8; i++)
        {
            txtName.Add(channelItemList[i].ItemObj.transform.FindChild("TxtName").gameObject.GetComponent<Text>());
            imgChannel.Add(channelItemList[i].ItemObj.transform.FindChild("ImgChannel").gameObject.GetComponent<RawImage>());

            btnEntry.Add(channelItemList[i].ItemObj.transform.FindChild("BtnEntry").gameObject.GetComponent<Button>());
        }
        Button btnAll = transform.Find("PanoramaPage/PanHotGroup/AllBtn").GetComponent<Button>();
        btnAll.onClick.AddListener(OnClickAll);
        Button btnCollect = transform.Find("PanoramaPage/PanHotGroup/CollectBtn").GetComponent<Button>();
        btnCollect.onClick.AddListener(OnClickCollect);

        channelObj = transform.Find("PanoramaPage/GridGroup").gameObject;
        channelHotObj = transform.Find("PanoramaPage/PanHotGroup").gameObject;
        toggleGroup = transform.Find("PanoramaPage/Toggle3DGroup").GetComponent<ToggleGroup>();

        for (int i = 0; i < 10; i++)
        {
            Toggle toggle = transform.Find("PanoramaPage/PageGroup1/TogglePageBtn" + i).gameObject.GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnClickPageToggle);
            togglePageBtnList.Add(toggle);
            pageTxtList.Add(toggle.transform.FindChild("Text").GetComponent<Text>());
        }

        pageGroup = transform.Find("PanoramaPage/PageGroup1").gameObject;

        btnPrePage = transform.Find("PanoramaPage/PageGroup1/BtnLeft/Btn").GetComponent<Button>();
        btnPrePage.onClick.AddListener(OnClickPrePage);

        btnNextPage = transform.Find("PanoramaPage/PageGroup1/BtnRight/Btn").GetComponent<Button>();
        btnNextPage.onClick.AddListener(OnClickNextPage);

        pageListNumber = 1;

        // Starts in the recommended view; the grid, the page toggles and the back button stay
        // hidden until a channel list is loaded.
        channelHotObj.SetActive(true);
        channelObj.SetActive(false);
        pageGroup.SetActive(false);

        btnBack = transform.Find("PanoramaPage/BtnBack").GetComponent<Button>();
        btnBack.onClick.AddListener(OnClickBtnBack);
        btnBack.gameObject.SetActive(false);

        CurvedUISettings curved = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUISettings>();
        if (curved != null)
        {
            curved.AddEffectToChildren();
        }
    }

    void SetPageNumber(int num)
    {
        txtPage.text = num.ToString();

    }

    /// <summary>
    /// Each show sets isFirst again and hooks escape to leave the page, which Hide removes. A
    /// remembered channel skips the recommended view.
    /// </summary>
    public override void Refresh()
    {

        isFirst = true;

        InputManager.OnEscapeClick += OnClickBack;

        if (AppConst.threeID == null)
        {
            RequestChannelHotList();
        }
        else
        {
            OnClickAll();
        }
    }

    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnClickBack;
        InputManager.OnEscapeClick -= OnClickBtnBack;
        base.Hide();
    }

    void RequestChannelHotList()
    {
        Singleton<NetworkManager>.Instance.Request("https://app.vrplayer.example/v1" + "/recommend/unity-3d", null
        , GetChannelHotData);
    }

    /// <summary>
    /// Both handlers are removed before OnClickBtnBack is added. This stops repeated calls from
    /// stacking it, and in the channel view escape goes back to the recommended view instead of
    /// leaving the page.
    /// </summary>
    void Request3DTitleList()
    {

        InputManager.OnEscapeClick -= OnClickBack;
        InputManager.OnEscapeClick -= OnClickBtnBack;
        InputManager.OnEscapeClick += OnClickBtnBack;
        Singleton<NetworkManager>.Instance.Request("https://app.vrplayer.example/v1" + "/channel/3dchannel", null
        , Get3DTitleData);
    }

    /// <summary>
    /// Takes the page and block from AppConst, not from the caller, and clears the eight slots. It
    /// then requests that page of the channel's videosets with pageSize items; GetChannelData
    /// handles the reply.
    /// </summary>
    void RequestChannelList(string channelId)
    {
        pageNumber = AppConst.threePageNumber;
        pageListNumber= AppConst.threePageListNumber;
        for (int i = 0; i < 8; i++)
        {
            channelItemList[i].Clear();
        }
        string url = string.Format("{0}{1}{2}/{3}/{4}", "https://app.vrplayer.example/v1", "/channel/videosets/", channelId, pageNumber, pageSize);
        Singleton<NetworkManager>.Instance.Request(url, null
        , GetChannelData);
    }

    /// <summary>
    /// Switches to the recommended view and fills the hot slots. With no more resources than slots,
    /// every slot is cleared first and resources.Length of them are filled, so 3 resources clear
    /// all 7 slots and fill 3. With more resources, only the first hotItemList.Count are filled and
    /// the rest are ignored.
    /// </summary>
    void GetChannelHotData(string data)
    {
        // Clearing isFirst here makes a later channel toggle reset the stored page.
        isFirst = false;
        RecommandData hotWebData = JsonUtility.FromJson<RecommandData>(data);
        HotModel hotData = hotWebData.data;
        Resource[] resources = hotData.resources;

        channelHotObj.SetActive(true);
        channelObj.SetActive(false);
        pageGroup.SetActive(false);
        btnBack.gameObject.SetActive(false);
        toggleGroup.gameObject.SetActive(false);

        int defaultCount;
        if (hotItemList.Count >= resources.Length)
        {
            defaultCount = resources.Length;
            for (int i = 0; i < hotItemList.Count; i++)
            {
                hotItemList[i].Clear();
            }
        }
        else
        {
            defaultCount = hotItemList.Count;
        }
        for (int i = 0; i < defaultCount; i++)
        {
            hotItemList[i].InitItem(resources[i]);
        }
    }


    /// <summary>
    /// Switches to the channel view, then fills the grid with eight slots, as the subject grid
    /// does. For example, total 50 gives page 7 and pageListSize 1. Slots past the reply's length
    /// are blanked and their EventTrigger turned off, and filled slots get it back.
    /// </summary>
    void GetChannelData(string data)
    {
        channelHotObj.SetActive(false);
        channelObj.SetActive(true);
        pageGroup.SetActive(true);
        btnBack.gameObject.SetActive(true);
        toggleGroup.gameObject.SetActive(true);
        PanoramaData pano = JsonUtility.FromJson<PanoramaData>(data);
        DetailModel[] channelWebData = pano.data;
        page = (int)Math.Ceiling(pano.total / 8.0);

        pageListSize = (int)Math.Ceiling(page / 10.0);

        PageManage();

        int defaultCount = 8;

        {
            if (channelWebData.Length < 8)
            {

                for (int i = 0; i < defaultCount; i++)
                {
                    if (i >= channelWebData.Length)
                    {
                        txtName[i].text = null;
                        btnEntry[i].enabled = false;


                        channelItemList[i].ItemObj.GetComponent<EventTrigger>().enabled = false;
                        channelItemList[i].Clear();
                    }
                }
            }
            else
            {
            }
        }

        for (int i = 0; i < channelWebData.Length; i++)
        {
            btnEntry[i].gameObject.SetActive(false);
            channelItemList[i].ItemObj.GetComponent<EventTrigger>().enabled = true;

            channelItemList[i].InitItem(channelWebData[i]);
        }
    }

    /// <summary>
    /// Labels one toggle per channel in the reply, hides the toggles beyond it, and restores the
    /// page toggle for the stored page. It starts the channel list either by turning a toggle on,
    /// which runs OnClickToggle, or by calling RequestChannelList directly.
    /// </summary>
    void Get3DTitleData(string data)
    {

        PanoramaData pano = JsonUtility.FromJson<PanoramaData>(data);
        channelListData = pano;
        HomeMenuPage.MenuSwitch();
        toggleGroup.gameObject.SetActive(true);
        LogUtil.Log("++++++++++++" + channelListData.data.Length);
        for (int i = 0; i < toggleChannel.Count; i++)
        {
            toggleChannel[i].isOn = false;
            if (i < channelListData.data.Length)
            {
                string id = channelListData.data[i].id.ToString();
                string name = channelListData.data[i].name.ToString();

                toggleChannel[i].gameObject.transform.FindChild("Text").GetComponent<Text>().text = name;

                // Slot of the stored page within its group, e.g. page 13 in group 2 gives 13 - 10
                // - 1 = 2.
                int toggleNum = AppConst.threePageNumber - 10 * (AppConst.threePageListNumber-1) -1;

                // Set before the toggle below, so OnClickPageToggle compares against the stored
                // page.
                pageNumber = AppConst.threePageNumber;
                pageListNumber = AppConst.threePageListNumber;
                togglePageBtnList[toggleNum].isOn = true;

                // When the stored page is past slot 0, the first toggle is switched off so only
                // the stored page's toggle stays on.
                if(toggleNum != 0)
                {
                    togglePageBtnList[0].isOn = false;
                }

                // For the remembered channel: setting an already-on toggle on again raises no
                // change event, so in that case the list is requested directly; otherwise turning
                // it on runs OnClickToggle.
                if (null != AppConst.threeID && channelListData.data[i].id.ToString().Equals(AppConst.threeID))
                {
                    if (toggleChannel[i].isOn)
                    {
                        RequestChannelList(AppConst.threeID);
                    }
                    else
                    {
                        toggleChannel[i].isOn = true;
                    }
                }
                
                // For the first channel with no remembered id, the toggle is forced off and then
                // on so onValueChanged fires and OnClickToggle loads channel 0. With a remembered
                // id, the list is requested directly.
                if (i == 0)
                {
                    if(AppConst.threeID == null)
                    {
                        if (toggleChannel[i].isOn)
                        {
                            toggleChannel[i].isOn = false;
                            toggleChannel[i].isOn = true;
                        }
                        else
                        {
                            toggleChannel[i].isOn = true;
                        }
                    }
                    else
                    {
                        RequestChannelList(AppConst.threeID);
                    }
                }
            }
            else
            {
                toggleChannel[i].gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Acts only on a toggle turning on. Toggle-group child i is taken as channel i of
    /// channelListData, so the children must stay in the same order as the reply.
    /// </summary>
    void OnClickToggle(bool toggle)
    {
        if (!toggle)
        {
            return;
        }
        for (int i = 0; i < toggleGroup.transform.childCount; i++)
        {
            if (toggleGroup.transform.GetChild(i).GetComponent<Toggle>().isOn)
            {
                pageNumber = 1;
                pageListNumber = 1;

                // Only the remembered channel keeps its stored page; another channel starts at 1.
                if (!isFirst || !channelListData.data[i].id.ToString().Equals(AppConst.threeID))
                {
                    AppConst.threePageNumber = 1;
                    AppConst.threePageListNumber = 1;
                }

                // Resets the page row to its first slot before the new channel's list arrives.
                for(int m=0;m< togglePageBtnList.Count;m++)
                {
                    if (m > 0)
                    {
                        togglePageBtnList[m].isOn = false;
                    }
                    else
                    {
                        togglePageBtnList[m].isOn = true;
                    }
                }

                // caId is set before the request and AppConst.threeID after it, so the id is
                // remembered for the next Refresh.
                caId = channelListData.data[i].id.ToString();
                RequestChannelList(caId);
                AppConst.threeID = caId;

                togglePageBtnList[0].isOn = true;

            }
        }

    }

    void ClearItems()
    {
        for (int i = 0; i < channelItemList.Count; i++)
        {
            channelItemList[i].Clear();
        }
    }

    /// <summary>
    /// Uses the same index-to-page mapping as the subject page: child i of the page group in block
    /// g is page i + 10 * (g - 1). A new page is also saved to AppConst, because RequestChannelList
    /// reads it from there.
    /// </summary>
    void OnClickPageToggle(bool toggle)
    {
        if (!toggle)
        {
            return;
        }


        for (int i = 1; i < pageGroup.transform.childCount - 1; i++)
        {
            if (pageGroup.transform.GetChild(i).GetComponent<Toggle>().isOn)
            {

                if (pageNumber == i + (pageListNumber - 1) * 10)
                {
                    return;
                }
                else
                {
                    {
                        pageNumber = i + (pageListNumber - 1) * 10;
                        AppConst.threePageNumber = pageNumber;
                        AppConst.threePageListNumber = pageListNumber;
                        RequestChannelList(caId);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Steps back one block, never below 1, redraws, and inverts the first toggle so the toggle
    /// handler runs for the new block.
    /// </summary>
    private void OnClickPrePage()
    {
        if (pageListNumber > 1)
        {
            pageListNumber--;
        }

        LogUtil.Log("+++++page" + page);
        LogUtil.Log("+++++pageListNumber" + pageListNumber);

        PageManage();

        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }

    /// <summary>
    /// Redraws the ten toggles from page: slot i shows page i + 10 * (pageListNumber - 1) + 1,
    /// hidden past page. With 15 pages, block 2 shows 11 to 15 in slots 0 to 4.
    /// </summary>
    private void PageManage()
    {
        btnPrePage.enabled = pageListNumber > 1;
        LogUtil.Log("+++++++pageListNumber" + pageListNumber);

        LogUtil.Log("+++++++pageListNumber" + page);
        for (int i = 0; i < 10; i++)
        {
            if(i+10* (pageListNumber - 1)<= page-1)
            {
                togglePageBtnList[i].gameObject.SetActive(true);
                pageTxtList[i].text = (i + 10 * (pageListNumber - 1) + 1).ToString();
            }
            else
            {
                togglePageBtnList[i].gameObject.SetActive(false);
            }
        }



        if (pageListNumber > 1)
        {
            btnPrePage.gameObject.GetComponent<Image>().color = Color.white;
            btnPrePage.gameObject.GetComponent<Image>().raycastTarget = true;

        }
        else
        {
            btnPrePage.gameObject.GetComponent<Image>().color = Color.gray;
            btnPrePage.gameObject.GetComponent<Image>().raycastTarget = false;
        }
        if (pageListNumber < pageListSize)
        {
            btnNextPage.enabled = true;
            btnNextPage.gameObject.GetComponent<Image>().color = Color.white;
            btnNextPage.gameObject.GetComponent<Image>().raycastTarget = true;

        }
        else
        {
            btnNextPage.enabled = false;
            btnNextPage.gameObject.GetComponent<Image>().color = Color.gray;
            btnNextPage.gameObject.GetComponent<Image>().raycastTarget = false;
        }
    }

    /// <summary>
    /// Has no bound of its own; PageManage disables and greys this button once pageListNumber
    /// reaches pageListSize.
    /// </summary>
    private void OnClickNextPage()
    {
        pageListNumber++;

        LogUtil.Log("+++++page" + page);
        LogUtil.Log("+++++pageListNumber" + pageListNumber);

        PageManage();

        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }

    /// <summary>
    /// Escape handler outside the channel view: clears the grid, closes this page and loads the
    /// Start scene.
    /// </summary>
    private void OnClickBack()
    {


        ClearItems();

        UIManager.ClosePage<ThreeDPage>();

        GC.Collect();

        SceneController.LoadScene("Start");
    }

    /// <summary>
    /// Goes back from a channel to the recommended view. Escape is handed back to OnClickBack, and
    /// clearing threeID makes the next Refresh open the recommended view.
    /// </summary>
    void OnClickBtnBack()
    {

        InputManager.OnEscapeClick += OnClickBack;
        InputManager.OnEscapeClick -= OnClickBtnBack;

        HomeMenuPage.MenuBig();
        AppConst.threeID = null;
        RequestChannelHotList();
    }

    /// <summary>
    /// Opens the channel view; the channel titles reply chooses which channel to show.
    /// </summary>
    void OnClickAll()
    {
        HomeMenuPage.MenuSwitch();
        Request3DTitleList();
    }

    /// <summary>
    /// Forgets the remembered channel before opening the collection page, so coming back here
    /// starts from the recommended view.
    /// </summary>
    void OnClickCollect()
    {
        AppConst.threeID = null;
        UIManager.ShowPage<Collectpage>();
    }

    void DotweenStart(GameObject obj)
    {
        obj.SetActive(true);
    }
}
