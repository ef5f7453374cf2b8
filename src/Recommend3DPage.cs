/*
 * Shows the end-of-playback recommendation screen for 3D video in a follow-mode panel, with up to
 * six item cards, replay, back and a collect toggle. Each Refresh resets a ten-step countdown,
 * switches the event system and requests related items for the current video set. It also starts a
 * countdown coroutine on the shared UIRoot that plays the first card once it has loaded and the
 * count runs out. Hide stops that coroutine and unhooks escape. The collect toggle reads and
 * writes the device's stored collection for the set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galrinex.VrPlayer.Model;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer.Internal;

public class Recommend3DPage : UIPage
{
    private Toggle toggleCollect;
    private Button btnReplay;
    private Button btnBack;
    private Image imgCollect;
    private Text txtTip;
    private int timer = 10;
    private List<RecommendItem> ItemList = new List<RecommendItem>();
    string encryptToken = string.Empty;
    Coroutine countdown;

    public Recommend3DPage() : base(UIType.Follow3D, UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/Recommend3DPage";
    }

    public override void Awake(GameObject go)
    {
        imgCollect = go.transform.FindChild("Recommend3DPanel/buttonBar/btnCollect").GetComponent<Image>();
        txtTip = go.transform.FindChild("Recommend3DPanel/txtTip").GetComponent<Text>();

        for (int i = 0; i < 6; i++)
        {
            // Slots are created in order, and the true flag marks each card as 3D, so ItemList[i]
            // takes the i-th result.
            GameObject itemGo = transform.Find("Recommend3DPanel/ContentLayout/RecommendItem" + i).gameObject;
            if (itemGo == null)
            {
                continue;
            }
            RecommendItem item = new RecommendItem(itemGo, true);
            ItemList.Add(item);
        }
        btnReplay = go.transform.FindChild("Recommend3DPanel/buttonBar/btnReplay").GetComponent<Button>();
        btnReplay.onClick.AddListener(OnReplayClick);
        toggleCollect = go.transform.FindChild("Recommend3DPanel/buttonBar/btnCollect").GetComponent<Toggle>();
        // This sync runs before the listener is attached, so it does not touch the stored
        // collection.
        toggleCollect.isOn = IsCollect();
        toggleCollect.onValueChanged.AddListener(OnCollect);
        btnBack = go.transform.FindChild("Recommend3DPanel/buttonBar/btnBack").GetComponent<Button>();
        btnBack.onClick.AddListener(OnBackClick);
        encryptToken = Utils.EncryptToken();
    }

    public override void Refresh()
    {
        InputManager.OnEscapeClick += OnBackClick;
        // Restarts the count at ten for each showing.
        timer = 10;
        // With the listener attached, a stored state that changed while the page was hidden fires
        // OnCollect with that same value.
        toggleCollect.isOn = IsCollect();
        MediaPlayerManager.SwitchEventSystem(false);
        BaseVRModule.SetupVRModule().EnableGyro(true);
        // The countdown waits for this showing's first card, not one loaded before.
        ItemList[0].loadFinished = false;
        RequestRecommend3D();
        countdown = Singleton<UIRoot>.Instance.StartCoroutine(CountdownTimer3D());
    }
    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnBackClick;
        // Stops only the countdown on the shared UIRoot; requests in flight there finish.
        Singleton<UIRoot>.Instance.StopCoroutine(countdown);
        base.Hide();
    }
    private IEnumerator CountdownTimer3D()
    {
        while (timer > 0)
        {
            // The timer only drops once the first card has loaded. Example: a load after three
            // seconds means the card plays at about thirteen seconds.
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
        ItemList[0].OnClickToPlay(true);
    }
    private void RequestRecommend3D()
    {
        Singleton<NetworkManager>.Instance.Request($"https://app.example/v1/recommend/relation/{AppConst.selectedVideoData.videoSetID}/6", null, GetRecommendData);
    }
    void GetRecommendData(string data)
    {
        PanoramaData panorama = JsonUtility.FromJson<PanoramaData>(data);
        int maxCount;
        // Fills min(card count, result count) cards. Example: 8 results fill all 6 cards, and the
        // extra 2 are ignored.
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
            ItemList[i].InitItem(panorama.data[i], true);
        }
    }

    private void OnBackClick()
    {
        UIManager.ClosePage<Recommend3DPage>();
        // Any target other than Scene.Start falls through to the Start scene, so back always
        // leaves the page.
        if (AppConst.selectedVideoData.targetSceneID == (int)Scene.Start)
        {
            SceneController.LoadScene("MainUI");

        }
        else
        {
            SceneController.LoadScene("Start");
        }
    }

    private void OnReplayClick()
    {
        UIManager.ClosePage<Recommend3DPage>();
        UIManager.ShowPage<Player3DPage>();

    }

    private void OnCollect(bool isOn)
    {
        if (isOn)
        {
            // A clear tint marks a collected set and white an uncollected one, as IsCollect sets
            // it.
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
        // Returns the stored state and, as a side effect, tints the collect image to match it.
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
