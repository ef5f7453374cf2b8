/*
 * Binds a card prefab to a LocalRecordModel for a list that reuses its cards. The constructor
 * caches the widgets and the prefab texture. InitItem rewires the entry and play buttons, requests
 * the poster from the record's imagePath and fills the name and description. The poster callback
 * keeps the texture in CacheImage, and OnClickItem and Play pass CacheImage on. Clear destroys a
 * downloaded poster and restores the prefab texture.
 */
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.UI;

public class CollectItem
{
    #region Public

    public GameObject ItemObj { get; private set; }
    public LocalRecordModel ItemData { get; private set; }
    public Texture2D CacheImage { get; protected set; }

    protected Texture DefaultImage { get; set; }
    private Definition SelectedDefinition 
    {
        get { return selectedDefinition; }
        set { selectedDefinition = value; }
    }

    public CollectItem(GameObject obj)
    {
        ItemObj = obj;
        tra = obj.transform;
        image = obj.transform.FindChild("ImgChannel").GetComponent<RawImage>();

        Transform txtName = obj.transform.FindChild("TxtName");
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
        GameObject play = obj.transform.FindChild("BtnPlay").gameObject;
        if (null != play)
        {
            btnPlay = play.GetComponent<Button>();
        }

        // The prefab texture is the one image that Clear and the poster callback must not destroy.
        DefaultImage = image.texture;
    }

    public void InitItem(LocalRecordModel data)
    {
        ItemData = data;
        btnEntry.enabled = true;
        // Removing listeners before adding keeps exactly one handler per button, however many
        // times the card is rebound.
        btnEntry.onClick.RemoveAllListeners();
        btnEntry.onClick.AddListener(OnClickItem);

        btnPlay.enabled = true;
        btnPlay.onClick.RemoveAllListeners();
        btnPlay.onClick.AddListener(Play);

        Singleton<NetworkManager>.Instance.Request(ItemData.imagePath, delegate(Texture2D tex)
        {
            // A poster that comes after the card was cleared or bound again is not shown.
            if (ItemData != data)
            {
                return;
            }
            // The previous downloaded poster is destroyed before the new one is shown, so a
            // rebound card holds one live copy.
            if (image.texture != DefaultImage)
            {
                GameObject.DestroyImmediate(image.texture, true);
            }
            CacheImage = tex;
            image.texture = CacheImage;
        });

        SetVideoName();
    }

    public void Clear()
    {
        // Nulling ItemData invalidates any pending poster callback through its ItemData
        // comparison.
        ItemData = null;
        btnEntry.gameObject.SetActive(false);
        btnPlay.gameObject.SetActive(false);
        if (image.texture != DefaultImage)
        {
            GameObject.DestroyImmediate(image.texture, true);
        }
        if (txtInfo != null)
        {
            txtInfo.text = null;
        }
        if (txtName != null)
        {
            txtName.text = null;
        }
        // The prefab texture is restored only after any downloaded one has been destroyed.
        image.texture = DefaultImage;
    }
    #endregion

    #region Protected and Private

    protected void Play()
    {
        DetailsPlay dp = new DetailsPlay();
        dp.Play (ItemData, CacheImage);
    }

    protected void OnClickItem()
    {
        HomeToDetailsData data = new HomeToDetailsData();

        // A record carries a single id, so it fills both videoId and vSetId.
        data.videoId = ItemData.id;
        LogUtil.Log("++++++++++++++data.videoId" + data.videoId);

        data.title = ItemData.videoName;
        LogUtil.Log("++++++++++++++++++data.title" + data.title);
        data.videoImg = CacheImage;
        data.vSetId = ItemData.id;
        data.imgURL = ItemData.imagePath;
        LogUtil.Log("++++++++++++++++++data.videoImg" + data.videoImg);
        // The record's description fills info, director and actors alike.
        data.info = ItemData.description;
        LogUtil.Log("+++++++++++++++++++++++++++++data.info" + data.info);
        data.director = ItemData.description;
        LogUtil.Log("++++++++++++++++++++++++++ data.director" + data.director);
        data.actors = ItemData.description;
        LogUtil.Log("+++++++++++++++++++++++++data.actors" + data.actors);
        // isRecommend is set to true for every record opened from this card.
        data.isRecommend = true;

        UIManager.ShowPage<DetailsPage>(data);
        tra.localPosition = new Vector3(tra.localPosition.x, tra.localPosition.y, 0f);
    }

    Transform tra;
    RawImage image;
    Text txtName;
    Text txtInfo;
    Button btnEntry;
    VideoData videoJsonData;
    HomeToDetailsData detailData;
    Button btnPlay;

    private void SetVideoName()
    {
        if (null == txtName)
        {
            return;
        }
        txtName.text = ItemData.videoName;
        if (null != txtInfo)
        {
            txtInfo.text = ItemData.description;
        }
    }

    Definition selectedDefinition;
    #endregion
}
