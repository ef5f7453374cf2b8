/*
 * Shows subjects as a 12-slot grid that the server sends one page at a time. A row of ten page
 * toggles is grouped into blocks of ten, and previous/next buttons move between blocks. Awake
 * binds the prefab's toggles, buttons and slots once. Refresh hooks the escape key and selects the
 * first page toggle, which leads through OnClickPageToggle to RequestSubjectList. GetSubjectData
 * parses the reply, recomputes the page and block counts, redraws the toggles through PageManage,
 * and fills or blanks the slots. Hide unhooks the escape key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galrinex.VrPlayer.Model;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Galrinex.VrPlayer.Internal;
using System.Security.Cryptography;

public class SubjectPage : UIPage
{

    int maxPageCount = int.MaxValue;

    /// <summary>
    /// Slot objects SubjectItem0 to SubjectItem11 in order; index i lines up with txtName,
    /// txtSubTitle, btnEntry, img and subItemList.
    /// </summary>
    List<GameObject> subObjList = new List<GameObject>();

    private Text txtPage;
    private Button btnPrePage;
    private Button btnNextPage;

    /// <summary>
    /// One-based number of the block of ten page toggles being shown; block 2 covers pages 11 to
    /// 20.
    /// </summary>
    private int pageListNumber;

    /// <summary>
    /// Number of blocks, ceil(pageCount / 10); the next button stays active only while
    /// pageListNumber is below it.
    /// </summary>
    private int pageListSize;

    private GameObject pageGroup;

    private string encryptToken = string.Empty;

    /// <summary>
    /// Total pages on the server, ceil(total / 12), set by GetSubjectData; 0 until the first reply
    /// arrives.
    /// </summary>
    private int pageCount;
    /// <summary>
    /// 视频当前页码
    /// </summary>
    private int pageNumber;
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


    public SubjectPage() : base(UIType.Root3D, UIMode.HideOther) {  uiPath = "UIPrefabs/SubjectPage"; }

    List<SubjectItem> subItemList = new List<SubjectItem>();

    List<Button> btnEntry = new List<Button>();
    List<Text> txtName = new List<Text>();
    List<Text> txtSubTitle = new List<Text>();
    List<GameObject> img = new List<GameObject>();

    private List<Toggle> togglePageBtnList = new List<Toggle>();
    private List<Text> pageTxtList = new List<Text>();

    public override void Awake(GameObject go)
    {
        PageNumber = 1;

        // Ten page toggles, TogglePageBtn0 to 9; togglePageBtnList[i] and pageTxtList[i] hold slot
        // i's toggle and its label.
        for (int i = 0; i < 10; i++)
        {
            Toggle toggle = transform.Find("SubjectPanel/PageGroup1/TogglePageBtn" + i).gameObject.GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnClickPageToggle);
            togglePageBtnList.Add(toggle);
            pageTxtList.Add(toggle.transform.FindChild("Text").GetComponent<Text>());
        }

        pageGroup = transform.Find("SubjectPanel/PageGroup1").gameObject;

        btnPrePage = transform.Find("SubjectPanel/PageGroup1/BtnLeft/Btn").GetComponent<Button>();
        btnPrePage.onClick.AddListener(OnClickPrePage);

        btnNextPage = transform.Find("SubjectPanel/PageGroup1/BtnRight/Btn").GetComponent<Button>();
        btnNextPage.onClick.AddListener(OnClickNextPage);

        pageListNumber = 1;

        // Slots 0 to 11; this count must match the fixed 12 that RequestSubjectList and
        // GetSubjectData index by.
        for (int i = 0; i < 12; i++)
        {
            GameObject obj = transform.Find("SubjectPanel/GridGroup/SubjectItem" + i).gameObject;
            subObjList.Add(obj);
            if (null == obj)
            {
                continue;
            }
            SubjectItem item = new SubjectItem(obj);
            subItemList.Add(item);
        }
        // Second pass reads each slot's title, subtitle, entry button and background image by
        // child name.
        for (int i = 0; i < 12; i++)
        {
            txtName.Add(subObjList[i].transform.FindChild("TitleTxt").gameObject.GetComponent<Text>());
            txtSubTitle.Add(subObjList[i].transform.FindChild("SubTitleTxt").gameObject.GetComponent<Text>());

            btnEntry.Add(subObjList[i].transform.FindChild("BtnEntry").gameObject.GetComponent<Button>());

            img.Add(subObjList[i].transform.FindChild("BgImg").gameObject);
        }

        encryptToken = Utils.EncryptToken();

        // Applies the CurvedUI effect to the world root's children, so the controls found above
        // are curved as well.
        CurvedUI.CurvedUISettings curved = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUI.CurvedUISettings>();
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
    /// Runs each time the page is shown. Hide removes the escape handler added here, so shows and
    /// hides must pair up or the handler is hooked more than once.
    /// </summary>
    public override void Refresh()
    {
        InputManager.OnEscapeClick += OnClickBack;

        pageListNumber = 1;
        // Inverting the first page toggle raises onValueChanged and so runs OnClickPageToggle.
        // RequestSubjectList then loads pageNumber whatever the toggle handler did.
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;

        RequestSubjectList();
    }

    /// <summary>
    /// Acts only on a toggle turning on. It skips the group's first and last child and maps child
    /// index i to page i + 10 * (pageListNumber - 1), so child 3 in block 2 is page 13. If that
    /// page is already current, no request is sent.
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

                pageNumber = i + (pageListNumber - 1) * 10;

                RequestSubjectList();
            }
        }
    }

    /// <summary>
    /// Steps back one block, never below block 1, and redraws the toggles. It then inverts the
    /// first toggle so the toggle handler can pick a page in the new block.
    /// </summary>
    private void OnClickPrePage()
    {
        if (pageListNumber > 1)
        {
            pageListNumber--;
        }

        LogUtil.Log("+++++page" + pageCount);
        LogUtil.Log("+++++pageListNumber" + pageListNumber);

        PageManage();

        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }

    /// <summary>
    /// Redraws the ten toggles for the current block. Slot i shows page i + 10 * (pageListNumber -
    /// 1) + 1 and is hidden past pageCount; with 23 pages in block 3, slots 0 to 2 show 21 to 23
    /// and slots 3 to 9 are hidden.
    /// </summary>
    private void PageManage()
    {
        btnPrePage.enabled = pageListNumber > 1;

        LogUtil.Log("+++++++pageListNumber" + pageListNumber);

        for (int i = 0; i < 10; i++)
        {
            LogUtil.Log("++++++++++++++++++++++++++pageListNumber" + i);
            if (i + 10 * (pageListNumber - 1) <= pageCount - 1)
            {
                togglePageBtnList[i].gameObject.SetActive(true);
                pageTxtList[i].text = (i + 10 * (pageListNumber - 1) + 1).ToString();
            }
            else
            {
                togglePageBtnList[i].gameObject.SetActive(false);
            }
        }

        // At either end the arrow is greyed and stops taking raycasts as well as being disabled,
        // so it neither looks clickable nor reacts.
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
    /// Has no bound of its own; once pageListNumber reaches pageListSize, PageManage disables and
    /// greys this button.
    /// </summary>
    private void OnClickNextPage()
    {
        pageListNumber++;

        LogUtil.Log("+++++page" + pageCount);
        LogUtil.Log("+++++pageListNumber" + pageListNumber);

        PageManage();

        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }

    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnClickBack;
        base.Hide();
    }

    /// <summary>
    /// Clears all twelve slots first, then requests page pageNumber with a page size of 12;
    /// GetSubjectData receives the reply.
    /// </summary>
    void RequestSubjectList()
    {
        for (int i = 0; i < 12; i++)
        {
            subItemList[i].Clear();
        }
        Singleton<NetworkManager>.Instance.Request("https://app.vrplayer.example/v1"
        + "/subject/list" + "/" + pageNumber + "/" + 12
        , null, GetSubjectData);
    }

    /// <summary>
    /// SubjectData's data array holds this page's subjects and its total holds the overall count.
    /// For example, total 30 gives pageCount 3 and pageListSize 1.
    /// </summary>
    void GetSubjectData(string data)
    {
        SubjectData subData = JsonUtility.FromJson<SubjectData>(data);
        SubjectModel[] subjectData = subData.data;
        pageCount = (int)Math.Ceiling(subData.total / 12.0);


        LogUtil.Log("++++++++++++++++++++++++++page" + pageCount);
        pageListSize = (int)Math.Ceiling(pageCount / 10.0);
        LogUtil.Log("++++++++++++++++++++++++++pageListSize" + pageListSize);

        PageManage();

        int defaultCount = 12;

        {
            // With fewer than 12 subjects, slots from subjectData.Length to 11 are blanked, their
            // image hidden, and their EventTrigger turned off; with 5 subjects that is slots 5 to
            // 11.
            if (subjectData.Length < 12)
            {

                for (int i = 0; i < defaultCount; i++)
                {
                    if (i >= subjectData.Length)
                    {
                        txtName[i].text = null;
                        txtSubTitle[i].text = null;

                        btnEntry[i].enabled = false;

                        img[i].gameObject.SetActive(false);
                        subItemList[i].ItemObj.GetComponent<EventTrigger>().enabled = false;
                        subItemList[i].Clear();
                    }
                }
            }
            else
            {
            }
        }

        // Each filled slot gets its EventTrigger back, since an earlier short page may have turned
        // it off, and shows its image; the entry button is hidden, not used.
        for (int i = 0; i < subjectData.Length; i++)
        {
            btnEntry[i].gameObject.SetActive(false);

            subItemList[i].ItemObj.GetComponent<EventTrigger>().enabled = true;

            img[i].gameObject.SetActive(true);
            subItemList[i].InitItem(subjectData[i]);
        }
    }


    /// <summary>
    /// Escape handler: clears every slot, closes this page and returns to the Start scene.
    /// </summary>
    private void OnClickBack()
    {
        for (int i = 0; i < subItemList.Count; i++)
        {
            subItemList[i].Clear();
        }
        UIManager.ClosePage<SubjectPage>();

        GC.Collect();

        SceneController.LoadScene("Start");
    }

    void DotweenStart(GameObject obj)
    {
        obj.SetActive(true);
    }
}
