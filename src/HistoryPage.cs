/*
 * Shows the device's watch history as numbered pages of eight items, reusing the PanoramaPage
 * prefab. Awake wires eight item slots, ten page toggles, previous and next buttons and Back.
 * Refresh resets to page 1 and reloads the history JSON. From it GetHistoryData derives the page
 * count and the ten-page-group count, updates the toggles through PageManage and fills the current
 * page's slots. Choosing a toggle sets pageNumber and reloads, the previous and next buttons move
 * between groups of ten and flip the first toggle, and Back clears the slots and closes the page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Galrinex.VrPlayer;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using CurvedUI;
using Galrinex.VrPlayer.Device;


public class HistoryPage : UIPage
{
    #region 全局变量

    private Text txtPage;
    private string caId;
    /// <summary>
    /// Current page, counted from 1; records from (pageNumber - 1) * pageSize onward are shown.
    /// </summary>
    private int pageNumber;
    private Button btnPrePage;
    private Button btnNextPage;

    public static string titleName;
    private Text txtPageName; //专辑名称

    /// <summary>
    /// Group of ten pages currently shown on the toggles, counted from 1; pageListSize is the
    /// number of such groups.
    /// </summary>
    private int pageListNumber;
    private int pageListSize;
    /// <summary>
    /// Slots per page; the lists below are indexed by slot, so the prefab must have ChannelItem0 to
    /// ChannelItem7.
    /// </summary>
    private int pageSize = 8;
    private int maxPageCount = int.MaxValue;
    private GameObject pageGroup;

    private List<CollectItem> channelItemList = new List<CollectItem>();

    private List<Button> btnEntry = new List<Button>(); //进入频道按钮
    private List<RawImage> imgChannel = new List<RawImage>(); //频道图片
    private List<Text> txtName = new List<Text>(); //频道、广告、综艺名称

    /// <summary>
    /// Ten page toggles; pageTxtList holds each toggle's label at the same index.
    /// </summary>
    private List<Toggle> togglePageBtnList = new List<Toggle>();
    private List<Text> pageTxtList = new List<Text>();
    #endregion

    #region UIPage

    public HistoryPage() : base(UIType.Root3D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/PanoramaPage";
    }

    public override void Awake(GameObject go)
    {
        PageNumber = 1;

        for (int i = 0; i < pageSize; i++)
        {
            GameObject item = transform.Find("PanoramaPage/GridGroup/ChannelItem" + i).gameObject;
            if (item == null)
                continue;
            CollectItem channelItem = new CollectItem(item);
            channelItemList.Add(channelItem);
        }

        // Reads each slot's name text, image and entry button into lists parallel to
        // channelItemList, which must hold all eight slots.
        for (int i = 0; i < pageSize; i++)
        {
            txtName.Add(channelItemList[i].ItemObj.transform.FindChild("TxtName").gameObject.GetComponent<Text>());
            imgChannel.Add(channelItemList[i].ItemObj.transform.FindChild("ImgChannel").gameObject.GetComponent<RawImage>());
            btnEntry.Add(channelItemList[i].ItemObj.transform.FindChild("BtnEntry").gameObject.GetComponent<Button>());
        }

        transform.Find("PanoramaPage/ToggleGroup").gameObject.SetActive(false); //频道类别
        transform.Find("PanoramaPage/Title").gameObject.SetActive(true);

        txtPageName = transform.Find("PanoramaPage/Title/Text").GetComponent<Text>();
        txtPageName.text = "观 看 历 史"; //设置title名字

        for (int i = 0; i < 10; i++)
        {
            Toggle togglePage = transform.Find("PanoramaPage/PageGroup1/TogglePageBtn" + i).gameObject.GetComponent<Toggle>();
            togglePage.onValueChanged.AddListener(OnClickPageToggle);
            togglePageBtnList.Add(togglePage);
            pageTxtList.Add(togglePage.transform.FindChild("Text").GetComponent<Text>());

        }

        pageGroup = transform.Find("PanoramaPage/PageGroup1").gameObject;
        btnPrePage = transform.Find("PanoramaPage/PageGroup1/BtnLeft/Btn").GetComponent<Button>(); //上一页
        btnPrePage.onClick.AddListener(OnClickPrePage);
        btnNextPage = transform.Find("PanoramaPage/PageGroup1/BtnRight/Btn").GetComponent<Button>(); //下一页
        btnNextPage.onClick.AddListener(OnClickNextPage);

        pageListNumber = 1;
        transform.Find("PanoramaPage/BtnBack").gameObject.SetActive(true);
        transform.Find("PanoramaPage/BtnBack").GetComponent<Button>().onClick.AddListener(OnClickBack);
        transform.Find("PanoramaPage/GridGroup").gameObject.SetActive(true); // 频道列表
        transform.Find("PanoramaPage/PanHotGroup").gameObject.SetActive(false); //精选列表控件
        // Curved UI effects are applied only after every control has been set up.
        CurvedUISettings curvedSettings = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUISettings>();
        if (curvedSettings != null)
        {
            curvedSettings.AddEffectToChildren();
        }
    }

    public override void Refresh()
    {
        PageNumber = 1;
        pageListNumber = 1;
        // Subscribed on every Refresh and removed in Hide, so each showing adds one handler.
        InputManager.OnEscapeClick += OnClickBack;

        RequestWatchHistory();

        //默认选中
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }

    private void RequestWatchHistory()
    {
        // All slots are cleared first; an empty history string leaves them empty and the page
        // controls unchanged.
        for (int i = 0; i < pageSize; i++)
        {
            channelItemList[i].Clear();
        }
        string historyData = BaseDevice.GetDevice().GetWatchHistory();
        if (historyData.Length > 0)
        {
            GetHistoryData(historyData);
        }
        
    }

    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnClickBack;
        base.Hide();
    }

    private void GetHistoryData(string historyData)
    {
        LogUtil.Log("++++++++++++++++++++++++++Collectdata" + historyData);
        LocalRecordData watchHistoryData = JsonUtility.FromJson<LocalRecordData>(historyData);
        LogUtil.Log("++++++++++++++++++++++++++pageNumberCollect" + pageNumber);

        //页数
        page = (int)Math.Ceiling(watchHistoryData.data.Length / (double)pageSize);
        LogUtil.Log("++++++++++++++++++++++++++page" + page);

        // Both counts are rounded up: 21 records make 3 pages in 1 group, and 85 records make 11
        // pages in 2 groups.
        pageListSize = (int)Math.Ceiling(page / 10.0);
        LogUtil.Log("++++++++++++++++++++++++++pageListSize" + pageListSize);

        PageManage();

        int channelCount = 0;

        // The records left from this page's start decide the slot count. With 21 records on page
        // 3, 21 - 16 = 5 are shown, and slots 5 to 7 are emptied, disabled and stop taking events.
        if ((watchHistoryData.data.Length - (pageNumber - 1) * pageSize) > pageSize) {
            channelCount = pageSize;
        }
        else {
            channelCount = watchHistoryData.data.Length - (pageNumber - 1) * pageSize;
            for (int i = 0; i < pageSize; i++) {
                if (i >= channelCount) {
                    txtName[i].text = null;
                    btnEntry[i].enabled = false;
                    channelItemList[i].Clear();
                    channelItemList[i].ItemObj.GetComponent<EventTrigger>().enabled = false;
                }
            }
        }
        // Slot i shows record i + 8 * (pageNumber - 1), so slot 0 of page 2 is record 8; old click
        // listeners are removed before InitItem fills the slot.
        for (int i = 0; i < channelCount; i++) {
            channelItemList[i].ItemObj.GetComponent<EventTrigger>().enabled = true;
            btnEntry[i].onClick.RemoveAllListeners();
            channelItemList[i].InitItem(watchHistoryData.data[i + pageSize * (pageNumber - 1)]);
        }
    }
    private int page;

    private int PageNumber
    {
        get { return pageNumber; }
        set
        {
            // Values of zero or below are ignored.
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
    #endregion

    #region private

    private void SetPageNumber(int num)
    {
        txtPage.text = num.ToString();
    }

    private void ClearItems()
    {
        for (int i = 0; i < channelItemList.Count; ++i)
        {
            channelItemList[i].Clear();
        }
    }
    private void OnClickPageToggle(bool toggle)
    {
        if (!toggle) return;
        // Child i of the page group maps to page i + 10 * (pageListNumber - 1), starting from
        // child 1 and stopping before the last child; in group 2, child 3 is page 13.
        for (int i = 1; i < pageGroup.transform.childCount - 1; i++)
        {
            if (!pageGroup.transform.GetChild(i).GetComponent<Toggle>().isOn)
                continue;
            int index = i;
            // Choosing the page already shown returns without reloading.
            if (pageNumber == i + (pageListNumber - 1) * 10)
            {
                return;
            }
            // The field is set directly, bypassing the PageNumber property, before the history is
            // reloaded for the new page.
            pageNumber = i + (pageListNumber - 1) * 10;
            RequestWatchHistory();
        }
    }

    /// <summary>
    /// Moves to the previous group of ten, never below 1, and leaves pageNumber unchanged. Toggle 0
    /// is then inverted rather than set, so its change event fires either way; OnClickPageToggle
    /// acts only when it turns on.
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
        //选中
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }

    /// <summary>
    /// 分页管理
    /// </summary>
    private void PageManage()
    {
        //上一页
        btnPrePage.enabled = pageListNumber > 1;
        LogUtil.Log("+++++++pageListNumber" + pageListNumber);
        for (int i= 0; i < 10; i++)
        {
            // A toggle shows only if its page exists: with 13 pages in group 2, toggles 0 to 2
            // show 11, 12 and 13, and the rest are hidden.
            if (i + 10 * (pageListNumber - 1) <= page - 1)
            {
                togglePageBtnList[i].gameObject.SetActive(true);
                pageTxtList[i].text = ((i + 10 * (pageListNumber - 1)) + 1).ToString();
            }
            else
            {
                togglePageBtnList[i].gameObject.SetActive(false);
            }
        }
        // In the first group the previous button is greyed out and stops receiving raycasts.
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
        //下一页
        if (pageListNumber < pageListSize)
        {
            // The next button stays usable only while a later group exists.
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

    private void OnClickNextPage()
    {
        // There is no upper bound here; it relies on PageManage having disabled the next button in
        // the last group.
        pageListNumber++;
        LogUtil.Log("+++++page" + page);
        LogUtil.Log("+++++pageListNumber" + pageListNumber);
        PageManage();
        //选中
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }

    private void OnClickBack()
    {
        // Slots are cleared before the page is closed.
        ClearItems();
        UIManager.ClosePage();
    }
    #endregion
}
