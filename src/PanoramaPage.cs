/*
 * Runs a VR panorama browser that opens on a grid of recommended items and lets the user drill
 * into top-level channels, then child categories, then a paged grid of videos. Refresh requests
 * the recommendations. OnClickAll loads the channel list into the side toggles, and turning a
 * toggle on fires OnClickToggle, which fetches child categories. Turning a child toggle on fires
 * OnClickToggleChild, which requests one page of videos that GetChannelData draws and PageManage
 * paginates. The AppConst fields panoID, panoChildID, panoPageNumber and panoPageListNumber hold
 * the current selection, and the response handlers use them to switch the matching toggles back
 * on. Escape either leaves the page or returns from a list to the recommendations, depending on
 * which handler is subscribed.
 */
using System.Collections.Generic;
using UnityEngine;
using Galrinex.VrPlayer.Internal;
using UnityEngine.UI;
using Galrinex.VrPlayer.Model;

public class PanoramaPage : UIPage
{
    public PanoramaPage() : base(UIType.Root3D, UIMode.HideOther)
    {
        this.uiPath = "UIPrefabs/PanoramaPage";
    }

    private RawImage image;
    private Text txt;
    private Text txtTitle;
    /// <summary>
    /// Static flag set to true once a child list has arrived and reset by OnClickBtnBack. While it
    /// is false, a channel click keeps AppConst.panoChildID so the stored child can still be
    /// selected again.
    /// </summary>
    public static bool isFirst = false;
    /// <summary>
    /// Items per page: sent in the list request and used as the number of grid slots Awake looks
    /// up.
    /// </summary>
    private int pageSize = 8;
    private int maxPageCount = int.MaxValue;
    private List<HotItem> hotItemList = new List<HotItem>();
    private List<ChannelListItem> channelItemList = new List<ChannelListItem>();
    private List<Toggle> toggleChannel = new List<Toggle>();
    private List<Toggle> toggleChildList = new List<Toggle>();
    private List<Toggle> togglePageBtnList = new List<Toggle>();
    private List<Text> pageTxtList = new List<Text>();
    /// <summary>
    /// Id whose video list is shown. A channel click sets it to the channel id, and a child click
    /// then overwrites it with the child id, which later page clicks request again.
    /// </summary>
    private string caId;
    private PanoramaData channelListData;
    private Button btnPrePage;
    private Button btnNextPage;
    private ToggleGroup toggleGroup;
    private PanoramaData childListData;
    private Toggle toggleAll;
    private ToggleGroup toggleGroupChild;
    /// <summary>
    /// 1-based group of ten page buttons; group n shows pages 10*(n-1)+1 to 10*n.
    /// </summary>
    private int pageListNumber;
    private int pageListSize;
    private GameObject pageGroup;
    /// <summary>
    /// Total page count from the last list response; PageManage hides buttons past it.
    /// </summary>
    private int page;
    /// <summary>
    /// True from Refresh until the first video list arrives. While true, clicks leave the AppConst
    /// page numbers untouched so a stored page can be requested again.
    /// </summary>
    private bool isFirstPlay = true;
    private GameObject channelObj;
    private GameObject channelHotObj;
    private Button btnBack;

    /// <summary>
    /// Setter ignores zero and negative values. Only Awake goes through it; every other method
    /// writes pageNumber directly.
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
            }

        }
    }
    private int pageNumber;

    public override void Awake(GameObject go)
    {
        go.name = "PanormaPage";
        // Zero in AppConst means no stored page, so pageNumber keeps its default.
        if (AppConst.panoPageNumber != 0)
        {
            PageNumber = AppConst.panoPageNumber;
        }
        // Looks up fixed child paths: 8 grid slots, 11 channel toggles, 7 hot slots, 7 child
        // toggles and 10 page buttons. Every list below indexes these by position.
        for (int i = 0; i < pageSize; i++)
        {
            GameObject itemObj = transform.Find("PanoramaPage/GridGroup/ChannelItem" + i).gameObject;
            if (itemObj == null)
            {
                continue;
            }
            ChannelListItem item = new ChannelListItem(itemObj);
            channelItemList.Add(item);
        }

        //左边栏-一级栏目
        for (int i = 0; i < 11; i++)
        {
            // Toggle 10 is reserved: Get3DTitleData puts the last channel from the server there
            // instead of at its own index.
            Toggle toggle = transform.Find("PanoramaPage/ToggleGroup/Toggle" + i).gameObject.GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnClickToggle);
            toggleChannel.Add(toggle);
        }
        for (int i = 0; i < 7; i++)
        {
            GameObject itemObj = transform.Find("PanoramaPage/PanHotGroup/PanHotItem" + i).gameObject;
            if (itemObj == null)
            {
                continue;
            }
            HotItem item = new HotItem(itemObj);
            hotItemList.Add(item);
        }

        for (int i = 0; i < 7; i++)
        {
            Toggle toggle = transform.Find("PanoramaPage/ChildGroup/ChildToggle" + i).GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnClickToggleChild);

            toggleChildList.Add(toggle);
        }

        for (int i = 0; i < 10; i++)
        {
            // Button i is labelled by PageManage with page 10*(pageListNumber-1)+i+1.
            Toggle toggle = transform.Find("PanoramaPage/PageGroup1/TogglePageBtn" + i).gameObject.GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnClickPageToggle);
            togglePageBtnList.Add(toggle);
            pageTxtList.Add(toggle.transform.FindChild("Text").GetComponent<Text>());
        }
        pageGroup = transform.Find("PanoramaPage/PageGroup1").gameObject;

        btnPrePage = transform.Find("PanoramaPage/PageGroup1/BtnLeft/Btn").GetComponent<Button>();
        btnPrePage.onClick.AddListener(OnClickPrePage );
        btnNextPage = transform.Find("PanoramaPage/PageGroup1/BtnRight/Btn").GetComponent<Button>();
        btnNextPage.onClick.AddListener(OnClickNextPage);
        pageListNumber = 1;
        toggleGroupChild = transform.Find("PanoramaPage/ChildGroup").GetComponent<ToggleGroup>();
        toggleGroupChild.gameObject.SetActive(true);

        channelObj = transform.Find("PanoramaPage/GridGroup").gameObject;
        channelHotObj = transform.Find("PanoramaPage/PanHotGroup").gameObject;

        toggleGroup = transform.Find("PanoramaPage/ToggleGroup").GetComponent<ToggleGroup>();

        transform.Find("PanoramaPage/PanHotGroup/AllBtn").GetComponent<Button>().onClick.AddListener(OnClickAll);
        transform.Find("PanoramaPage/PanHotGroup/CollectBtn").GetComponent<Button>().onClick.AddListener(OnClickCollect);
        btnBack = transform.Find("PanoramaPage/BtnBack").GetComponent<Button>();
        btnBack.onClick.AddListener(OnClickBtnBack);
        // Starts in the recommendation view; back button, grid, pager and child toggles appear
        // only when GetChannelData runs.
        btnBack.gameObject.SetActive(false);
        channelHotObj.SetActive(true);
        channelObj.SetActive(false);
        pageGroup.SetActive(false);
        toggleGroupChild.gameObject.SetActive(false);

        // Applies the curved-canvas effect to the UI under the world root so this page's new
        // elements bend like the rest; skipped when the component is absent.
        CurvedUI.CurvedUISettings curved = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUI.CurvedUISettings>();
        if (curved != null)
        {
            curved.AddEffectToChildren();
        }

    }
    /// <summary>
    /// Runs on every show: clears isFirstPlay's earlier state, makes escape leave the page and
    /// reloads the recommendations.
    /// </summary>
    public override void Refresh()
    {
        this.isFirstPlay = true;
        InputManager.OnEscapeClick += this.OnClickBack;
        HomeMenuPage.MenuBig();
        RequestChannelHotList();

    }

    public override void Hide()
    {
        // Either escape handler may be subscribed depending on the view, so both are removed;
        // removing a delegate that is not present does nothing.
        InputManager.OnEscapeClick -= this.OnClickBack;
        InputManager.OnEscapeClick -= OnClickBtnBack;
        base.Hide();
    }

    /// <summary>
    /// The response goes to Get3DTitleData, which labels the channel toggles.
    /// </summary>
    private void Request3DTitleList()
    {
        NetworkManager.Instance.Request("https://app.panorama.example" + "/v1/channel/vrchannel",
            null, Get3DTitleData);
    }

    /// <summary>
    /// The response goes to GetChildTitleData for the given channel id.
    /// </summary>
    private void RequestChildTitleList(string id)
    {
        NetworkManager.Instance.Request("https://app.panorama.example" + "/v1" + "/channel/child/" + id
            , null, GetChildTitleData);
    }

    /// <summary>
    /// Requests one page of a category using AppConst.panoPageNumber, not the field, so callers
    /// must store the page in AppConst first. Example: page 3 with pageSize 8 ends the path with
    /// /3/8.
    /// </summary>
    private void RequestChannelList(string channelId)
    {
        // Inside a category list, escape returns to the recommendations instead of leaving the
        // page. The minuses before the plus keep either handler from being added twice.
        InputManager.OnEscapeClick -= OnClickBack;
        InputManager.OnEscapeClick -= OnClickBtnBack;
        InputManager.OnEscapeClick += OnClickBtnBack;
        if (channelId.Length < 0)
        {

            Request3DTitleList();
            return;
        }
        pageNumber = AppConst.panoPageNumber;
        pageListNumber = AppConst.panoPageListNumber;
        // The grid is emptied immediately so old items do not show while the request is pending.
        ClearItems();
        NetworkManager.Instance.Request("https://app.panorama.example" + "/v1" + "/channel/videosets/"
                + channelId + "/" + pageNumber + "/" + pageSize,
                null, GetChannelData);
    }

    private void RequestChannelHotList()
    {
        for (int i = 0; i < hotItemList.Count; i++)
        {
            hotItemList[i].Clear();
        }
        // The response goes to GetChannelHotData.
        NetworkManager.Instance.Request("https://app.panorama.example" + "/v1" + "/recommend/unity-vr",
                null, GetChannelHotData);
    }

    /// <summary>
    /// Switches from recommendations to the list view, then rebuilds the pager and fills the grid
    /// slots in order.
    /// </summary>
    private void GetChannelData(string data)
    {
        isFirstPlay = false;
        channelHotObj.SetActive(false);
        channelObj.SetActive(true);

        pageGroup.SetActive(true);
        btnBack.gameObject.SetActive(true);
        toggleGroupChild.gameObject.SetActive(true);
        PanoramaData urlData = JsonUtility.FromJson<PanoramaData>(data);
        DetailModel[] models = urlData.data;

        //计算总页码
        page = (int)System.Math.Ceiling(urlData.total / 8.0);
        pageListSize = (int)System.Math.Ceiling(page / 10.0);
        PageManage();

        int sizeRefreshCount = pageSize;

        // Slots past the returned items are cleared. With 5 items, slots 5 to 7 are emptied and 0
        // to 4 are filled below. The fill loop expects no more items than grid slots.
        if (models.Length < 8)
        {
            for (int i = 0; i < 8; i++)
            {
                if (i >= models.Length)
                {
                    channelItemList[i].Clear();
                }

            }
        }
        for (int i = 0; i < models.Length; i++)
        {
            channelItemList[i].InitItem(models[i]);
        }
    }

    /// <summary>
    /// Labels toggles 0 to 9 from the channel list. When there is more than one channel, the last
    /// one moves to toggle 10 and its own slot is hidden. Example with 4 channels: toggles 0 to 2
    /// get channels 1 to 3, toggle 3 is hidden, toggle 10 shows channel 4, and toggles 4 to 9 are
    /// hidden. A single channel stays on toggle 0.
    /// </summary>
    private void Get3DTitleData(string data)
    {
        toggleGroup.gameObject.SetActive(true);

        HomeMenuPage.MenuSwitch();
        PanoramaData urlData = JsonUtility.FromJson<PanoramaData>(data);
        channelListData = urlData;
        for (int i = 0; i < toggleChannel.Count - 1; i++)
        {
            if (i < urlData.data.Length)
            {
                if (i == urlData.data.Length - 1 && urlData.data.Length > 1)
                {
                    toggleChannel[i].gameObject.SetActive(false);

                    string id = urlData.data[i].id.ToString();
                    string name = urlData.data[i].name.ToString();
                    name = name.Insert(1, string.Empty);
                    toggleChannel[toggleChannel.Count - 1].gameObject.transform.FindChild("Text").GetComponent<Text>().text = name;
                    // Selects the stored channel again. Changing isOn fires OnClickToggle, which
                    // fetches the children. If the toggle is already on, no change event fires, so
                    // the children are requested directly.
                    if (AppConst.panoID != null && urlData.data[i].id.ToString().Equals(AppConst.panoID))
                    {
                        if (toggleChannel[toggleChannel.Count - 1].isOn)
                        {
                            RequestChildTitleList(AppConst.panoID);
                        }
                        else
                        {
                            toggleChannel[toggleChannel.Count - 1].isOn = !toggleChannel[toggleChannel.Count - 1].isOn;
                        }
                    }
                }
                else
                {
                    string id = urlData.data[i].id.ToString();
                    string name = urlData.data[i].name.ToString();
                    name = name.Insert(1, string.Empty);
                    toggleChannel[i].gameObject.transform.FindChild("Text").GetComponent<Text>().text = name;
                    if (AppConst.panoID!=null && urlData.data[i].id.ToString().Equals(AppConst.panoID))
                    {
                        if (toggleChannel[i].isOn){
                            RequestChildTitleList(AppConst.panoID);
                        }else{
                            toggleChannel[i].isOn=!toggleChannel[i].isOn;
                        }
                    }


                }

            }
            else
            {
                toggleChannel[i].gameObject.SetActive(false);
            }
        }
        // With no stored channel, toggle 0 is flipped; going from off to on fires OnClickToggle
        // for the first channel.
        if (AppConst.panoID == null)
        {
            toggleChannel[0].isOn = !toggleChannel[0].isOn;
        }
        // A stored child means a category list was open, so the stored channel's children are
        // requested to reach it again.
        if (AppConst.panoChildID != null)
        {
            RequestChildTitleList(AppConst.panoID);
        }

    }

    /// <summary>
    /// Fills the 7 child toggles with the same last-slot layout as the channel toggles: the final
    /// child goes on toggle 6 and its own slot is hidden. An empty list hides every child toggle
    /// and selects nothing.
    /// </summary>
    private void GetChildTitleData(string data)
    {
        isFirst = true;
        PanoramaData urlData = JsonUtility.FromJson<PanoramaData>(data);
        childListData = urlData;
        toggleGroupChild.gameObject.SetActive(true);
        if (urlData.data.Length == 0)
        {
            for (int i = 0; i < toggleChildList.Count; i++)
            {
                toggleChildList[i].gameObject.SetActive(false);
            }
            return;
        }

        for (int i = 0; i < toggleChildList.Count - 1; i++)
        {

            if (i < childListData.data.Length)
            {

                toggleChildList[i].gameObject.SetActive(true);
                if (i == childListData.data.Length - 1 && childListData.data.Length > 1)
                {
                    toggleChildList[i].gameObject.SetActive(false);
                    toggleChildList[toggleChildList.Count - 1].gameObject.SetActive(true);
                    string id = childListData.data[i].id.ToString();
                    string name = childListData.data[i].name.ToString();
                    toggleChildList[toggleChildList.Count - 1].gameObject.transform.FindChild("Text").GetComponent<Text>().text = name;
                    if (AppConst.panoChildID != null && childListData.data[i].id.ToString().Equals(AppConst.panoChildID))
                    {
                        // Index of the stored page within its group of ten. Example: page 13 in
                        // group 2 gives 13 - 10 - 1 = 2, the third button. pageNumber is set first
                        // so the click this flip fires matches the current page and sends no
                        // request.
                        int toggleNum=AppConst.panoPageNumber-10*(AppConst.panoPageListNumber-1)-1;
                        pageNumber = AppConst.panoPageNumber;
                        pageListNumber = AppConst.panoPageListNumber;
                        togglePageBtnList[toggleNum].isOn = !togglePageBtnList[toggleNum].isOn;
                        togglePageBtnList[0].isOn = false;
                        // Same as the channel case: an already-on toggle fires no event, so the
                        // list is requested directly; otherwise turning it on fires
                        // OnClickToggleChild.
                        if (toggleChildList[toggleChildList.Count - 1].isOn)
                        {
                            RequestChannelList(AppConst.panoChildID);
                        }
                        else
                        {
                            toggleChildList[toggleChildList.Count - 1].isOn = !toggleChildList[toggleChildList.Count - 1].isOn;
                        }

                    }
                }
                else
                {
                    string id = childListData.data[i].id.ToString();
                    string name = childListData.data[i].name.ToString();
                    toggleChildList[i].gameObject.transform.FindChild("Text").GetComponent<Text>().text = name;
                    if (AppConst.panoChildID != null && childListData.data[i].id.ToString().Equals(AppConst.panoChildID))
                    {
                        int toggleNum=AppConst.panoPageNumber-10*(AppConst.panoPageListNumber-1)-1;
                        pageNumber = AppConst.panoPageNumber;
                        pageListNumber = AppConst.panoPageListNumber;
                        togglePageBtnList[toggleNum].isOn = !togglePageBtnList[toggleNum].isOn;
                        togglePageBtnList[0].isOn = false;
                        if (toggleChildList[i].isOn)
                        {
                            RequestChannelList(AppConst.panoChildID);
                        }
                        else
                        {
                            toggleChildList[i].isOn = !toggleChildList[i].isOn;
                        }

                    }
                }

            }
            else
            {
                toggleChildList[i].gameObject.SetActive(false);
            }
        }




        // With no stored child, the first child toggle is flipped so the first category opens.
        if (AppConst.panoChildID == null)
        {
            toggleChildList[0].isOn = !toggleChildList[0].isOn;
        }

    }

    /// <summary>
    /// A stored child id skips the recommendations and goes through OnClickAll, so the channel,
    /// child and page that were open are selected again.
    /// </summary>
    private void GetChannelHotData(string data)
    {
        if(AppConst.panoChildID!=null){
            OnClickAll();
            return;
        }
        RecommandData urlData = JsonUtility.FromJson<RecommandData>(data);
        HotModel hotData = urlData.data;
        Resource[] resource = hotData.resources;

        channelHotObj.SetActive(true);
        channelObj.SetActive(false);
        toggleGroup.gameObject.SetActive(false);
        pageGroup.SetActive(false);
        btnBack.gameObject.SetActive(false);
        toggleGroupChild.gameObject.SetActive(false);

        // fillCount is the smaller of slots and resources. Example: 7 slots and 4 resources clears
        // all 7, then fills 4. With more resources than slots, the extra resources are not shown.
        int fillCount;
        if (hotItemList.Count >= resource.Length)
        {
            fillCount = resource.Length;
            for (int i = 0; i < hotItemList.Count; i++)
            {
                hotItemList[i].Clear();
            }

        }
        else {
            fillCount = hotItemList.Count;
        }
        for (int i = 0; i < fillCount; i++)
        {
            hotItemList[i].InitItem(resource[i]);

        }

    }

    /// <summary>
    /// Ignores off events from the toggle being left. It then finds the child of the toggle group
    /// that is on, assuming children are in the same order as toggleChannel.
    /// </summary>
    private void OnClickToggle(bool toggle)
    {

        if (!toggle)
        {
            return;
        }
        for (int i = 0; i < toggleGroup.transform.childCount; i++)
        {
            if (toggleGroup.transform.GetChild(i).GetComponent<Toggle>().isOn)
            {
                // isFirst is false until a child list arrives. During the first selection the
                // stored child id survives, so GetChildTitleData can select it again.
                if (isFirst)
                {
                    AppConst.panoChildID = null;
                }
                pageNumber = 1;
                pageListNumber = 1;
                if (!isFirstPlay)
                {
                    AppConst.panoPageListNumber = 1;
                    AppConst.panoPageNumber = 1;
                }
                // The last toggle holds the last channel in the list, not the channel at index 10.
                if (i == toggleChannel.Count - 1)
                {

                    LogUtil.Log(i);
                    caId = channelListData.data[channelListData.data.Length - 1].id.ToString();
                    RequestChildTitleList(caId);
                    AppConst.panoID=caId;
                }
                else
                {
                    caId = channelListData.data[i].id.ToString();
                    LogUtil.Log(caId);
                    RequestChildTitleList(caId);
                    AppConst.panoID=caId;
                }
            }

        }
    }

    /// <summary>
    /// Pager children are the left button, the ten page toggles and the right button. Child i (1 to
    /// 10) is page button i-1 and means page i + 10*(pageListNumber-1). Example: child 3 in group 2
    /// is page 13.
    /// </summary>
    private void OnClickPageToggle(bool toggle)
    {
        if (!toggle)
        {
            return;
        }
        for (int i = 1; i < pageGroup.transform.childCount-1; i++)
        {
            if (pageGroup.transform.GetChild(i).GetComponent<Toggle>().isOn)
            {
                
                // Choosing the page already shown sends nothing. This also keeps pager changes
                // made during selection from sending a second request.
                if (pageNumber == i + (pageListNumber - 1) * 10)
                {
                    return;
                }
                pageNumber = i + (pageListNumber - 1) * 10;
                AppConst.panoPageNumber = pageNumber;
                AppConst.panoPageListNumber = pageListNumber;
                RequestChannelList(caId);
            }
        }
    }

    /// <summary>
    /// Opens the selected child category at its first page and resets the pager highlight to button
    /// 0.
    /// </summary>
    private void OnClickToggleChild(bool toggle)
    {

        if (!toggle)
        {
            return;
        }
        for (int i = 0; i < toggleGroupChild.transform.childCount; i++)
        {
            if (toggleGroupChild.transform.GetChild(i).GetComponent<Toggle>().isOn)
            {

                pageNumber = 1;
                pageListNumber = 1;
                // During the first selection the AppConst pages are kept. RequestChannelList reads
                // them, so the stored page is fetched even though the fields were just reset to 1.
                if (!isFirstPlay)
                {
                    AppConst.panoPageListNumber = 1;
                    AppConst.panoPageNumber = 1;
                }
                // Turning button 0 on fires OnClickPageToggle, but with group 1 and page 1 it
                // matches the current page and returns without a request.
                for (int j = 0; j < togglePageBtnList.Count; j++)
                {
                    if (j > 0)
                    {
                        togglePageBtnList[j].isOn = false;
                    }
                    else
                    {
                        togglePageBtnList[j].isOn = true;
                    }
                }
                // The last child toggle holds the last child in the list.
                if (i == toggleChildList.Count - 1)
                {

                    LogUtil.Log(i);
                    caId = childListData.data[childListData.data.Length - 1].id.ToString();
                    AppConst.panoChildID = caId;
                    RequestChannelList(caId);
                    togglePageBtnList[0].isOn = true;

                }
                else
                {
                    LogUtil.Log("++++++to" + i);
                    caId = childListData.data[i].id.ToString();
                    LogUtil.Log(caId);
                    AppConst.panoChildID = caId;
                    RequestChannelList(caId);
                    togglePageBtnList[0].isOn = true;
                }
            }

        }
    }

    private void ClearItems()
    {
        for (int i = 0; i < channelItemList.Count; i++)
        {
            channelItemList[i].Clear();
        }
    }


    /// <summary>
    /// Moves back one group, never below 1. It then flips button 0, which, when the flip turns it
    /// on, requests the group's first page (group 2 gives page 11).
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
    /// Greys out and blocks the arrows at the ends and shows only buttons for pages that exist.
    /// Example: 13 pages in group 2 shows buttons 0 to 2 labelled 11, 12 and 13.
    /// </summary>
    private void PageManage()
    {
        if (pageListNumber > 1)
        {
            this.btnPrePage.enabled = true;
        }
        else
        {
            this.btnPrePage.enabled = false;
        }
        LogUtil.Log("+++++++pageListNumber" + pageListNumber);
        for (int i = 0; i < 10; i++)
        {
            // Zero-based page index of button i in this group, compared with the last index
            // page-1.
            if (i + 10 * (pageListNumber - 1) <= page - 1)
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
            this.btnPrePage.gameObject.GetComponent<Image>().color = Color.white;
            this.btnPrePage.gameObject.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            this.btnPrePage.gameObject.GetComponent<Image>().color = Color.gray;
            this.btnPrePage.gameObject.GetComponent<Image>().raycastTarget = false;
        }
        if (pageListNumber < pageListSize)
        {
            this.btnNextPage.enabled = true;
            this.btnNextPage.gameObject.GetComponent<Image>().color = Color.white;
            this.btnNextPage.gameObject.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            this.btnNextPage.enabled = false;
            this.btnNextPage.gameObject.GetComponent<Image>().color = Color.gray;
            this.btnNextPage.gameObject.GetComponent<Image>().raycastTarget = false;
        }
    }

    /// <summary>
    /// No upper check here; PageManage disables this button once pageListNumber reaches
    /// pageListSize.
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
    /// Leaves the panorama browser: empties the grid, closes this page, collects garbage and loads
    /// the Start scene.
    /// </summary>
    private void OnClickBack()
    {
        ClearItems();
        UIManager.ClosePage<PanoramaPage>();
        System.GC.Collect();
        SceneController.LoadScene("Start");
    }

    /// <summary>
    /// Returns from a list to the recommendations and puts escape back on leaving the page.
    /// Clearing the stored ids and isFirst means the next visit starts fresh.
    /// </summary>
    private void OnClickBtnBack()
    {
        InputManager.OnEscapeClick += OnClickBack;
        InputManager.OnEscapeClick -= OnClickBtnBack;
        HomeMenuPage.MenuBig();
        AppConst.panoID = null;
        AppConst.panoChildID = null;
        isFirst = false;
        RequestChannelHotList();

    }

    /// <summary>
    /// Opens category browsing; the channel response then selects a channel.
    /// </summary>
    private void OnClickAll()
    {

        HomeMenuPage.MenuSwitch();
        Request3DTitleList();

    }



    /// <summary>
    /// Clears the stored channel and child before showing the collection page, so they are not
    /// selected again later.
    /// </summary>
    private void OnClickCollect()
    {
        AppConst.panoID = null;
        AppConst.panoChildID = null;
        UIManager.ShowPage<Collectpage>();
    }


}
