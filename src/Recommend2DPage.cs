/*
 * Shows the end-of-playback recommendation screen for 2D video, with up to six item cards, replay,
 * back and a collect toggle. Each Refresh resets a ten-step countdown and requests related items
 * for the current video set. It also starts a coroutine on the shared UIRoot that counts down once
 * the first card has loaded and then plays that card. Hide stops the coroutine and unhooks escape.
 * The collect toggle mirrors and edits the device's stored collection for the set, tinting its
 * image to match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galrinex.VrPlayer.Model;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer.Internal;

public class Recommend2DPage : UIPage
{
    private Toggle toggleCollect;
    private Button btnReplay;
    private Button btnBack;
    private Image imgCollect;
    private Text txtTip;
    private int timer = 10;
    private List<RecommendItem> ItemList = new List<RecommendItem>();
    private string encryptToken = string.Empty;
    private Coroutine countdown;

    public Recommend2DPage() : base(UIType.Root2D, UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/Recommend2DPage";
    }

    public override void Awake(GameObject go)
    {
        imgCollect = go.transform.FindChild("buttonBar/btnCollect").GetComponent<Image>();
        txtTip = go.transform.FindChild("txtTip").GetComponent<Text>();
        // Cards are built in slot order, so ItemList[i] receives the i-th result in
        // GetRecommendData.
        for (int i = 0; i < 6; i++)
        {
            GameObject itemGo = transform.Find("ContentLayout/RecommendItem" + i).gameObject;
            if (itemGo == null)
            {
                continue;
            }
            RecommendItem item = new RecommendItem(itemGo, false);
            ItemList.Add(item);
        }
        btnReplay = go.transform.FindChild("buttonBar/btnReplay").GetComponent<Button>();
        btnReplay.onClick.AddListener(OnReplayClick);
        toggleCollect = go.transform.FindChild("buttonBar/btnCollect").GetComponent<Toggle>();
        // isOn is set before the listener is added, so this first sync neither adds nor deletes a
        // collection entry.
        toggleCollect.isOn = IsCollect();
        toggleCollect.onValueChanged.AddListener(OnCollectClick);
        btnBack = go.transform.FindChild("buttonBar/btnBack").GetComponent<Button>();
        btnBack.onClick.AddListener(OnBackClick);
        encryptToken = Utils.EncryptToken();
    }

    public override void Refresh()
    {
        InputManager.OnEscapeClick += OnBackClick;
        // Each showing counts down from ten again.
        timer = 10;
        BaseVRModule.SetupVRModule().EnableGyro(true);
        // The listener exists by now, so if the stored state changed while the page was hidden,
        // this fires OnCollectClick with the stored value.
        toggleCollect.isOn = IsCollect();
        // The countdown waits for this showing's first card, not one loaded before.
        ItemList[0].loadFinished = false;
        RequestRecommend2D();
        // The coroutine runs on the shared UIRoot; Hide stops only this countdown there.
        countdown = Singleton<UIRoot>.Instance.StartCoroutine(CountdownTimer2D());
    }
    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnBackClick;
        Singleton<UIRoot>.Instance.StopCoroutine(countdown);
        base.Hide();
    }

    public IEnumerator CountdownTimer2D()
    {
        // Until the first card reports loaded, the tip stays fixed and the timer does not drop.
        // The ten one-second steps start only after the load, and the first card plays about ten
        // seconds later.
        while (timer > 0)
        {
            if (!ItemList[0].loadFinished)
            {
                txtTip.text = "播放完毕";
            }
            else
            {
                txtTip.text = $"{timer}秒后自动播放下一个";
                timer--;
            }
            yield return new WaitForSeconds(1.0f);
        }
        txtTip.text = "播放下一个";
        ItemList[0].OnClickToPlay(false);
    }
    private void RequestRecommend2D()
    {
        Singleton<NetworkManager>.Instance.Request($"https://app.example/v1/recommend/relation/{AppConst.selectedVideoData.videoSetID}/6", null, GetRecommendData);
    }

    void GetRecommendData(string data)
    {
        PanoramaData panorama = JsonUtility.FromJson<PanoramaData>(data);
        int maxCount;
        // maxCount is the smaller of the card count and the result count. Example: 4 results for 6
        // cards fill cards 0 to 3, and cards 4 and 5 keep what they held.
        if (ItemList.Count >= panorama.data.Length)
        {
            maxCount = panorama.data.Length;
        }
        else
        {
            maxCount = ItemList.Count;
        }

        for (int i = 0; i < maxCount; i++)
        {
            ItemList[i].InitItem(panorama.data[i], false);
        }
    }


    private void OnBackClick()
    {
        MediaPlayerManager.SwitchEventSystem(false);
        UIManager.ClosePage<Recommend2DPage>();
        // The first matching test wins. For any other target the page only closes and no scene
        // loads.
        if (AppConst.selectedVideoData.targetSceneID == (int)Scene.Start)
        {
            SceneController.LoadScene("MainUI");
        }
        else if (AppConst.selectedVideoData.targetSceneID == 0)
        {
            SceneController.LoadScene("Start");
        }
    }

    private void OnReplayClick()
    {
        UIManager.ClosePage<Recommend2DPage>();
        UIManager.ShowPage<Player2DPage>();

    }

    private void OnCollectClick(bool isOn)
    {
        if (isOn)
        {
            // The image is tinted clear while collected and white otherwise, the same mapping
            // IsCollect applies.
            imgCollect.color = Color.clear;
            BaseDevice.GetDevice().AddCollect(
                AppConst.selectedVideoData.videoSetID,
                AppConst.selectedVideoData.name,
                AppConst.selectedVideoData.imgURL,
                AppConst.selectedVideoData.info,
                AppConst.selectedVideoData.id
                    );
        }
        else
        {
            imgCollect.color = Color.white;
            BaseDevice.GetDevice().DeleteCollect(AppConst.selectedVideoData.videoSetID);
        }
    }

    private bool IsCollect()
    {
        // Also tints the collect image, so one call both reads the stored state and syncs the
        // display.
        bool isCollect = BaseDevice.GetDevice().IsCollected(AppConst.selectedVideoData.videoSetID);
        if (isCollect)
        {
            imgCollect.color = Color.clear;
        }
        else
        {
            imgCollect.color = Color.white;
        }
        return isCollect;
    }
}
