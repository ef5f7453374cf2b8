/*
 * Shows the user's collected items as a paged grid of eight slots, with the page numbers grouped
 * ten at a time under numbered toggles. Each load reads the collection string from the device and
 * parses it with JsonUtility. It then recomputes the page counts, redraws the toggle strip through
 * PageManage and fills the slots for the current pageNumber. Refresh depends on the slot and
 * toggle lists that Awake builds, so Awake must run first. Refresh subscribes to the escape key
 * and Hide removes that handler. Page toggles, the previous/next buttons and Refresh all lead back
 * to RequestCollectRecommend, which reads the data from the device again each time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer.Model;
using System;

public class Collectpage : UIPage
{

    public static string titleName;

    /// <summary>
    /// Values of zero or below are ignored, so the current page stays 1-based.
    /// </summary>
    private int PageNumber
    {
        get { return pageNumber; }

        set
        {
            if (value > 0)
            {
                pageNumber = value;
                if (pageNumber != value)
                    SetPageNumber(value);
            }
        }

    }

    private Text txtPage;

    private string caId;
    private Button btnPrePage;
    private Button btnNextPage;
    private Text txtPageName;
    /// <summary>
    /// One-based index of the visible group of ten page toggles; group 2 covers pages 11 to 20.
    /// </summary>
    private int pageListNumber = 0;
    /// <summary>
    /// Number of ten-page groups, computed in GetCollectData.
    /// </summary>
    private int pageListSize = 0;
    private GameObject pageGroup;

    /// <summary>
    /// Total page count for the loaded collection, computed in GetCollectData.
    /// </summary>
    private int page = 0;
    private int pageNumber = 0;

    /// <summary>
    /// Slot count per page; Awake looks up this many ChannelItem objects, and all paging arithmetic
    /// divides by it.
    /// </summary>
    private int pageSize = 8;
    private int maxPageCount = int.MaxValue;//最大页数
    private List<CollectItem> channelItemList = new List<CollectItem>();

    /// <summary>
    /// These three lists run parallel to channelItemList, so index i in each refers to the same
    /// grid slot.
    /// </summary>
    private List<Button> btnEntry = new List<Button>();
    private List<RawImage> imgChannel = new List<RawImage>();
    private List<Text> txtName = new List<Text>();
    private List<Toggle> togglePageBtnList = new List<Toggle>();
    private List<Text> pageTxtList = new List<Text>();

    /// <summary>
    /// Reuses the panorama prefab; Awake hides the parts this page does not use and turns on the
    /// title and grid.
    /// </summary>
    public Collectpage() : base(UIType.Root3D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/PanoramaPage";
    }

    public override void Awake(GameObject go)
    {
        PageNumber = 1;

        for (int i = 0; i < pageSize; i++)//添加每页视频条目
        {

            GameObject itemObj = transform.Find("PanoramaPage/GridGroup/ChannelItem" + i).gameObject;
            if (itemObj == null)
                continue;
            var item = new CollectItem(itemObj);
            channelItemList.Add(item);

        }


        // Indexes channelItemList directly, so all eight ChannelItem objects must have been found
        // in the loop above.
        for (int i = 0; i < pageSize; i++)
        {

            txtName.Add(channelItemList[i].ItemObj.transform.FindChild("TxtName").gameObject.GetComponent<Text>());
            imgChannel.Add(channelItemList[i].ItemObj.transform.FindChild("ImgChannel").gameObject.GetComponent<RawImage>());
            btnEntry.Add(channelItemList[i].ItemObj.transform.FindChild("BtnEntry").gameObject.GetComponent<Button>());

        }
        transform.Find("PanoramaPage/ToggleGroup").gameObject.SetActive(false);
        transform.Find("PanoramaPage/Title").gameObject.SetActive(true);
        txtPageName = transform.Find("PanoramaPage/Title/Text").GetComponent<Text>();
        txtPageName.text = "我 的 收 藏";

        // The ten toggles share one handler, which finds the selected toggle by its position among
        // pageGroup's children.
        for (int i = 0; i < 10; i++)//添加每页页码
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
        transform.Find("PanoramaPage/BtnBack").gameObject.SetActive(true);
        transform.Find("PanoramaPage/BtnBack").GetComponent<Button>().onClick.AddListener(OnClickBack);
        transform.Find("PanoramaPage/GridGroup").gameObject.SetActive(true);
        transform.Find("PanoramaPage/PanHotGroup").gameObject.SetActive(false);

        // Gives the newly built children the curved-screen effect when the world root carries
        // CurvedUI settings.
        CurvedUI.CurvedUISettings curve_ui = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUI.CurvedUISettings>();

        if (curve_ui != null) curve_ui.AddEffectToChildren();


    }
    public override void Refresh()
    {
        PageNumber = 1;
        pageListNumber = 1;
        // Each Refresh adds this handler and Hide removes it; an extra Refresh without a matching
        // Hide leaves a second subscription that runs OnClickBack twice per escape.
        InputManager.OnEscapeClick += OnClickBack;

        RequestCollectRecommend();
        // Flipping toggle 0 raises onValueChanged; only when the new value is true does
        // OnClickPageToggle load the page of the toggle that is on.
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;




    }
    /// <summary>
    /// Blanks every slot before reading; if the device returns an empty string the grid stays empty
    /// and the paging controls are not updated.
    /// </summary>
    private void RequestCollectRecommend()
    {
        for (int i = 0; i < pageSize; i++)
        { channelItemList[i].Clear(); }
        string Collectdata = BaseDevice.GetDevice().GetMyCollect();
        if (Collectdata.Length > 0)
        {

            GetCollectData(Collectdata);
        }
    }
    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnClickBack;
        base.Hide();
    }
    private void GetCollectData(string Collectdata)
    {
        LogUtil.Log("++++++++++++++++++++++++++Collectdata" + Collectdata);
        LocalRecordData localRecord = JsonUtility.FromJson<LocalRecordData>(Collectdata);
        LogUtil.Log("   ++++++++++++++++++++++++++pageNumberCollect" + pageNumber);
        // Example: 19 records give page = ceil(19/8) = 3 and pageListSize = ceil(3/10) = 1.
        page = (int)Math.Ceiling(localRecord.data.Length / (double)pageSize);
        LogUtil.Log("++++++++++++++++++++++++++page" + page);
        pageListSize = (int)Math.Ceiling(page / 10.0);
        LogUtil.Log("++++++++++++++++++++++++++pageListSize" + pageListSize);
        PageManage();
        int itemCount = 0;
        // Records left from this page onward decide how many slots to fill. With 19 records, page
        // 2 has 11 left, so all 8 slots are filled. Page 3 has 3 left, so slots 3 to 7 are blanked
        // below. Exactly 8 left also takes the else branch, but it blanks no slots.
        if (localRecord.data.Length - (pageNumber - 1) * pageSize > pageSize)
        {
            itemCount = pageSize;

        }
        else
        {
            itemCount = localRecord.data.Length - (pageNumber - 1) * pageSize;
            for (int i = 0; i < pageSize; i++)
            {
                LogUtil.Log("++++++++++++++++++++++++++1con" + i);
                // Slots past the last record lose their name and their click handling, so no empty
                // slot can be opened.
                if (i >= itemCount)
                {
                    txtName[i].text = null;
                    btnEntry[i].enabled = false;
                    channelItemList[i].ItemObj.GetComponent<EventTrigger>().enabled = false;
                    channelItemList[i].Clear();
                }
            }
        }


        for (int i = 0; i < itemCount; i++)
        {
            LogUtil.Log("++++++++++++++++++++++++++2con" + i);

            // Turns the slot's EventTrigger back on, because an earlier short page may have
            // switched it off.
            channelItemList[i].ItemObj.GetComponent<EventTrigger>().enabled = true;
            btnEntry[i].onClick.RemoveAllListeners();
            // Maps the slot to its record by its absolute position: slot i on page p reads data[i
            // + 8*(p-1)].
            channelItemList[i].InitItem(localRecord.data[i + pageSize * (pageNumber - 1)]);


        }

    }
    private void SetPageNumber(int num)
    {
        txtPage.text = num.ToString();
    }
    /// <summary>
    /// 清理item UI，防止多余的item出现
    /// </summary>
    private void ClearItems()
    {
        for (int i = 0; i < channelItemList.Count; i++)
        {
            channelItemList[i].Clear();
        }

    }

    /// <summary>
    /// Ignores the false events that toggles raise when they switch off, so each change of
    /// selection loads only once.
    /// </summary>
    private void OnClickPageToggle(bool toggle)
    {

        if (toggle == false) return;

        // Skips the first and the last child of pageGroup, so child i maps to page i +
        // 10*(pageListNumber-1). Example: in group 2, child 3 is page 13, matching the label
        // PageManage gives togglePageBtnList[2].
        for (int i = 1; i < pageGroup.transform.childCount - 1; i++)
        {
            if (pageGroup.transform.GetChild(i).GetComponent<Toggle>().isOn == true)
            {
                // Selecting the page already shown does not reload it; a new page is written to
                // the field directly, bypassing the PageNumber setter.
                if (pageNumber == i + (pageListNumber - 1) * 10) { return; }

                pageNumber = i + (pageListNumber - 1) * 10;
                RequestCollectRecommend();
            }
        }
    }
    private void OnClickPrePage()
    {

        // Stops at the first group; PageManage then greys out the previous button.
        if (pageListNumber > 1)
        {
            pageListNumber--;
        }

        LogUtil.Log("+++++page" + page);
        LogUtil.Log("+++++pageListNumber" + pageListNumber);
        PageManage();
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;

    }

    #region 显示翻页按钮
    private void PageManage()
    {
        btnPrePage.enabled = (pageListNumber > 1);
        LogUtil.Log("+++++++pageListNumber" + pageListNumber);
        for (int i = 0; i < 10; i++)
        {
            LogUtil.Log("++++++++++++++++++++++++++pageListNumber" + i);
            // Shows a toggle only if its absolute page index exists. Example: with 13 pages in
            // group 2, toggles 0 to 2 are shown and labelled 11 to 13.
            if ((i + 10 * (pageListNumber - 1)) <= (page - 1))
            {
                togglePageBtnList[i].gameObject.SetActive(true);
                pageTxtList[i].text = (i + 10 * (pageListNumber - 1) + 1).ToString();
            }
            else
            {
                togglePageBtnList[i].gameObject.SetActive(false);
            }
        }
        // Besides enabling or disabling the button, the image colour and raycastTarget are
        // switched so that a disabled arrow also looks inactive and takes no pointer hits.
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

    private void OnClickNextPage()
    {


        // Has no upper bound of its own; PageManage disables the next button once pageListNumber
        // reaches pageListSize.
        pageListNumber++;

        LogUtil.Log("+++++page" + page);
        LogUtil.Log("+++++pageListNumber" + pageListNumber);
        PageManage();
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;


    }

    #endregion
    /// <summary>
    /// Clears the slots before closing, so the page shows no stale items when it is opened again.
    /// </summary>
    private void OnClickBack()
    {
        ClearItems();
        UIManager.ClosePage();
    }
}
