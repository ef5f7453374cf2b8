/*
 * Binds a recommended card prefab to a Resource. The constructor finds the entry button, play
 * button and title under an "Image" overlay child, which InitItem hides. InitItem also rewires
 * both buttons, requests the poster from data.image and sets the title. The poster callback keeps
 * the texture in CacheImage. A click builds HomeToDetailsData from the resource and its media and
 * opens the details page, and play hands the resource to DetailsPlay.
 */
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.UI;

public class HotItem
{
    #region Public

    public GameObject ItemObj { get; private set; }
    public Resource ItemData;
    public Texture2D CacheImage;

    public Texture DefaultImage;

    public HotItem(GameObject obj)
    {
        ItemObj = obj;

        tra = obj.transform;
        image = obj.transform.FindChild("Img").GetComponent<RawImage>();
        btnEntry = obj.transform.FindChild("Image/BtnEntry").GetComponent<Button>();
        txtName = obj.transform.FindChild("Image/Image (1)/TxtName").GetComponent<Text>();
        imgCover = obj.transform.FindChild("Image").gameObject;
        GameObject play = obj.transform.FindChild("Image/BtnPlay").gameObject;
        if (null != play)
        {
            btnPlay = play.GetComponent<Button>();
        }

        // The prefab texture is kept so only downloaded posters are ever destroyed.
        DefaultImage = image.texture;
    }

    public void InitItem(Resource data)
    {
        ItemData = data;
        btnEntry.onClick.RemoveAllListeners();
        btnPlay.onClick.RemoveAllListeners();
        btnEntry.onClick.AddListener(OnClickItem);
        btnPlay.onClick.AddListener(Play);
        // The overlay holding the buttons and title starts hidden on each bind, and OnClickItem
        // hides it again.
        imgCover.SetActive(false);
        Singleton<NetworkManager>.Instance.Request(data.image, delegate(Texture2D tex)
        {
            // A poster that comes after the card was cleared or bound again is not shown.
            if (ItemData != data)
            {
                return;
            }
            if (image.texture != DefaultImage)
            {
                GameObject.DestroyImmediate(image.texture, true);
            }

            CacheImage = tex;
            image.texture = tex;
        });

        SetVideoName();
    }

    public void Clear()
    {
        btnEntry.onClick.RemoveAllListeners();
        // Nulling ItemData keeps a poster still in flight from landing on the cleared card.
        ItemData = null;
        if (image.texture != DefaultImage)
        {
            GameObject.DestroyImmediate(image.texture, true);
        }
        image.texture = DefaultImage;
        txtName.text = null;
    }
    #endregion

    #region Protected and Private

    protected void OnClickItem()
    {
        HomeToDetailsData data = new HomeToDetailsData();
        // panoChildID is cleared before the details page opens.
        AppConst.panoChildID = null;
        // videoId comes from media_id and vSetId from the resource's own id, so the two can
        // differ.
        data.videoId = ItemData.media_id;
        data.title = ItemData.title;
        data.videoImg = CacheImage;
        data.vSetId = ItemData.id;
        data.imgURL = ItemData.image;
        data.info = ItemData.media.desc;
        data.tags = ItemData.media.tags;
        data.isRecommend = true;
        UIManager.ShowPage<DetailsPage>(data);

        tra.localPosition = new Vector3(tra.localPosition.x, tra.localPosition.y, 0f);
        imgCover.SetActive(false);
    }

    private void SetVideoName()
    {
        if (null == txtName)
        {
            return;
        }
        txtName.text = ItemData.title;
    }

    RawImage image;
    Button btnEntry;
    Transform tra;
    Text txtName;
    Button btnPlay;
    GameObject imgCover;

    protected void Play()
    {
        DetailsPlay dp = new DetailsPlay();
        dp.Play(ItemData, CacheImage);
    }
    #endregion
}
