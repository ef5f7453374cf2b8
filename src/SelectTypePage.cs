/*
 * Shows a dialog with one toggle per VideoType value and labels each toggle with its display name.
 * On OK it turns the first toggle that is on back into a type string and passes it to
 * CommonTipManager.SelectCallBack, while Cancel just closes the page. Awake has to run first,
 * since Refresh and the OK handler both use the toggle grid it finds.
 */
using System;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.UI;


public class SelectTypePage : UIPage 
{
	
	Button selectOkBtn;
	Button selectCancelBtn;
	Transform toggleTran;
	Action<string> callBack;
	
	public SelectTypePage():base(UIType.Root3D, UIMode.NeedBack)
	{
		uiPath = "UIPrefabs/SelectTypePage";
	}
	public override void Awake(GameObject go)
	{
		toggleTran = go.transform.FindChild ("PlayModeDailog/ToggleGrid");
		selectOkBtn = go.transform.FindChild ("PlayModeDailog/OkBtn").GetComponent<Button> ();
		selectOkBtn.onClick.AddListener (OnSelectOkClick);

		selectCancelBtn = go.transform.FindChild ("PlayModeDailog/CancelBtn").GetComponent<Button> ();
		selectCancelBtn.onClick.AddListener (OnCancelClick);
	}

	public override void Refresh()
	{
		var videoTypes = Enum.GetValues(typeof(VideoType));

		foreach (VideoType item in videoTypes) 
		{
			// The enum's integer value is used as the child index, so the grid's children must
			// follow VideoType's order.
			int index = Convert.ToInt32 (item);
			GameObject go = toggleTran.GetChild (index).gameObject;
			if (Utils.ParseVideoTypeName (item) == "原片2D") 
			{
				go.SetActive (false);
			}
			Text[] text = go.GetComponentsInChildren<Text> (true);
			text [0].text = Utils.ParseVideoTypeName (item);
		}
	}

	public override void Hide()
	{
		base.Hide ();
	}

	void OnCancelClick()
	{
		UIManager.ClosePage<SelectTypePage>();
	}

	void OnSelectOkClick()
	{
		// If no toggle is on, this stays empty and is passed on as it is.
		string content = string.Empty;
		for (int i = 0; i < toggleTran.childCount; i++) 
		{
			GameObject go = toggleTran.GetChild (i).gameObject;
			Toggle toggle = go.GetComponent<Toggle> ();
			if (toggle.isOn) 
			{
				Text text = go.transform.FindChild ("OkText").GetComponent<Text> ();
				content = Utils.ParseNativeVideoType (text.text);
				break;
			}
		}
		UIManager.ClosePage<SelectTypePage>();

		CommonTipManager.SelectCallBack (content);

	}
}
