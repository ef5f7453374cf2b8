using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Card for a download on the My page: poster, title and progress. While downloading it offers
/// pause, while paused resume, and once finished it plays the downloaded file. Later progress comes
/// from the app through CachePageRequest, which finds the card by its url's place in
/// CachePageRequest.url.
/// </summary>
public class CacheItem
{
    #region Public
    public GameObject ItemObj { get; private set; }
    public CacheModel ItemData { get; private set; }
    public Texture2D CacheImage { get; protected set; }

    protected Texture DefaultImage { get; set; }

    public CacheItem(GameObject itemObj)
    {
        ItemObj = itemObj;
        trigger = itemObj.GetComponent<EventTrigger>();
        Transform group = itemObj.transform.FindChild("BtnGroup");
        image = group.GetComponent<RawImage>();
        imgCover = group.FindChild("ImgCover");
        txtPercent = group.FindChild("TxtPercent").GetComponent<Text>();
        txtSpeed = group.FindChild("TxtSpeed").GetComponent<Text>();
        txtTitle = group.FindChild("TxtTitle").GetComponent<Text>();
        btnDownload = group.FindChild("BtnDownload").GetComponent<Button>();
        btnPause = group.FindChild("BtnPause").GetComponent<Button>();
        btnPlay = group.FindChild("BtnPlay").GetComponent<Button>();
        // Captured before any poster replaces it, so Clear can put the prefab's own image back.
        DefaultImage = image.texture;
    }

    /// <summary>
    /// Shows the download in this slot. Items are filled in slot order, so the url added here sits
    /// at this slot's index in CachePageRequest.url.
    /// </summary>
    public void InitItem(CacheModel data)
    {
        ItemData = data;
        CachePageRequest.url.Add(data.url);
        CachePageRequest.title.Add(data.title);

        // BtnDownload shows while downloading and pauses; BtnPause shows while paused and resumes.
        btnDownload.onClick.RemoveAllListeners();
        btnDownload.onClick.AddListener(OnClickPause);
        btnPause.onClick.RemoveAllListeners();
        btnPause.onClick.AddListener(OnClickContinue);
        btnPlay.onClick.RemoveAllListeners();
        btnPlay.onClick.AddListener(OnClickPlay);

        txtTitle.text = data.title;
        SetState(data.state, data.pecent, data.speed);

        if (!string.IsNullOrEmpty(data.image))
        {
            Singleton<NetworkManager>.Instance.Request(data.image, delegate (Texture2D tex)
            {
                // A poster that arrives after the slot was cleared or refilled is dropped.
                if (ItemData != data)
                {
                    if (tex != null)
                    {
                        GameObject.DestroyImmediate(tex, true);
                    }
                    return;
                }
                if (image.texture != DefaultImage)
                {
                    GameObject.DestroyImmediate(image.texture, true);
                }
                CacheImage = tex;
                image.texture = CacheImage;
            });
        }
    }

    /// <summary>
    /// Empties the slot: texts, buttons and their listeners, poster. The url and title lists are
    /// emptied by MyPage.
    /// </summary>
    public void Clear()
    {
        ItemData = null;
        txtTitle.text = string.Empty;
        txtPercent.text = string.Empty;
        txtSpeed.text = string.Empty;
        imgCover.gameObject.SetActive(false);
        btnDownload.onClick.RemoveAllListeners();
        btnPause.onClick.RemoveAllListeners();
        btnPlay.onClick.RemoveAllListeners();
        btnDownload.gameObject.SetActive(false);
        btnPause.gameObject.SetActive(false);
        btnPlay.gameObject.SetActive(false);
        if (image.texture != DefaultImage)
        {
            GameObject.DestroyImmediate(image.texture, true);
        }
        CacheImage = null;
        image.texture = DefaultImage;
    }
    #endregion

    #region Protected and Private

    EventTrigger trigger;
    RawImage image;
    Transform imgCover;
    Text txtPercent;
    Text txtSpeed;
    Text txtTitle;
    Button btnDownload;
    Button btnPause;
    Button btnPlay;

    /// <summary>
    /// The same view as CachePageRequest.SetState: 0 waiting, 1 and 2 downloading, 3 done,
    /// 4 paused; any other state leaves the slot as it is.
    /// </summary>
    private void SetState(string state, string percent, string speed)
    {
        switch (state)
        {
            case "0":
                imgCover.gameObject.SetActive(true);
                txtPercent.text = "等待下载...";
                txtSpeed.text = string.Empty;
                btnPlay.gameObject.SetActive(false);
                btnDownload.gameObject.SetActive(false);
                btnPause.gameObject.SetActive(false);
                break;
            case "1":
            case "2":
                imgCover.gameObject.SetActive(true);
                txtPercent.text = percent + "%";
                txtSpeed.text = speed;
                btnPlay.gameObject.SetActive(false);
                btnDownload.gameObject.SetActive(true);
                btnPause.gameObject.SetActive(false);
                break;
            case "3":
                if (trigger != null)
                {
                    trigger.enabled = true;
                }
                btnPlay.enabled = true;
                imgCover.gameObject.SetActive(false);
                txtPercent.text = string.Empty;
                txtSpeed.text = string.Empty;
                btnPlay.gameObject.SetActive(true);
                btnDownload.gameObject.SetActive(false);
                btnPause.gameObject.SetActive(false);
                break;
            case "4":
                imgCover.gameObject.SetActive(true);
                txtPercent.text = "已下载：" + percent + "%";
                txtSpeed.text = "暂停";
                btnDownload.gameObject.SetActive(false);
                btnPause.gameObject.SetActive(true);
                btnPlay.gameObject.SetActive(false);
                break;
        }
    }

    private void OnClickPause()
    {
        LogUtil.Log("暂停下载:" + ItemData.url);
        BaseDevice.GetDevice().PauseDownload(ItemData.url);
    }

    private void OnClickContinue()
    {
        LogUtil.Log("继续下载:" + ItemData.url);
        BaseDevice.GetDevice().ContinueDownload(ItemData.url);
    }

    /// <summary>
    /// Plays the downloaded file at HD as the type it was downloaded with (parameter1).
    /// </summary>
    private void OnClickPlay()
    {
        AppConst.statisticsData = null;
        VideoData videoData = new VideoData();
        videoData.name = ItemData.title;
        videoData.sd_url = string.Empty;
        videoData.hd_url = ItemData.localurl;
        videoData.uhd_url = string.Empty;
        videoData.definition = Definition.HD;
        LogUtil.Log("++++++++++++++++selectedUrl" + videoData.selectedUrl);
        videoData.targetSceneID = (int)Scene.Start;
        videoData.type = ItemData.parameter1;
        videoData.isLocal = true;
        videoData.imgURL = ItemData.image;

        AppConst.selectedVideoData = videoData;
        AppManager.LoadLevel(videoData.GetVideoType());
    }
    #endregion
}
