/*
 * Shows a paged 3D grid of brand entries. Refresh hooks the escape key and requests the full list,
 * and GetBrandData splits the returned array into pages of 8 shown in eight grid slots. Page
 * toggles come in groups of 10: pageListNumber picks the group and pageNumber the page, so page =
 * toggle + (group - 1) * 10. The chosen page and group are stored in AppConst.BrandNumber and
 * BrandListNumber, and GetBrandData restores both from there before filling the grid. PageManage
 * redraws the toggles and arrow buttons from page, pageListSize and pageListNumber.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Galrinex;
using PathologicalGames;
using UnityEngine.Events;
using Galrinex.VrPlayer.Model;
using System.Diagnostics;
using Galrinex.VrPlayer.Internal;
using Debug = UnityEngine.Debug;

public class BrandPage : UIPage
{
    private Text txtPage;

    private Button btnPrePage;
    private Button btnNextPage;

    private int spe;
    private int a;

    private int maxPageCount = int.MaxValue;

    /// <summary>
    /// 1-based index of the current group of ten page toggles, moved by the arrow buttons.
    /// </summary>
    private int pageListNumber;
    /// <summary>
    /// Number of toggle groups, ceil(page / 10), recomputed from each response.
    /// </summary>
    private int pageListSize;

    private List<GameObject> specialItemList = new List<GameObject>();
    private List<GameObject> spePanItemList = new List<GameObject>();
    private GameObject pageGroup;

    string encryptToken = string.Empty;
    private List<ChannelListItem> itemList = new List<ChannelListItem>();
    private List<SpecialItem> speItemList = new List<SpecialItem>();
    private List<Button> btnEntry = new List<Button>();
    private List<Button> pinpaibtnEntry = new List<Button>();
    private List<Button> btnListEntryList = new List<Button>();
    private List<RawImage> imgChannel = new List<RawImage>();
    private List<Text> txtName = new List<Text>();
    private List<GameObject> img = new List<GameObject>();
    private List<Text> speNameTxt = new List<Text>();
    /// <summary>
    /// Total page count, ceil(number of brands / 8); 20 brands give 3.
    /// </summary>
    private int page;
    /// <summary>
    /// 1-based page being shown; grid slot i shows brand i + 8 * (pageNumber - 1).
    /// </summary>
    private int pageNumber;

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

    private List<Toggle> togglePageBtnList = new List<Toggle>();
    private List<Text> pageTxtList = new List<Text>(); 
    /// <summary>
    /// Registers as a 3D root page that hides other pages, with its prefab path.
    /// </summary>
    public BrandPage() : base(UIType.Root3D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/BrandPage";
    }

    public override void Awake(GameObject go)
    {
        PageNumber = 1;
        // Collects the ten page toggles in order, so togglePageBtnList[i] and pageTxtList[i]
        // always refer to toggle slot i; each toggle reports to OnClickPageToggle.
        for (int i = 0; i < 10; i++)
        {
            Toggle toggle = transform.Find("SpecialPanel/PageGroup1/TogglePageBtn" + i).gameObject.GetComponent<Toggle>();

            toggle.onValueChanged.AddListener(OnClickPageToggle);
            togglePageBtnList.Add(toggle);
            pageTxtList.Add(toggle.transform.FindChild("Text").GetComponent<Text>());

        }

        pageGroup = transform.Find("SpecialPanel/PageGroup1").gameObject;
        btnPrePage = transform.Find("SpecialPanel/PageGroup1/BtnLeft/Btn").GetComponent<Button>();
        btnPrePage.onClick.AddListener(OnClickPrePage);
        btnNextPage = transform.Find("SpecialPanel/PageGroup1/BtnRight/Btn").GetComponent<Button>();
        btnNextPage.onClick.AddListener(OnClickNextPage);
        pageListNumber = 1;
        // Grid slots 0 to 7: the outer SpecialItem drives the brand display, and its
        // SpecialListItem child is wrapped as a ChannelListItem in the next loop.
        for (int i = 0; i < 8; i++)
        {
            GameObject specialItem = transform.Find("SpecialPanel/GridGroup/SpecialItem" + i).gameObject;
            specialItemList.Add(specialItem);
            if (specialItem == null)
            {
                continue;
            }

            SpecialItem item = new SpecialItem(specialItem);
            speItemList.Add(item);
        }

        for (int i = 0; i < 8; i++)
        {
            GameObject spec = specialItemList[i].transform.FindChild("SpecialListItem").gameObject;
            spePanItemList.Add(spec);
            if (spec == null)
            {
                continue;
            }
            ChannelListItem item = new ChannelListItem(spec);
            itemList.Add(item);
        }

        // Caches per-slot widgets by index, so slot i of every list refers to the same grid cell.
        for (int i = 0; i < 8; i++)
        {
            imgChannel.Add(spePanItemList[i].transform.FindChild("ImgChannel").gameObject.GetComponent<RawImage>());
            btnEntry.Add(spePanItemList[i].transform.FindChild("BtnEntry").gameObject.GetComponent<Button>());
            pinpaibtnEntry.Add(specialItemList[i].transform.FindChild("BtnEntry").gameObject.GetComponent<Button>());
            speNameTxt.Add(specialItemList[i].transform.FindChild("TxtSpeName").gameObject.GetComponent<Text>());
        }
        encryptToken = Utils.EncryptToken();

    }

    private void SetPageNumber(int num)
    {
        txtPage.text = num.ToString();
    }

    public override void Refresh()
    {
        // Hide removes this handler again, so each Refresh must be matched by a Hide or the escape
        // handler is added more than once.
        InputManager.OnEscapeClick += OnClickBack;

        RequestSpecialList();
    }

    private void OnClickPageToggle(bool toggle)
    {
        if (toggle == false)
        {
            return;
        }
        // Finds the toggle that is on among pageGroup's children, skipping the first and last
        // child, and turns its child index i into a page number: on group 2, child 3 gives 3 + 10
        // = 13. Choosing the page already shown returns without a request.
        for (int i = 1; i < pageGroup.transform.childCount-1; i++)
        {
            if (pageGroup.transform.GetChild(i).GetComponent<Toggle>().isOn == false)
            {
                continue;
            }
            if (pageNumber == (i + (pageListNumber - 1) * 10))
            {
                return;
            }
            pageNumber = (i + (pageListNumber - 1) * 10);
            // Stored globally because GetBrandData reads the page back from AppConst rather than
            // from these fields.
            AppConst.BrandNumber = pageNumber;
            AppConst.BrandListNumber = pageListNumber;

            RequestSpecialList();
        }
    }

    private void OnClickPrePage()
    {
        // Stops at group 1, where PageManage also greys the button and makes it non-clickable.
        if (pageListNumber>1)
        {
            pageListNumber--;
        }
        LogUtil.Log("+++++page"+page);
        LogUtil.Log("+++++pageListNumber" + pageListNumber);
        PageManage();
        // Flipping the first toggle raises its onValueChanged; OnClickPageToggle only acts when
        // the new value is true.
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }

    private void PageManage()
    {
        btnPrePage.enabled = pageListNumber > 1;
        LogUtil.Log("+++++++pageListNumber" + pageListNumber);
        // Shows toggle i only while its page i + 10 * (pageListNumber - 1) + 1 exists: with 13
        // pages on group 2, toggles 0 to 2 show labels 11 to 13 and the rest are hidden.
        for (int i = 0; i < 10; i++)
        {
            LogUtil.Log("++++++++++++++++++++++++++pageListNumber" + i);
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


        // At the ends the arrows are greyed and excluded from raycasts as well: the previous arrow
        // at group 1, the next arrow once pageListNumber reaches pageListSize.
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


        if(pageListNumber < pageListSize)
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
        // No upper check here; PageManage disables the next arrow and its raycasts once the last
        // group is reached.
        pageListNumber++;

        LogUtil.Log("+++++page" + page);
        LogUtil.Log("+++++pageListNumber" + pageListNumber);
        PageManage();
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }

    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnClickBack;

        a = 0;
        base.Hide();
    }

    private void RequestSpecialList()
    {
        a = 0;
        for (int i = 0; i < 8; i++)
        {
            // Empties all eight slots before the request, so old brands are not left on screen.
            speItemList[i].Clear();
        }
        NetworkManager.Instance.Request("https://api.example/v1/pgc/list", null, GetBrandData);
    }

    private void GetBrandData(String data)
    {
        BrandData brandData = JsonUtility.FromJson<BrandData>(data);
        BrandModel[] brandModels = brandData.data;

        // Index of the stored page's toggle within its group: page 13 on group 2 gives 13 - 10 - 1
        // = 2.
        int toggleNum = AppConst.BrandNumber - 10 * (AppConst.BrandListNumber - 1)-1;

        // The fields are set before the toggle is switched on, so the OnClickPageToggle call it
        // raises compares against the stored page.
        pageNumber = AppConst.BrandNumber;
        pageListNumber = AppConst.BrandListNumber;
        togglePageBtnList[toggleNum].isOn = true;

        // 20 brands give page = 3 and pageListSize = 1; PageManage then shows toggles for pages 1
        // to 3 and disables the next arrow.
        page = (int)Math.Ceiling(brandModels.Length / 8.0);
        LogUtil.Log("++++++++++++++++++++++++++page" + page);
        pageListSize = (int)Math.Ceiling(page / 10.0);
        LogUtil.Log("++++++++++++++++++++++++++pageListSize" + pageListSize);
        PageManage();

        int speLeft = 0;
        // speLeft is how many brands fall on the current page: 8 for a full page, otherwise the
        // remainder, e.g. 4 on page 3 of 20 brands, and slots speLeft to 7 are then cleared and
        // made non-interactive.
        if (brandModels.Length - (pageNumber -1) * 8 > 8)
        {
            speLeft = 8;
        }
        else
        {
            speLeft = brandModels.Length - (pageNumber-1) * 8;
            for (int i = 0; i < 8; i++)
            {
                if (i < speLeft)
                {

                }
                else
                {
                    itemList[i].Clear();
                    specialItemList[i].GetComponent<EventTrigger>().enabled = false;
                    spePanItemList[i].GetComponent<EventTrigger>().enabled = false;
                    speNameTxt[i].text = null;
                    btnEntry[i].enabled = false;
                    speItemList[i].Clear();
                }
            }
        }
        spe = speLeft;


        if (brandModels.Length > 0)
        {
            for (int i = 0; i < speLeft; i++)
            {
                // Filled slots hide both entry buttons, and InitItem gets brand i + 8 *
                // (pageNumber - 1), so slot 0 on page 3 shows brand 16.
                btnEntry[i].gameObject.SetActive(false);
                pinpaibtnEntry[i].gameObject.SetActive(false);
                itemList[i].Clear();
                specialItemList[i].GetComponent<EventTrigger>().enabled = true;
                speItemList[i].InitItem(brandModels[i + 8 * (pageNumber - 1)]);
            }
        }
    }

    private void OnClickBack()
    {

        // Clears every slot before closing the page and loading the Start scene.
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].Clear();
        }
        for (int i = 0; i < speItemList.Count; i++)
        {
            speItemList[i].Clear();
        }
        UIManager.ClosePage<BrandPage>();

        GC.Collect();

        SceneController.LoadScene("Start");
    }


    //播动画
    private void DotweenStart(GameObject obj)
    {
        obj.SetActive(true);
    }
}
