/*
 * Binds one video tile. The constructor caches its image, name text and detail and play buttons,
 * and it remembers the placeholder texture. InitItem stores a Resource, shows its title and
 * requests its image over the network. Clear and the request callback destroy any texture that is
 * not the placeholder before replacing it, and Destroy clears the tile and then removes its
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using Galrinex.VrPlayer.Model;

public class VideoItem
{
    public VideoItem(GameObject obj)
    {
        ItemObj = obj;

        imgVideo = obj.transform.FindChild("ImgVideo").GetComponent<RawImage>();
        imgSelected = obj.transform.FindChild("ImgSelected");
        txtName = obj.transform.FindChild("ImgSelected/TxtName").GetComponent<Text>();
        Transform btnDetail = obj.transform.FindChild("ImgSelected/BtnDetail");
        btnDetail.GetComponent<Button>().onClick.AddListener(OnDetailClick);
        Transform btnPlay = obj.transform.FindChild("ImgSelected/BtnPlay");
        btnPlay.GetComponent<Button>().onClick.AddListener(OnPlayClick);
        // The texture present at construction is the placeholder; Clear and the image callback
        // both skip destroying it.
        defaultImage = imgVideo.texture;
    }

    public GameObject ItemObj { get; private set; }
    public Resource ItemData { get; private set; }

    public void InitItem(Resource data)
    {
        ItemData = data;
        // data must be non-null, since title and image are read from it directly.
        SetVideoName(data.title);
        SetVideoImage(data.image);
    }

    public void Clear()
    {
        ItemData = null;
        if (imgVideo.texture != defaultImage)
        {
            // Passing allowDestroyingAssets as true frees the downloaded texture at once, and the
            // placeholder check above keeps the shared default alive.
            Object.DestroyImmediate(imgVideo.texture, true);
        }
        imgVideo.texture = defaultImage;
        txtName.text = null;
    }

    public void Destroy()
    {
        Clear();
        // Object.Destroy removes the GameObject at the end of the frame, while ItemObj is set to
        // null right away.
        Object.Destroy(ItemObj);
        ItemObj = null;
    }

    private void SetVideoName(string name)
    {
        if (null == txtName)
        {
            return;
        }
        txtName.text = name;
    }

    private void SetVideoImage(string imgUrl)
    {
        if (null == imgVideo)
        {
            return;
        }
        // The callback destroys the texture being shown (unless that is the placeholder) and puts
        // tex in its place, unless the item was cleared or bound to another image meanwhile.
        NetworkManager.Instance.Request(imgUrl, (Texture2D tex) =>
        {
            if (null == ItemData || ItemData.image != imgUrl)
            {
                return;
            }
            if (imgVideo.texture != defaultImage)
            {
                Object.DestroyImmediate(imgVideo.texture, true);
            }
            imgVideo.texture = tex;
        });
    }

    private void OnDetailClick()
    {

    }

    private void OnPlayClick()
    {

    }

    private RawImage imgVideo;
    private Transform imgSelected;
    private Text txtName;
    private Texture defaultImage;
}
