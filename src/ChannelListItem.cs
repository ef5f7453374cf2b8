/*
 * Wraps one channel card prefab so a scrolling list can bind it to a DetailModel, and later bind
 * it again to another. The constructor looks up the child widgets once and keeps the prefab's own
 * texture. InitItem stores the model, rewires the entry and play buttons, starts an asynchronous
 * poster request and fills the name and description text. Clear returns the card to its prefab
 * look. The callback's ItemData check lets a card be recycled before its request returns. A click
 * on the entry copies the model into HomeToDetailsData and opens the details page, while play
 * hands the model to DetailsPlay.
 */
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChannelListItem
{
    #region Public

    public GameObject ItemObj { get; private set; }
    public DetailModel ItemData { get; private set; }
    public Texture2D CacheImage { get; protected set; }

    protected Texture DefaultImage { get; set; }

    public ChannelListItem(GameObject obj)
    {
        ItemObj = obj;
        animator = obj.GetComponent<Animator>();
        tra = ItemObj.transform;
        image = obj.transform.FindChild("ImgChannel").GetComponent<RawImage>();
        // The starting texture is kept so later code can tell a downloaded poster, which is
        // destroyed on replacement, from this prefab texture, which is never destroyed.
        DefaultImage = image.texture;

        Transform txtName = obj.transform.FindChild("TxtName");
        // The cover, name, info and play children are optional here; each field stays null when
        // its child is missing, and Clear and SetVideoName check for that before use.
        imgCover = obj.transform.FindChild("Image (1)");
        if (null != txtName)
        {
            this.txtName = txtName.GetComponent<Text>();
        }

        Transform txtInfo = obj.transform.FindChild("TxtInfo");
        if (txtInfo != null)
        {
            this.txtInfo = txtInfo.GetComponent<Text>();
        }

        btnEntry = obj.transform.FindChild("BtnEntry").GetComponent<Button>();
        Transform play = obj.transform.FindChild("BtnPlay");
        if (null != play)
        {
            btnPlay = play.GetComponent<Button>();
        }
    }

    public void InitItem(DetailModel data)
    {
        ItemData = data;

        ItemObj.GetComponent<EventTrigger>().enabled = true;
        btnEntry.enabled = true;
        btnEntry.gameObject.SetActive(false);
        // The same card is bound many times, so old listeners are removed first; without this each
        // rebind would add one more OnClickItem and a single click would open the page repeatedly.
        btnEntry.onClick.RemoveAllListeners();
        btnEntry.onClick.AddListener(OnClickItem);
        btnPlay.onClick.RemoveAllListeners();
        btnPlay.onClick.AddListener(Play);
        
        string[] url = data.post_url;
        // With one URL the first is used, with two or more the second; for example ["a","b","c"]
        // gives "b". An empty array throws IndexOutOfRangeException here.
        string imgURL = url.Length < 2 ? url[0].ToString () : url[1].ToString();
        Singleton<NetworkManager>.Instance.Request(imgURL, delegate(Texture2D tex) {
            // A poster that comes after the card was cleared or bound again is not shown.
            if (ItemData != data)
            {
                return;
            }
            // The previous downloaded texture is destroyed before replacing it, keeping only one
            // live copy per card.
            if (image.texture != DefaultImage)
            {
                GameObject.DestroyImmediate(image.texture, true);
            }
            image.texture = tex;
        });

        SetVideoName();
    }

    public void Clear()
    {
        // Nulling ItemData makes any poster still in flight fail the ItemData check in the
        // InitItem callback, so it cannot land on a cleared card.
        ItemData = null;
        ItemObj.GetComponent<EventTrigger>().enabled = false;
        btnEntry.gameObject.SetActive(false);

        if (btnPlay != null)
        {
            btnPlay.gameObject.SetActive(false);
        }

        // Only a downloaded texture is destroyed; the prefab texture is shared and is put back on
        // the next line.
        if (image.texture != DefaultImage)
        {
            GameObject.DestroyImmediate(image.texture, true);
        }
        image.texture = DefaultImage;

        if (txtInfo != null)
        {
            txtInfo.text = null;
        }

        if (txtName != null)
        {
            txtName.text = null;
        }

        if (animator != null)
        {
            // The "Normal" trigger sends the card's animator back to its resting state before
            // reuse.
            animator.SetTrigger("Normal");
        }

        if (imgCover != null)
        {
            imgCover.gameObject.SetActive(false);
        }
    }
    #endregion

    #region Protected and Private
    protected void OnClickItem()
    {
        HomeToDetailsData data = new HomeToDetailsData();
        InputManager.OnEscapeClick = null;

        // Only the first video of the set supplies videoId, while vSetId carries the set's own id;
        // an empty videos array throws here.
        data.videoId = ItemData.videos[0].id;
        data.vSetId = ItemData.id;
        LogUtil.Log("++++++++++++++data.videoId" + data.videoId);

        data.title = ItemData.name;
        LogUtil.Log("++++++++++++++++++data.title" + data.title);
        data.videoImg = CacheImage;

        string[] url = ItemData.post_url;
        // The same URL rule as in InitItem is used, so the details page asks for the poster the
        // card showed.
        data.imgURL = url.Length < 2 ? url[0].ToString() : url[1].ToString();
        LogUtil.Log("++++++++++++++++++data.videoImg" + data.videoImg);
        data.info = ItemData.desc;
        LogUtil.Log("+++++++++++++++++++++++++++++data.info" + data.info);
        data.director = ItemData.description;
        LogUtil.Log("++++++++++++++++++++++++++ data.director" + data.director);
        data.actors = ItemData.actors;
        data.tags = ItemData.tags;
        data.time = ItemData.video_time;
        data.number = ItemData.numbers;
        LogUtil.Log("+++++++++++++++++++++++++data.actors" + data.actors);

        UIManager.ShowPage<DetailsPage>(data);
        HomeMenuPage.MenuBig();
        tra.localPosition = new Vector3(tra.localPosition.x, tra.localPosition.y, 0f);
        if (imgCover != null)
        {
            imgCover.gameObject.SetActive(false);
        }
        btnEntry.gameObject.SetActive(false);
        btnPlay.gameObject.SetActive(false);
    }

    private void SetVideoName()
    {
        if (null == txtName)
        {
            return;
        }
        txtName.text = ItemData.name;
        if (null != txtInfo)
        {
            txtInfo.text = ItemData.desc;
        }
    }

    /// <summary>
    /// These widgets are found once by the constructor and reused across every bind.
    /// </summary>
    Transform tra;
    RawImage image;
    Text txtName;
    Text txtInfo;
    Button btnEntry;
    Button btnPlay;
    Transform imgCover;
    Animator animator;

    protected void Play()
    {
        DetailsPlay dp = new DetailsPlay();
        dp.Play (ItemData, CacheImage);
    }
    #endregion
}
