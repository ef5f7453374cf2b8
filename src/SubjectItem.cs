/*
 * Binds a subject card to a SubjectModel. InitItem wires the entry button to open a
 * SubjectListPage, fills the title and subtitle, and downloads the cover image. A download that
 * finishes after Clear or a rebind is dropped by comparing ItemData with the data it was started
 * for. Clear hides the button and restores the placeholder texture, destroying any downloaded one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Galrinex.VrPlayer.Model;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer.Internal;

public class SubjectItem
{
    RawImage image;
    Text txtName;
    Text txtSubTitle;
    Button btnEntry;
    Transform tra;
    string title;
    GameObject imgCover;

    public SubjectItem(GameObject obj)
    {
        ItemObj = obj;
        tra = obj.transform;
        imgCover = obj.transform.FindChild("Image").gameObject;
        image = obj.transform.FindChild("Img").GetComponent<RawImage>();
        // The Img texture present at construction is kept as the placeholder and is never
        // destroyed.
        DefaultImage = image.texture;
        Transform titleTxt = obj.transform.FindChild("TitleTxt");
        // TitleTxt is optional; without it, SetVideoName writes neither the title nor the
        // subtitle.
        if (null != titleTxt)
        {
            txtName = titleTxt.GetComponent<Text>();
        }
        txtSubTitle = obj.transform.FindChild("SubTitleTxt").GetComponent<Text>();
        btnEntry = obj.transform.FindChild("BtnEntry").GetComponent<Button>();
    }

    public GameObject ItemObj
    {
        get;
        private set;
    }

    public SubjectModel ItemData
    {
        get;
        private set;
    }

    public Texture2D CacheImage
    {
        get;
        protected set;
    }

    protected Texture DefaultImage
    {
        get;
        set;
    }

    public void InitItem(SubjectModel data)
    {
        ItemData = data;
        btnEntry.enabled = true;
        // Clearing first keeps a single listener per click when the card is reused.
        btnEntry.onClick.RemoveAllListeners();
        btnEntry.onClick.AddListener(OnClickItem);
        btnEntry.gameObject.SetActive(false);
        title = ItemData.title;
        NetworkManager.Instance.Request(ItemData.image, delegate (Texture2D tex)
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
        SetVideoName();
    }

    public void Clear()
    {
        ItemData = null;
        btnEntry.gameObject.SetActive(false);
        if (image.texture != DefaultImage)
        {
            Object.DestroyImmediate(image.texture, true);
        }
        image.texture = DefaultImage;
    }

    protected void OnClickItem()
    {
        LogUtil.Log("OnClickItem");
        // The static title is set before the page is shown with this subject as its argument.
        // Afterwards the card's z is reset to 0 and its button and cover are hidden.
        SubjectListPage.titleName = title;
        UIManager.ShowPage<SubjectListPage>(ItemData);
        tra.localPosition = new Vector3(tra.localPosition.x, tra.localPosition.y, 0f);
        btnEntry.gameObject.SetActive(false);
        imgCover.SetActive(false);
    }

    private void SetVideoName()
    {
        // The subtitle is written only when the title field exists too.
        if (null == txtName)
        {
            return;
        }
        txtName.text = ItemData.title;
        txtSubTitle.text = ItemData.sub_title;
    }
}
