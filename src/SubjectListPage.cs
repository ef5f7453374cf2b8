/*
 * Shows one subject's video sets in the same eight-slot grid and ten-toggle page bar. It fetches
 * the whole list in one request and cuts the current page out of it locally. Refresh takes a
 * SubjectModel from data and requests the subject detail; GetChannelData works out the page count,
 * redraws the bar through PageManage and fills the slots for the current page. The current page
 * and group are kept in AppConst.SubPageNumber and AppConst.SubPageListNumber, and
 * RequestChannelList reads them back until OnClickBack resets them.
 */
using System;
using System.Collections.Generic;
using Galrinex.VrPlayer;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.UI;

public class SubjectListPage : UIPage {

	public static string titleName; 
	private Text txtPage;
	private string subjectId;

	private Button btnPrePage;
	private Button btnNextPage;
	private Text txtPageName;
	private int pageListNumber;
	private int pageListSize;
	private GameObject pageGroup;
	//应该显示的页数
	private int pageCount;
	private int pageNumber;
	private int pageSize = 8;
	private int maxPageCount = Int32.MaxValue;

	private List<ChannelListItem> channelItemList = new List<ChannelListItem>();
	private List<Toggle> togglePageBtnList = new List<Toggle>();
	private List<Text> pageTxtList = new List<Text>();

	public SubjectListPage():base(UIType.Root3D, UIMode.HideOther)
	{
		uiPath = "UIPrefabs/PanoramaPage";
	}

	private int PageNumber {
		get { return pageNumber; }
		set {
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

	public override void Awake(GameObject go)
	{
		for (int j = 0; j < 8; j++) {
			GameObject itemObj = transform.Find("PanoramaPage/GridGroup/ChannelItem"+j).gameObject;
			if (null == itemObj)
				continue;

			ChannelListItem item = new ChannelListItem (itemObj);
			channelItemList.Add (item);

		}
		transform.Find ("PanoramaPage/ToggleGroup").gameObject.SetActive (false);
		transform.Find ("PanoramaPage/Title").gameObject.SetActive (true);
		txtPageName = transform.Find ("PanoramaPage/Title/Text").GetComponent<Text> ();

		for (int i = 0; i < 10; i++) {
			Toggle toggle = transform.Find ("PanoramaPage/PageGroup1/TogglePageBtn" + i).gameObject.GetComponent<Toggle> ();
			toggle.onValueChanged.AddListener (OnClickPageToggle);
			togglePageBtnList.Add (toggle);
			pageTxtList.Add (toggle.transform.FindChild ("Text").GetComponent<Text> ());
		}

		pageGroup = transform.Find ("PanoramaPage/PageGroup1").gameObject;
		btnPrePage = transform.Find ("PanoramaPage/PageGroup1/BtnLeft/Btn").GetComponent<Button> ();
		btnPrePage.onClick.AddListener (OnClickPrePage);
			
		btnNextPage = transform.Find ("PanoramaPage/PageGroup1/BtnRight/Btn").GetComponent<Button> ();
		btnNextPage.onClick.AddListener (OnClickNextPage);

		pageListNumber = 1;

		transform.Find ("PanoramaPage/BtnBack").gameObject.SetActive(true);
		transform.Find ("PanoramaPage/BtnBack").GetComponent<Button>().onClick.AddListener(OnClickBack);

		transform.Find ("PanoramaPage/GridGroup").gameObject.SetActive(true);
		transform.Find ("PanoramaPage/PanHotGroup").gameObject.SetActive(false);

		CurvedUI.CurvedUISettings settings = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUI.CurvedUISettings>();
		if(settings != null)
			settings.AddEffectToChildren();
	}

	public override void Refresh()
	{
		txtPageName.text = SubjectListPage.titleName;
		PageNumber = 1;
		pageListNumber = 1;
		InputManager.OnEscapeClick += OnClickBack;

		SubjectModel item = (SubjectModel)data;
		subjectId = item.id;

		// Flipping the first toggle raises onValueChanged; when it ends up on, OnClickPageToggle
		// runs before the request below.
		togglePageBtnList [0].isOn = !togglePageBtnList [0].isOn;

		RequestChannelList (subjectId);
		HomeMenuPage.MenuBig ();
	}

	public override void Hide()
	{
		InputManager.OnEscapeClick -= OnClickBack;
		base.Hide();
	}

	void RequestChannelList(string channelId)
	{
		// The position is restored from AppConst, so the grid resumes at the last page chosen.
		pageNumber = AppConst.SubPageNumber;
		pageListNumber = AppConst.SubPageListNumber;
		ClearItems ();
		// The URL carries no page number; the full list comes back and is paged in GetChannelData.
		Singleton<NetworkManager>.Instance.Request (string.Format ("{0}{1}{2}", "https://app.vrplayer.example/v1","/subject/detail/",channelId), null, GetChannelData);
	}

	void GetChannelData(string data)
	{
		SubjectDetailData subjectDetail = JsonUtility.FromJson<SubjectDetailData> (data);
		// Position of the current page's toggle within its group; for example, page 4 in group 1
		// is toggle 3.
		int index = AppConst.SubPageNumber - 10 * (AppConst.SubPageListNumber - 1) - 1;
		// Set before switching the toggle on, so that OnClickPageToggle sees the page as current
		// and returns.
		pageNumber = AppConst.SubPageNumber;
		pageListNumber = AppConst.SubPageListNumber;
		togglePageBtnList [index].isOn = true;
		// 19 video sets at 8 per page give ceil(2.375) = 3 pages; an empty list gives 0 pages and
		// 0 groups.
		pageCount = (int)Math.Ceiling (subjectDetail.data.videosets.Length / (double)pageSize);
		pageListSize = (int)Math.Ceiling(pageCount/10.0);
		PageManage ();
		int count = pageSize;

		// With more than a full page left, count is a full page; otherwise count is what remains
		// and the later slots are cleared. With 19 sets, page 2 leaves 11, so count is 8; page 3
		// leaves 3, so slots 3 to 7 are cleared. Exactly 16 sets on page 2 take the else branch,
		// giving 8 and clearing nothing.
		if ((subjectDetail.data.videosets.Length - (pageNumber - 1) * pageSize) > pageSize) {
			count = pageSize;
		} else {
			count = subjectDetail.data.videosets.Length - (pageNumber - 1) * pageSize;
			for (int i = 0; i < 8; i++) {
				if (i >= count)
				{
					channelItemList [i].Clear ();
				}
			}
		}
		// Skipped for an empty list, where count on page 1 is 0 and every slot was already cleared
		// above.
		if (subjectDetail.data.videosets.Length > 0) {
			for (int i = 0; i < count; i++) {
				// Slot i shows entry i + 8 * (page - 1), so page 3 starts at index 16.
				channelItemList [i].InitItem (subjectDetail.data.videosets [i + pageSize * (pageNumber - 1)]);
			}
		}
	}

	void SetPageNumber(int num)
	{
		txtPage.text = num.ToString();
	}

	void ClearItems()
	{
		for (int i = 0; i < channelItemList.Count; i++) {
			channelItemList [i].Clear ();
		}
	}

	void OnClickPageToggle(bool toggle)
	{
		if (!toggle)
		{
			return;
		}

		// Skipping the page group's first and last children, child i is taken as page i of the
		// shown group: child 2 in group 3 is page 22.
		for (int i = 1; i < pageGroup.transform.childCount - 1; i++)
		{
			if (pageGroup.transform.GetChild (i).GetComponent<Toggle> ().isOn) {
				if (pageNumber == (i +(pageListNumber - 1) * 10))
				{
					return;
				}
				pageNumber = i + (pageListNumber - 1) * 10;
				AppConst.SubPageNumber = pageNumber;
				AppConst.SubPageListNumber = pageListNumber;
				RequestChannelList (subjectId);
			}
		}
	}

	void OnClickPrePage()
	{
		if (pageListNumber > 1)
		{
			pageListNumber -= 1;
		}
		LogUtil.Log ("+++++page" + pageCount);
		LogUtil.Log ("+++++pageListNumber" + pageListNumber);
		PageManage ();
		togglePageBtnList [0].isOn = !togglePageBtnList [0].isOn;
	}

	void PageManage()
	{
		btnPrePage.enabled = pageListNumber > 1;
		LogUtil.Log ("+++++++pageListNumber" + pageListNumber);
		for (int i = 0; i < 10; i++)
		{
			// A toggle is shown only for a page that exists: with 3 pages in group 1, toggles 0 to
			// 2 read 1 to 3 and toggles 3 to 9 are hidden.
			if ((i + 10 * (pageListNumber - 1)) <= pageCount - 1)
			{
				togglePageBtnList [i].gameObject.SetActive (true);
				pageTxtList [i].text = (i + 10 * (pageListNumber - 1) + 1).ToString();
			}
			else
			{
				togglePageBtnList [i].gameObject.SetActive (false);
			}
		}

		if (pageListNumber > 1) {
			btnPrePage.gameObject.GetComponent<Image> ().color = Color.white;
			btnPrePage.gameObject.GetComponent<Image> ().raycastTarget = true;
		} else {
			btnPrePage.gameObject.GetComponent<Image> ().color = Color.gray;
			btnPrePage.gameObject.GetComponent<Image> ().raycastTarget = false;
		}

		// Next stays usable while groups remain: 25 pages make 3 groups, so it is disabled on
		// group 3.
		if (pageListNumber < pageListSize) {
			btnNextPage.enabled = true;
			btnNextPage.gameObject.GetComponent<Image> ().color = Color.white;
			btnNextPage.gameObject.GetComponent<Image> ().raycastTarget = true;
		} else {
			btnNextPage.enabled = false;
			btnNextPage.gameObject.GetComponent<Image> ().color = Color.gray;
			btnNextPage.gameObject.GetComponent<Image> ().raycastTarget = false;
		}
	}

	void OnClickNextPage()
	{
		pageListNumber += 1;
		LogUtil.Log ("+++++page" + pageCount);
		LogUtil.Log ("+++++pageListNumber" + pageListNumber);
		PageManage ();
		togglePageBtnList [0].isOn = !togglePageBtnList [0].isOn;
	}

	void OnClickBack()
	{
		ClearItems ();
		// Putting the stored position back to page 1 of group 1 makes the next request start from
		// the beginning.
		AppConst.SubPageNumber = 1;
		AppConst.SubPageListNumber = 1;
		UIManager.ClosePage<SubjectListPage>();
	}

}
