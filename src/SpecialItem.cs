/*
 * Binds a brand card that shows a brand logo plus one featured media item, taken as the first
 * entry of data.medias. InitItem wires two buttons: one opens a SpecialPage for the whole brand,
 * and one plays the featured item through DetailsPlay. It also starts two image downloads whose
 * callbacks ignore replies for a card that was cleared or bound again. Clear undoes the binding,
 * hides both buttons and destroys downloaded textures, putting the placeholder back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Galrinex.VrPlayer.Model;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer.Internal;

public class SpecialItem
{
    /// <summary>
    /// Texture found on the logo image at construction; it serves as the placeholder and is never
    /// destroyed.
    /// </summary>
    public Texture DefaultImage;
    public Texture2D CacheImage;
    public SpecialItem(GameObject obj)
    {
        ItemObj = obj;
        tra = obj.transform;
        imgCover = obj.transform.FindChild("Image").gameObject;
        speNameTxt = obj.transform.FindChild("TxtSpeName").GetComponent<Text>();
        txtCount = obj.transform.FindChild("TxtSpeNum").GetComponent<Text>();
        image = obj.transform.FindChild("Img").GetComponent<RawImage>();
        btnEntry = obj.transform.FindChild("BtnEntry").GetComponent<Button>();
        DefaultImage = image.texture;

        imageSpe = obj.transform.FindChild("SpecialListItem/ImgChannel").GetComponent<RawImage>();
        // TxtName is optional; when it is missing, txtName stays null and the featured item's name
        // is skipped.
        Transform nameChild = obj.transform.FindChild("SpecialListItem/TxtName");
        if (null != nameChild)
        {
            txtName = nameChild.GetComponent<Text>();
        }
        btnEntrySpe = obj.transform.FindChild("SpecialListItem/BtnEntry").GetComponent<Button>();
    }

    public GameObject ItemObj
    {
        get;
        private set;
    }

    public BrandModel ItemData
    {
        get;
        private set;
    }

    public DetailModel SpeItemData
    {
        get;
        private set;
    }

    public void InitItem(BrandModel data)
    {
        ItemData = data;
        // medias must have at least one entry.
        SpeItemData = data.medias[0];
        btnEntry.enabled = true;
        // Listeners are removed before adding, so a card reused for another brand fires once per
        // click.
        btnEntry.onClick.RemoveAllListeners();
        btnEntry.onClick.AddListener(OnClickItem);

        btnEntrySpe.enabled = true;
        btnEntrySpe.onClick.RemoveAllListeners();
        btnEntrySpe.onClick.AddListener(Play);

        title = ItemData.title;
        NetworkManager.Instance.Request(data.logo, delegate (Texture2D tex)
        {
            // A poster that comes after the card was cleared or bound again is not shown.
            if (ItemData != data)
            {
                return;
            }
            if (image.texture != DefaultImage)
            {
                Object.DestroyImmediate(image.texture, true);
            }
            image.texture = tex;
        });

        string[] covers = SpeItemData.post_url;
        // The second poster is preferred: with one URL index 0 is used, and with two or more index
        // 1 is used; an empty array throws.
        string coverURL = covers.Length < 2 ? covers[0] : covers[1];
        NetworkManager.Instance.Request(coverURL, delegate (Texture2D tex)
        {
            if (ItemData != data)
            {
                return;
            }
            if (imageSpe.texture != DefaultImage)
            {
                Object.DestroyImmediate(imageSpe.texture, true);
            }
            imageSpe.texture = tex;
        });

        SetVideoName();
    }

    protected void OnClickItem()
    {
        LogUtil.Log("OnClickItem");
        SpecialPage.titleName = title;
        UIManager.ShowPage<SpecialPage>(ItemData);
        // After the page opens, the card's local z is reset to 0 and its cover and both buttons
        // are hidden.
        tra.localPosition = new Vector3(tra.localPosition.x, tra.localPosition.y, 0f);
        imgCover.SetActive(false);
        btnEntry.gameObject.SetActive(false);
        btnEntrySpe.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the card to its empty state for reuse. Setting ItemData to null is what makes
    /// pending download callbacks drop their textures.
    /// </summary>
    public void Clear()
    {
        ItemData = null;
        SpeItemData = null;
        txtCount.text = null;
        if (txtName != null)
        {
            txtName.text = null;
        }

        speNameTxt.text = null;
        btnEntry.gameObject.SetActive(false);
        btnEntrySpe.gameObject.SetActive(false);

        if (image.texture != DefaultImage)
        {
            Object.DestroyImmediate(image.texture, true);
        }
        image.texture = DefaultImage;

        if (imageSpe.texture != DefaultImage)
        {
            Object.DestroyImmediate(imageSpe.texture, true);
        }
        imageSpe.texture = DefaultImage;
    }

    private void SetVideoName()
    {
        speNameTxt.text = title;
        // Example: a total of 12 shows "12个视频".
        txtCount.text = ItemData.total + "个视频";

        if (null == txtName)
        {
            return;
        }
        txtName.text = SpeItemData.name;
    }

    protected void Play()
    {
        DetailsPlay player = new DetailsPlay();
        // A new DetailsPlay is created on each click and given the featured item together with
        // CacheImage.
        player.Play(SpeItemData, CacheImage);
    }

    RawImage image;
    string title;
    Button btnEntry;
    Text speNameTxt;
    RawImage imageSpe;
    Text txtName;
    Button btnEntrySpe;
    Text txtCount;
    GameObject imgCover;
    Transform tra;
}
