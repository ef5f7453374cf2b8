/*
 * Shows one brand's video sets in a grid of eight slots, fetched from the server one page at a
 * time. A bar of ten numbered page toggles covers one group of pages, and arrows step between
 * groups. Refresh takes a BrandModel from data and starts a request; GetChannelData fills the
 * slots and redraws the bar through PageManage. The current page and group are kept in
 * AppConst.SpePageNumber and AppConst.SpePageListNumber, and RequestChannelList reads them back
 * until OnClickBack resets them.
 */
using System;
using System.Collections.Generic;
using Galrinex.VrPlayer;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.UI;

public class SpecialPage : UIPage {

	public static string titleName; 
	private Text txtPage;
	private string caId;

	private Button btnPrePage;
	private Button btnNextPage;
	private Text txtPageName;
	/// <summary>
	/// The group of ten page toggles now shown, counted from 1; group 2 covers pages 11 to 20.
	/// </summary>
	private int pageListNumber;
	/// <summary>
	/// Number of groups, ceil(page / 10), used to disable the next arrow on the last group.
	/// </summary>
	private int pageListSize;
	private GameObject pageGroup;
	//应该显示的页数
	private int page;
	private int pageNumber;
	private int pageSize = 8;
	private int maxPageCount = Int32.MaxValue;

	private List<ChannelListItem> channelItemList = new List<ChannelListItem>();

	private bool isFirst = true;

	private List<Button> btnEntry = new List<Button>();
	private List<RawImage> imgChannel = new List<RawImage>();
	private List<Text> txtName = new List<Text>();
	private List<Toggle> togglePageBtnList = new List<Toggle>();
	private List<Text> pageTxtList = new List<Text>();

	public SpecialPage():base(UIType.Root3D, UIMode.HideOther)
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
			
		for (int i = 0; i < 8; i++) {
			txtName.Add (channelItemList [i].ItemObj.transform.FindChild ("TxtName").gameObject.GetComponent<Text> ());
			imgChannel.Add (channelItemList [i].ItemObj.transform.FindChild ("ImgChannel").gameObject.GetComponent<RawImage> ());
			btnEntry.Add( channelItemList [i].ItemObj.transform.FindChild ("BtnEntry").gameObject.GetComponent<Button> ());
		}
		transform.Find ("PanoramaPage/ToggleGroup").gameObject.SetActive (false);
		transform.Find ("PanoramaPage/Title").gameObject.SetActive (true);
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

		txtPageName = transform.Find ("PanoramaPage/Title/Text").GetComponent<Text> ();
		txtPageName.text = SpecialPage.titleName;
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
		txtPageName.text = SpecialPage.titleName;
		PageNumber = 1;
		pageListNumber = 1;
		// Hide removes this handler again, so while the page is shown Escape goes through
		// OnClickBack.
		InputManager.OnEscapeClick += OnClickBack;

		BrandModel item = (BrandModel)data;
		maxPageCount = item.medias.Length;
		caId = item.id;

		// Changing isOn raises onValueChanged; when this leaves the first toggle on,
		// OnClickPageToggle runs before the request below.
		togglePageBtnList [0].isOn = !togglePageBtnList [0].isOn;

		RequestChannelList (caId);
	}

	public override void Hide()
	{
		InputManager.OnEscapeClick -= OnClickBack;
		base.Hide();
	}

	void RequestChannelList(string channelId)
	{
		// The position stored in AppConst replaces whatever Refresh or the toggle handler put in
		// these fields.
		pageNumber = AppConst.SpePageNumber;
		pageListNumber = AppConst.SpePageListNumber;
		for (int j = 0; j < 8; j++) {
			channelItemList[j].Clear();
		}
		// Builds base + "/channel/videosets/" + id/page/size; with id "abc", page 3 and size 8 it
		// ends in "/channel/videosets/abc/3/8".
		Singleton<NetworkManager>.Instance.Request (string.Format ("{0}{1}{2}/{3}/{4}", "https://app.vrplayer.example/v1","/channel/videosets/",channelId, pageNumber,pageSize), null, GetChannelData);
	}

	void GetChannelData(string data)
	{
		// Index of the toggle within the shown group: page 13 in group 2 gives 13 - 10 - 1 = 2,
		// the third toggle.
		int index = AppConst.SpePageNumber - 10 * (AppConst.SpePageListNumber - 1) - 1;
		// These fields are set before the toggle is switched on, so that OnClickPageToggle, if the
		// change fires it, finds the page already current and returns without a second request.
		pageNumber = AppConst.SpePageNumber;
		pageListNumber = AppConst.SpePageListNumber;
		togglePageBtnList [index].isOn = true;
		PanoramaData panoramaData = JsonUtility.FromJson<PanoramaData> (data);
		DetailModel[] models = panoramaData.data;
		// Total pages, rounded up: 53 items at 8 per page give 7 pages, and 7 pages make ceil(0.7)
		// = 1 group.
		page = (int)Math.Ceiling (panoramaData.total / (double)pageSize);
		pageListSize = (int)Math.Ceiling(page/10.0);
		PageManage ();
	
		// Slots past the last returned model are emptied and made non-interactive; with 5 models,
		// slots 5 to 7 are cleared.
		if (models.Length < 8) {
			for (int i = 0; i < 8; i++) {
				if (i >= models.Length) {
					channelItemList [i].ItemObj.GetComponent<UnityEngine.EventSystems.EventTrigger> ().enabled = false;
					txtName [i].text = null;
					btnEntry [i].enabled = false;
					channelItemList[i].Clear();
				}
			}
		}
		for (int i = 0; i < models.Length; i++) {
			channelItemList [i].ItemObj.GetComponent<UnityEngine.EventSystems.EventTrigger> ().enabled = true;
			channelItemList [i].InitItem (models [i]);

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

		// Skips the first and last children of the page group, so child i stands for page i of the
		// current group of ten: child 3 in group 2 is page 13.
		for (int i = 1; i < pageGroup.transform.childCount - 1; i++)
		{
			if (pageGroup.transform.GetChild (i).GetComponent<Toggle> ().isOn) {
				// Returns when the page is already current, as it is after GetChannelData switches
				// its own toggle on.
				if (pageNumber == (i +(pageListNumber - 1) * 10))
				{
					return;
				}
				pageNumber = i + (pageListNumber - 1) * 10;
				AppConst.SpePageNumber = pageNumber;
				AppConst.SpePageListNumber = pageListNumber;
				RequestChannelList (caId);
			}
		}
	}

	void OnClickPrePage()
	{
		if (pageListNumber > 1)
		{
			pageListNumber -= 1;
		}
		LogUtil.Log ("+++++page" + page);
		LogUtil.Log ("+++++pageListNumber" + pageListNumber);
		PageManage ();
		// Flipping the first toggle raises its change event; if it ends up on, OnClickPageToggle
		// loads the first page of the group now shown.
		togglePageBtnList [0].isOn = !togglePageBtnList [0].isOn;
	}

	void PageManage()
	{
		btnPrePage.enabled = pageListNumber > 1;
		LogUtil.Log ("+++++++pageListNumber" + pageListNumber);
		for (int i = 0; i < 10; i++)
		{
			// A toggle is shown only if its page exists: with 22 pages in group 3, toggle 0 is
			// page 21, toggle 1 is page 22, and toggles 2 to 9 are hidden.
			if ((i + 10 * (pageListNumber - 1)) <= page - 1)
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
		// There is no upper bound check here; PageManage disables the next arrow once the last
		// group is shown.
		pageListNumber += 1;
		LogUtil.Log ("+++++page" + page);
		LogUtil.Log ("+++++pageListNumber" + pageListNumber);
		PageManage ();
		togglePageBtnList [0].isOn = !togglePageBtnList [0].isOn;
	}

	void OnClickBack()
	{
		ClearItems ();
		// Resetting the stored position makes the next request start again at page 1 of group 1.
		AppConst.SpePageNumber = 1;
		AppConst.SpePageListNumber = 1;
		UIManager.ClosePage<SpecialPage>();
	}

}
