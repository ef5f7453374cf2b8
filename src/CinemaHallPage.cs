/*
 * Shows the cinema halls in fixed slots under MiddlePart. Refresh limits UIRoot.MaxYaw, disables
 * every play button and requests the hall list; GetHallData then fills one slot per returned hall,
 * re-enables its play button and hides slots that get no hall.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galrinex;
using Galrinex.VrPlayer.Model;
using Galrinex.VrPlayer.Internal;

/// <summary>
/// 影院巡航界面
/// </summary>
public class CinemaHallPage : UIPage
{
    //影厅预制件集合
    private List<GameObject> hallList = new List<GameObject>();
    //影厅对象集合
    private List<HallItem> itemList = new List<HallItem>();

    public CinemaHallPage() : base(UIType.Root3D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/CinemaHallPage";
    }

    public override void Awake(GameObject go)
    {
        // The slot count comes from MiddlePart's child count, and children are looked up by the
        // names Item0, Item1 and so on, so names must match their order.
        for (int i = 0; i < transform.FindChild("MiddlePart").childCount; i++)
        {
            GameObject hallObj = transform.FindChild("MiddlePart/Item" + i).gameObject;
            hallList.Add(hallObj);
            if (hallObj == null)
            {
                continue;
            }
            HallItem hall = new HallItem(hallObj);
            itemList.Add(hall);
        }
 
    
    }

    public override void Refresh()
    {
        UIRoot.MaxYaw = 20;
        SetBtnClickState();
        RefreshCinemaList();
    }

    public override void Hide()
    {
        
        base.Hide();
    }

    private void OnBackClick()
    {
        // Returns to MainUI with a fade when the selected video's target scene is Start; otherwise
        // loads Start directly.
        if (AppConst.selectedVideoData.targetSceneID == (int)Scene.Start)
        {
            SceneController.Instance.LoadSceneFadeInOut("MainUI");
        }
        else
        {
            SceneController.LoadScene("Start");
        }
    }

    /// <summary>
    /// 刷新影厅列表
    /// </summary>
    private void RefreshCinemaList()
    {
        //测试用的影厅列表
        Dictionary<string, string> param = new Dictionary<string, string>();

        string login_token = "YOUR_LOGIN_TOKEN";
        param.Add("login_token", login_token);
        // The request goes to HallURL + "/cinema/public/" with the login_token parameter, and
        // GetHallData handles the reply.
        string hallUrl = String.Format("{0}{1}", AppConst.HallURL, "/cinema/public/");
        NetworkManager.Instance.Request(hallUrl, param, GetHallData);
    }

    /// <summary>
    /// 设置播放按钮点击状态
    /// </summary>
    private void SetBtnClickState()
    {
        for (int i = 0; i < hallList.Count; i++)
        {
            hallList[i].transform.FindChild("PlayBtn").GetComponent<Button>().enabled = false;
        }
    }

    /// <summary>
    /// 获取影厅列表
    /// </summary>
    private void GetHallData(String data)
    {
        CinemaHallData list = JsonUtility.FromJson<CinemaHallData>(data);

        int len = list.data.Length;
        // Iterates over slots, not data: halls past the slot count are not shown, and slots past
        // the data length are hidden, e.g. 3 halls on 5 slots show slots 0 to 2.
        for (int i = 0; i < itemList.Count; i++)
        {
            if (i < len)
            {
                hallList[i].gameObject.SetActive(true);
                itemList[i].InitItem(list.data[i]);
                hallList[i].transform.FindChild("PlayBtn").GetComponent<Button>().enabled = true;
            }
            else
            {
                hallList[i].gameObject.SetActive(false);
            }
        }
    }

}
