/*
 * Fills a hall panel from a HallModel: title, description, online count and a fixed set of
 * programme rows. The rows are found at construction as children Item0, Item1 and so on under
 * PlayList/List. Rows past the programme count are hidden, and programmes past the row count are
 * not shown. Start times and lengths are seconds: starts are shown as hh:mm and lengths as whole
 * minutes, and each row's state compares its start with the current time of day. The play button
 * checks the network, fetches this cinema's data into AppConst and loads the live cinema scene;
 * the change button toggles the poster.
 */
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HallItem
{
    #region Public
    public HallModel itemData { get; private set; }

    public void InitItem(HallModel hallModel)
    {
        itemData = hallModel;
        // Each bind shows the poster again, whatever state the change button left it in.
        posterState = true;
        filmPoster.gameObject.SetActive(posterState);
        TitleName.text = hallModel.title;
        TitleDesc.text = hallModel.desc.ToString();
        TitleNum.text = hallModel.online.ToString();
        int programLength = hallModel.program.Length;
        for (int i = 0; i < itemList.Count; i++)
        {
            GameObject row = itemList[i].gameObject;
            if (i < programLength)
            {
                HallProgramModel item = hallModel.program[i];
                row.gameObject.SetActive(true);
                row.transform.FindChild("ItemName").GetComponent<Text>().text = item.title;
                row.transform.FindChild("ItemTime").GetComponent<Text>().text = GetVideoLength(item.video_length);
                row.transform.FindChild("StartTime").GetComponent<Text>().text = GetStartTime(item.start);
                // The start string is parsed as seconds since midnight; for example start "37800"
                // with length 5400 runs from 10:30 to 12:00.
                row.transform.FindChild("ItemState").GetComponent<Text>().text = GetCurState(Convert.ToInt64(item.start), item.video_length);
            }
            else
            {
                row.gameObject.SetActive(false);
            }
        }
        RefreshPoster();
    }
    private string GetVideoLength(long videoLength)
    {
        // Integer division drops the partial minute: 5399 seconds gives 89.
        return (videoLength / 60) + "分钟";
    }

    private string GetStartTime(string curTime)
    {
        // For example "37800" gives 37800/3600 = 10 hours and 37800 % 3600 / 60 = 30 minutes,
        // shown as "10:30". Values of 86400 or more give hours of 24 and up, since nothing wraps
        // them by a day.
        long hour = Convert.ToInt64(curTime) / 60 / 60;
        long minutes = Convert.ToInt64(curTime) % 3600 / 60;
        return string.Format("{0}:{1}", string.Format("{0:d2}", hour), string.Format("{0:d2}", minutes));
    }

    public string GetCurState(long startTime, long videoLength)
    {
        // The clock is taken to the minute as seconds since midnight; at 10:45 this is 38700. For
        // start 37800 and length 5400 the end is 43200, so the middle state string is returned.
        long curTime = DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60;
        long endTime = startTime + videoLength;
        if (curTime < startTime) {
            return "未播放";
        }
        else if (curTime < endTime)
        {
            return "正在播放";
        }
        else
        {
            return "已播放";
        }
    }

    public HallItem(GameObject obj)
    {
        TitleName = obj.transform.FindChild("Up/TitleName").GetComponent<Text>();
        TitleDesc = obj.transform.FindChild("Up/TitleDesc").GetComponent<Text>();
        TitleNum  = obj.transform.FindChild("Up/TilteNum").GetComponent<Text>();
        Transform listRoot = obj.transform.FindChild("PlayList/List");
        for (int i = 0; i < listRoot.childCount; i++)
        {
            // Children are fetched by name from Item0 up to Item(childCount-1), so the list's
            // children must be named in that sequence.
            itemList.Add(obj.transform.FindChild("PlayList/List/Item" + i).gameObject);
        }
        filmPoster = obj.transform.FindChild("PlayList/Poster").GetComponent<RawImage>();
        defaultPoster = filmPoster.texture;
        ChangeBtn = obj.transform.FindChild("ChangeBtn").GetComponent<Button>();
        ChangeBtn.onClick.AddListener(OnClickChange);
        PlayBtn = obj.transform.FindChild("PlayBtn").GetComponent<Button>();
        PlayBtn.onClick.AddListener(OnClickPlay);
    }

    private void RefreshPoster()
    {
        // The poster is fetched from the model's images.heng URL.
        Singleton<NetworkManager>.Instance.Request(itemData.images.heng, delegate (Texture2D tex)
        {
            // The old poster is destroyed unless the same texture comes back or it is the prefab's
            // own poster.
            if (tex != filmPoster.texture && filmPoster.texture != defaultPoster)
            {
                GameObject.DestroyImmediate(filmPoster.texture, true);
            }
            filmPoster.texture = tex;

        });
    }

    private void OnClickPlay()
    {
        Utils.CheckNetState(StartPlay);
    }

    private void StartPlay()
    {
        LogUtil.Log("itemData.id:" + itemData.id);
        Dictionary<string, string> args = new Dictionary<string, string>();
        args.Add("login_token", "LOGIN_TOKEN_PLACEHOLDER");
        // The cinema is addressed by HallURL + "/cinema/" + id, and the reply text goes to
        // GetSingleCinema.
        Singleton<NetworkManager>.Instance.Request(AppConst.HallURL+ "/cinema/"+itemData.id, args, GetSingleCinema);
    }

    private void GetSingleCinema(string data)
    {
        LogUtil.Log("单个影厅信息" + data);
        // JsonUtility fills SingleCinemaHallData by field name, and storing it in AppConst lets
        // the scene loaded next read it.
        SingleCinemaHallData cinemaData = JsonUtility.FromJson<SingleCinemaHallData>(data);
        AppConst.singleCinemaHallData = cinemaData;
        //加载影厅界面
        Singleton<SceneController>.Instance.LoadSceneFadeInOut("LiveCinemaDemo");
    }

    private void OnClickChange()
    {
        if (posterState)
        {
            posterState = false;
        }
        else
        {
            posterState = true;
        }
        filmPoster.gameObject.SetActive(posterState);
    }
    private bool posterState;

    private Text TitleName;
    private Text TitleDesc;
    private Text TitleNum;
    private List<GameObject> itemList = new List<GameObject>();
    private RawImage filmPoster;
    private Texture defaultPoster;
    private Button ChangeBtn;
    private Button PlayBtn;

    #endregion
}
