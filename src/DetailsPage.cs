/*
 * Drives a video set's detail screen: Refresh fills the text and labels from the HomeToDetailsData
 * passed in. For recommended entries it then requests the set's details. For other entries it
 * loads the poster and requests play data at once. GetDetailsData writes the resolved ids and
 * poster URL back into that shared data object and chains to RequestVideos, whose callback
 * GetVideoData stores videoJsonData, enables play and download, and runs InitToggle. Each
 * assignment to SelectedDefinition re-syncs the download and favourite buttons through CheckCache,
 * so play data must be loaded before a definition is chosen.
 */
using CurvedUI;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DetailsPage : UIPage
{
    private Text txtTitle, txtTime, txtNumber;
    private RawImage imgVideo;
    private Text txtIntro, txtDirector;
    private GameObject btnCacheObj, cacheTextObj;
    /// <summary>
    /// Label0 to Label3 found in Awake; Refresh and GetDetailsData index slots 0 to 3, so the
    /// prefab needs all four.
    /// </summary>
    private List<GameObject> tags = new List<GameObject>();

    /// <summary>
    /// The video id as first passed in; StartCache sends it as the download id and StartPlay
    /// restores it for recommended entries.
    /// </summary>
    private string vid;

    private Button collectBtn, collectClearBtn, playBtn;

    private Toggle toggleSd, toggleHd, toggleUhd;

    /// <summary>
    /// Re-cast from the page data in many handlers; GetDetailsData writes into this same object, so
    /// later handlers see the values from the details response.
    /// </summary>
    private HomeToDetailsData htdData;
    /// <summary>
    /// Play data from the latest GetVideoData response; it stays null until then, yet GetVideoUrl,
    /// StartPlay, StartCache and OnClickAddCollect all read it.
    /// </summary>
    private VideoData videoJsonData;

    /// <summary>
    /// The prefab's own image, kept so a downloaded poster can be destroyed and replaced with it.
    /// </summary>
    private Texture DefaultImage;

    bool cache;

    private Definition selectedDefinition;
    /// <summary>
    /// The setter calls CheckCache on every assignment, even with an unchanged value; CheckCache
    /// reads videoJsonData through HasCached.
    /// </summary>
    private Definition SelectedDefinition
    {
        get
        {
            return selectedDefinition;
        }
        set
        {
            selectedDefinition = value;

            CheckCache(value);
        }
    }

    /// <summary>
    /// The set id from Refresh, kept because GetDetailsData later overwrites htdData.vSetId;
    /// StartPlay puts it back for recommended entries.
    /// </summary>
    private string vsid;

    public DetailsPage() : base(UIType.Root3D, UIMode.HideOther) {
        uiPath = "UIPrefabs/DetailsPage";
    }

    /// <summary>
    /// Finds each widget by a fixed path under the page root and wires its handler, so every path
    /// must exist in the prefab.
    /// </summary>
    public override void Awake(GameObject go)
    {
        txtTitle = transform.FindChild("DetailsPage/Details/TxtTitle").GetComponent<Text>();
        txtTime = transform.FindChild("DetailsPage/Details/TxtTime").GetComponent<Text>();
        txtNumber = transform.FindChild("DetailsPage/Details/TxtNumber").GetComponent<Text>();

        imgVideo = transform.FindChild("DetailsPage/ImgVideo").GetComponent<RawImage>();

        txtIntro = transform.FindChild("DetailsPage/Details/TxtIntro").GetComponent<Text>();
        txtDirector = transform.FindChild("DetailsPage/Details/TxtDescribe").GetComponent<Text>();

        collectBtn = transform.FindChild("DetailsPage/Details/BtnCollect").GetComponent<Button>();
        collectBtn.onClick.AddListener(OnClickAddCollect);
        collectClearBtn = transform.FindChild("DetailsPage/Details/BtnClearCollect").GetComponent<Button>();
        collectClearBtn.onClick.AddListener(OnClickClearCollect);
        playBtn = transform.FindChild("DetailsPage/Details/BtnPlay").GetComponent<Button>();
        playBtn.onClick.AddListener(OnClickPlay);
        btnCacheObj = transform.FindChild("DetailsPage/Details/BtnCache").gameObject;
        btnCacheObj.GetComponent<Button>().onClick.AddListener(OnClickCache);
        cacheTextObj = transform.FindChild("DetailsPage/Details/CachedText").gameObject;

        // Read before any poster is loaded, so it holds the texture assigned in the prefab.
        DefaultImage = imgVideo.texture;

        toggleSd = transform.Find("DetailsPage/Details/ToggleGroup/BtnStandard").GetComponent<Toggle>();
        toggleSd.onValueChanged.AddListener(OnClickTogSd);
        toggleHd = transform.Find("DetailsPage/Details/ToggleGroup/BtnHigh").GetComponent<Toggle>();
        toggleHd.onValueChanged.AddListener(OnClickTogHd);
        toggleUhd = transform.Find("DetailsPage/Details/ToggleGroup/BtnSuper").GetComponent<Toggle>();
        toggleUhd.onValueChanged.AddListener(OnClickTogUhd);

        for (int i = 0; i < 4; i++)
        {
            tags.Add(transform.FindChild("DetailsPage/Details/Labels/Label" + i).gameObject);
        }

        transform.FindChild("DetailsPage/BtnBack").GetComponent<Button>().onClick.AddListener(OnClickBack);

        // Applies the curved-UI effect to the page widgets, but only when the world root carries
        // the settings component.
        CurvedUISettings curvedUI = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUISettings>();
        if (curvedUI != null)
        {
           curvedUI.AddEffectToChildren();
        }
    }

    public override void Refresh()
    {
      // Frees a poster left from an earlier showing and restores the default; textures with the
      // name tested here are skipped, because DestroyImmediate is called with asset destruction
      // allowed.
      if (!this.imgVideo.texture.name.Equals("yinxing"))
      {
        Object.DestroyImmediate(this.imgVideo.texture, true);
        this.imgVideo.texture = this.DefaultImage;
      }
      // Added here and removed in Hide and StartPlay, so Escape closes this page only while it is
      // active.
      InputManager.OnEscapeClick += this.OnClickBack;
      this.htdData = (HomeToDetailsData) this.data;
      // Shows one label per tag, up to four: with two tags Label0 and Label1 show and Label2 and
      // Label3 hide; with null tags all four hide.
      for (int index = 0; index < 4; ++index)
      {
        if (this.htdData.tags != null)
        {
          if (index < this.htdData.tags.Length)
          {
            this.tags[index].SetActive(true);
            this.tags[index].transform.FindChild("Text").GetComponent<Text>().text = htdData.tags[index].title;
            continue;
          }
          this.tags[index].SetActive(false);
          continue;
        }
        this.tags[index].SetActive(false);
      }
      this.txtTitle.text = this.htdData.title;
      this.txtIntro.text = this.htdData.info;
      this.txtNumber.text = "播放次数：" + this.htdData.number;
      this.txtTime.text = this.htdData.time;
      this.txtDirector.text = this.htdData.director;
      this.vid = this.htdData.videoId;
      this.vsid = this.htdData.vSetId;
      // Play and download are greyed out here and re-enabled only in GetVideoData once play data
      // exists; the favourite buttons are hidden until CheckCache shows one then.
      this.collectBtn.gameObject.SetActive(false);
      this.collectClearBtn.gameObject.SetActive(false);
      this.playBtn.enabled = false;
      this.playBtn.gameObject.GetComponent<Image>().color = Color.grey;
      this.btnCacheObj.GetComponent<Button>().enabled = false;
      this.btnCacheObj.GetComponent<Image>().color = Color.grey;
      // A recommended entry gets its ids, poster and labels from the details call, which then
      // chains to RequestVideos; other entries already carry them.
      if (this.htdData.isRecommend)
            {
          this.RequestDetails(this.htdData.videoId);
          LogUtil.Log(htdData.videoId);
        }
      else
      {
        NetworkManager.Instance.Request(this.htdData.imgURL, tex =>
        {
          // Only a downloaded texture is destroyed, so the default survives repeated loads.
          if (this.imgVideo.texture != this.DefaultImage)
            Object.DestroyImmediate(this.imgVideo.texture, true);
          this.imgVideo.texture = tex;
        });
        this.RequestVideos(this.htdData.vSetId, this.htdData.videoId);
      }
      HomeMenuPage.MenuBig();
    }

    public override void Hide()
    {
      if (!this.imgVideo.texture.name.Equals("yinxing"))
      {
        Object.DestroyImmediate(this.imgVideo.texture, true);
        this.imgVideo.texture = this.DefaultImage;
      }
      InputManager.OnEscapeClick -= this.OnClickBack;
      base.Hide();
    }

    /// <summary>
    /// Chooses the default definition in the order HD, UHD, SD. GetLocalUrl falls back to the
    /// remote URL, so a definition counts as available when it has a downloaded copy or a non-empty
    /// remote URL. Example: empty hd_url and set uhd_url select UHD and grey out the HD toggle.
    /// With nothing available, SD is still selected.
    /// </summary>
    private void InitToggle()
    {
        string localUrlSd = GetLocalUrl(Definition.SD);
        string localUrlHd = GetLocalUrl(Definition.HD);
        string localUrlUhd = GetLocalUrl(Definition.UHD);
        bool sdAvailable = !string.IsNullOrEmpty(localUrlSd);
        bool hdAvailable = !string.IsNullOrEmpty(localUrlHd);
        bool uhdAvailable = !string.IsNullOrEmpty(localUrlUhd);

        toggleSd.enabled = true;
        toggleHd.enabled = true;
        toggleUhd.enabled = true;

        if (hdAvailable)
        {
            toggleHd.isOn = true;
            // Assigned after isOn, so CheckCache runs for the chosen value even if the toggle
            // event has already set it.
            SelectedDefinition = Definition.HD;
        }
        else if (uhdAvailable)
        {
            toggleUhd.isOn = true;
            SelectedDefinition = Definition.UHD;
        }
        else
        {
            toggleSd.isOn = true;
            SelectedDefinition = Definition.SD;
        }

        // Availability is applied after the selection; grey text and no raycast target keep an
        // unavailable toggle from reacting to the pointer.
        toggleSd.enabled = sdAvailable;
        toggleHd.enabled = hdAvailable;
        toggleUhd.enabled = uhdAvailable;
        if (sdAvailable)
        {
            toggleSd.transform.FindChild("Text").GetComponent<Text>().color = Color.white;
            toggleSd.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            toggleSd.transform.FindChild("Text").GetComponent<Text>().color = Color.grey;
            toggleSd.GetComponent<Image>().raycastTarget = false;
        }
        if (hdAvailable)
        {
            toggleHd.transform.FindChild("Text").GetComponent<Text>().color = Color.white;
            toggleHd.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            toggleHd.transform.FindChild("Text").GetComponent<Text>().color = Color.grey;
            toggleHd.GetComponent<Image>().raycastTarget = false;
        }
        if (uhdAvailable)
        {
            toggleUhd.transform.FindChild("Text").GetComponent<Text>().color = Color.white;
            toggleUhd.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            toggleUhd.transform.FindChild("Text").GetComponent<Text>().color = Color.grey;
            toggleUhd.GetComponent<Image>().raycastTarget = false;
        }

    }

    /// <summary>
    /// Saves the favourite with the title from play data, then swaps to the clear button, which
    /// stays unclickable until EnableBtnAfterDelay finishes.
    /// </summary>
    private void OnClickAddCollect()
    {
        htdData = (HomeToDetailsData)data;
        BaseDevice.GetDevice().AddCollect(htdData.vSetId, videoJsonData.name, htdData.imgURL, htdData.info, htdData.videoId);

        collectBtn.gameObject.SetActive(false);
        collectClearBtn.gameObject.SetActive(true);
        collectClearBtn.enabled = false;
        collectClearBtn.GetComponent<Image>().raycastTarget = false;

        UIRoot.Instance.StartCoroutine(EnableBtnAfterDelay(collectClearBtn));
    }

    private void OnClickClearCollect()
    {
        htdData = (HomeToDetailsData)data;
        BaseDevice.GetDevice().DeleteCollect(htdData.vSetId);

        collectClearBtn.gameObject.SetActive(false);
        collectBtn.gameObject.SetActive(true);
        collectBtn.enabled = false;
        collectBtn.GetComponent<Image>().raycastTarget = false;

        UIRoot.Instance.StartCoroutine(EnableBtnAfterDelay(collectBtn));
    }

    /// <summary>
    /// Runs on UIRoot.Instance; after three seconds of scaled time it restores the button and its
    /// raycast target, so taps within that window do nothing.
    /// </summary>
    IEnumerator EnableBtnAfterDelay(Button btn)
    {
        yield return new WaitForSeconds(3);
        btn.enabled = true;
        btn.GetComponent<Image>().raycastTarget = true;
    }

    private void OnClickPlay()
    {
        Utils.CheckNetState(StartPlay);
    }

    /// <summary>
    /// Builds the player's VideoData, with each URL a downloaded path if one exists and otherwise
    /// the remote URL. It records watch history and stores the statistics model and the selected
    /// data in AppConst, which carry them to the loaded scene.
    /// </summary>
    private void StartPlay()
    {
        // Unsubscribed here as well as in Hide, so Escape does not reach this page once playback
        // starts.
        InputManager.OnEscapeClick -= OnClickBack;

        htdData = (HomeToDetailsData)data;

        VideoData videoData = new VideoData();

        videoData.name = videoJsonData.name;
        videoData.sd_url = GetLocalUrl(Definition.SD);
        videoData.hd_url = GetLocalUrl(Definition.HD);
        videoData.uhd_url = GetLocalUrl(Definition.UHD);
        LogUtil.Log("+++++++++++data.selectedUrl:" + videoData.selectedUrl);
        string type = videoJsonData.type;
        videoData.type = type;
        videoData.is_interaction = videoJsonData.is_interaction;
        videoData.scripts = videoJsonData.scripts;
        videoData.definition = this.SelectedDefinition;
        videoData.targetSceneID = (int)Scene.Start;

        BaseDevice.GetDevice().AddWatchHistory(htdData.vSetId, videoData.name, htdData.imgURL, htdData.info, htdData.videoId);

        videoData.videoSetID = htdData.vSetId;
        videoData.imgURL = htdData.imgURL;
        videoData.info = htdData.info;
        videoData.id = htdData.videoId;
        videoData.scripts = videoJsonData.scripts;
        videoData.ad = videoJsonData.ad;

        // GetDetailsData replaced htdData's ids with those from the details response; the ids
        // saved in Refresh are restored before the statistics model is built.
        if (htdData.isRecommend)
        {
            htdData.vSetId = vsid;
            htdData.videoId = vid;
        }

        AppConst.statisticsData = new StatisticsModel(htdData, videoJsonData, SelectedDefinition);
        AppConst.selectedVideoData = videoData;

        // With an empty type no scene is loaded, though history and AppConst have already been
        // updated.
        if (type.Length > 0)
        {
            AppManager.LoadLevel(videoData.GetVideoType());
        }
    }

    private IEnumerator AddHistory(VideoData data)
    {
        BaseDevice.GetDevice().AddWatchHistory(htdData.vSetId, data.name, htdData.imgURL, htdData.info, htdData.videoId);
        yield return null;
    }

    /// <summary>
    /// Refresh passes the entry's videoId as the id in this request path.
    /// </summary>
    private void RequestDetails(string videosetId)
    {
        NetworkManager.Instance.Request(string.Format("{0}{1}{2}", "https://app.vrplayer.example/v1", "/videoset/detail/", videosetId), null,  GetDetailsData);
    }


    /// <summary>
    /// Parses the details JSON, treats the first listed video as the one to play, and writes its
    /// description, set id and video id into htdData before any request that needs them.
    /// </summary>
    private void GetDetailsData(string data)
    {
        htdData = (HomeToDetailsData)this.data;

        DetailData video_details = JsonUtility.FromJson<DetailData>(data);

        htdData.info = video_details.data.desc.ToString();
        string vSetId = video_details.data.id;
        string id = video_details.data.videos[0].id.ToString();

        htdData.videoId = id;
        htdData.vSetId = vSetId;
        txtIntro.text = video_details.data.desc.ToString();
        txtNumber.text = "播放次数：" + video_details.data.numbers.ToString();
        txtTime.text = video_details.data.video_time.ToString();
        txtDirector.text = video_details.data.description.ToString();
        cache = video_details.data.type.ToString().Equals("vr");

        // For type "3d" the poster is the second post_url when there are at least two and the
        // first otherwise, e.g. ["a","b"] gives "b"; other types keep the image URL passed in.
        if (video_details.data.type.ToString().Equals("3d"))
        {
            string[] post_urls = video_details.data.post_url;
            string imgURL = post_urls.Length < 2 ? post_urls[0].ToString() : post_urls[1].ToString();

            htdData.imgURL = imgURL;

            NetworkManager.Instance.Request(imgURL, tex =>
            {
                if (imgVideo.texture != DefaultImage)
                    Object.DestroyImmediate(imgVideo.texture, true);
                imgVideo.texture = tex;
            });
        }
        else
        {
            htdData = (HomeToDetailsData)this.data;

            NetworkManager.Instance.Request(htdData.imgURL, tex =>
            {
                if (imgVideo.texture != DefaultImage)
                    Object.DestroyImmediate(imgVideo.texture, true);
                imgVideo.texture = tex;
            });

        }

        // Labels from the response replace those set in Refresh, using the same four-slot rule.
        Tag[] tagarray = video_details.data.tags;

        for (int i = 0; i < 4; i++)
        {
            if (i < tagarray.Length)
            {
                tags[i].SetActive(true);
                tags[i].transform.FindChild("Text").GetComponent<Text>().text = tagarray[i].title.ToString();
            }
            else
            {
                tags[i].SetActive(false);
            }
        }

        RequestVideos(vSetId, id);
    }

    /// <summary>
    /// The video id is sent both in the path and as a parameter, together with package, app
    /// version, device id and set id.
    /// </summary>
    private void RequestVideos(string videoSetId, string videoId)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        string version = BaseDevice.GetDevice().GetAppVersion();
        parameters.Add("package", "com.galrinex.vr");
        parameters.Add("app_version", version);
        parameters.Add("device", BaseDevice.GetDevice().GetDeviceId());
        parameters.Add("videoset_id", videoSetId);
        parameters.Add("vid", videoId);
        NetworkManager.Instance.Request(string.Format("{0}{1}{2}", "https://app.vrplayer.example/v1", "/videoset/play/", videoId), parameters,  GetVideoData);
    }

    /// <summary>
    /// Stores the play data and enables play and download; InitToggle runs last because it reads
    /// videoJsonData through GetLocalUrl.
    /// </summary>
    private void GetVideoData(string data)
    {
        VideoModelData playData = JsonUtility.FromJson<VideoModelData>(data);

        videoJsonData = playData.data;

        playBtn.enabled = true;
        playBtn.gameObject.GetComponent<Image>().color = Color.white;
        btnCacheObj.GetComponent<Button>().enabled = true;
        btnCacheObj.GetComponent<Image>().color = Color.white;

        InitToggle();
    }

    private void OnClickCache()
    {
        Utils.CheckNetState(StartCache);
    }

    /// <summary>
    /// Downloads the remote URL of the selected definition and shows the cached text at once. The
    /// device receives the definition as the enum's integer value.
    /// </summary>
    private void StartCache()
    {
        htdData = (HomeToDetailsData)data;

        string url = GetVideoUrl(SelectedDefinition);
        string image = htdData.imgURL;
        string name = videoJsonData.name.ToString();
        string type = videoJsonData.type.ToString();
        string is_interaction = videoJsonData.is_interaction.ToString();
        int definition = (int)SelectedDefinition;

        btnCacheObj.SetActive(false);
        cacheTextObj.SetActive(true);
        btnCacheObj.GetComponent<Button>().enabled = false;

        BaseDevice.GetDevice().StartDownload(url, name, image, vid, definition, type, is_interaction);
    }

    private void OnClickTogSd(bool toggle)
    {
        if (!toggle)
            return;
        SelectedDefinition = Definition.SD;
    }
    private void OnClickTogHd(bool toggle)
    {
        if (!toggle)
            return;
        SelectedDefinition = Definition.HD;
    }
    private void OnClickTogUhd(bool toggle)
    {
        if (!toggle)
            return;
        SelectedDefinition = Definition.UHD;
    }
    private void OnClickBack()
    {
        UIManager.ClosePage();
    }

    /// <summary>
    /// Also refreshes the favourite buttons through IsCollect, so every definition change re-syncs
    /// both the download and favourite state.
    /// </summary>
    private void CheckCache(Definition definition)
    {
        IsCollect();

        bool cached = HasCached(definition);

        btnCacheObj.SetActive(!cached);
        cacheTextObj.SetActive(cached);
        btnCacheObj.GetComponent<Button>().enabled = !cached;
    }

    private void IsCollect()
    {
        htdData = (HomeToDetailsData)data;

        bool collected = BaseDevice.GetDevice().IsCollected(htdData.vSetId);

        collectBtn.gameObject.SetActive(!collected);
        collectClearBtn.gameObject.SetActive(collected);
    }

    /// <summary>
    /// Looks up the download by the remote URL; the special result tested here is replaced by that
    /// remote URL, and any non-empty result counts as cached.
    /// </summary>
    private bool HasCached(Definition definition)
    {
        string key = GetVideoUrl(definition);

        string localUrl = BaseDevice.GetDevice().IsDownload(key);

        if (localUrl.Equals("ios123"))
        {
            localUrl = GetVideoUrl(definition);
        }

        return !string.IsNullOrEmpty(localUrl);
    }

    /// <summary>
    /// Maps the definition through Utils.GetDefinitionStr to a play-data field; a string that
    /// matches no case gives an empty URL.
    /// </summary>
    private string GetVideoUrl(Definition definition)
    {
        string definitionStr = Utils.GetDefinitionStr(definition);

        string result = string.Empty;

        switch (definitionStr)
        {
            case "sd_url":
                result = videoJsonData.sd_url.ToString();
                break;
            case "uhd_url":
                result = videoJsonData.uhd_url.ToString();
                break;
            case "hd_url":
                result = videoJsonData.hd_url.ToString();
                break;
        }

        return result;
    }
    /// <summary>
    /// Returns the downloaded path when there is one; an empty result or the special value gives
    /// the remote URL, e.g. an HD video not yet downloaded yields hd_url.
    /// </summary>
    private string GetLocalUrl(Definition definition)
    {
        string url = GetVideoUrl(definition);
        htdData = (HomeToDetailsData)data;

        string localUrl = BaseDevice.GetDevice().IsDownload(url);

        if (string.IsNullOrEmpty(localUrl))
        {
            localUrl = url;
        }

        else if (localUrl.Equals("ios123"))
        {
            localUrl = url;
        }

        return localUrl;
    }
}
