/*
 * Shows one local video file as a card from a LocalModel. The poster is read from disk by a
 * coroutine that runs on the UIRoot singleton, since this class has no StartCoroutine of its own.
 * The play button opens a dialog to choose a play mode. The chosen mode builds a VideoData with
 * the file path in its HD slot, stores it in AppConst.selectedVideoData and loads the level for
 * its video type.
 */
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Utils = Galrinex.VrPlayer.Internal.Utils;

public class NativeItem
{
    #region Public
    public GameObject ItemObj { get; private set; }
    public LocalModel ItemData { get; private set; }
    public Texture2D CacheImage { get; protected set; }

    protected Texture DefaultImage { get; set; }

    public NativeItem(GameObject obj)
    {
        ItemObj = obj;
        tra = obj.transform;
        Transform txtName = obj.transform.FindChild("TxtTitle");
        if (null != txtName)
        {
            this.txtName = txtName.GetComponent<Text>();
        }
        LogUtil.Log("++++++++++++++++++++++++++txtName");
        Transform play = obj.transform.FindChild("BtnPlay");
        if (null != play)
        {
            btnPlay = play.GetComponent<Button>();
            // The constructor adds OnClickPlay, and InitItem removes and re-adds it, so the button
            // keeps a single handler.
            btnPlay.onClick.AddListener(OnClickPlay);
        }
        LogUtil.Log("++++++++++++++++++++++++++btnPlay");
        image = obj.transform.FindChild("BtnGroup").GetComponent<RawImage>();
        // The image found on BtnGroup starts with the prefab texture, which is never destroyed.
        DefaultImage = image.texture;
    }
    #endregion

    #region Protected and Private

    public void Clear()
    {
        // Nulling ItemData makes a disk load still in progress fail the check in the InitItem
        // callback.
        ItemData = null;
        btnPlay.gameObject.SetActive(false);
        if (image.texture != DefaultImage)
        {
            GameObject.DestroyImmediate(image.texture, true);
        }
        image.texture = DefaultImage;
    }

    public void InitItem(LocalModel data)
    {
        ItemData = data;
        btnPlay.onClick.RemoveAllListeners();
        btnPlay.onClick.AddListener(OnClickPlay);
        Singleton<UIRoot>.Instance.StartCoroutine(LoadLocalImage("file://" + data.imagePath, delegate (Texture2D tex) {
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
            image.texture = CacheImage;
        }));

        SetInterface ();
    }

    IEnumerator LoadLocalImage(string url, System.Action<Texture2D> onRespond)
    {
        WWW www = new WWW(url);
        // Yielding on the WWW suspends the coroutine until the read finishes or fails.
        yield return www;
        // A poster that cannot be read leaves the card's own image.
        if (onRespond != null && string.IsNullOrEmpty(www.error))
        {
            onRespond(www.texture);
        }
        yield break;
    }

    protected void OnClickItem()
    {
        tra.localPosition = new Vector3(tra.localPosition.x, tra.localPosition.y, 0f);
    }

    Transform tra;
    RawImage image;
    Text txtName;
    Button btnPlay;
    VideoType videoType;
    /// <summary>
    /// type starts as "vr", and the two toggle handlers switch it only when their toggle turns on.
    /// </summary>
    string type = "vr";

    private void OnClickToggle360(bool toggle)
    {
        if (!toggle)
        {
            return;
        }

        type = "vr";
    }

    private void OnClickToggle3D(bool toggle)
    {
        if (!toggle)
        {
            return;
        }

        type = "3d_left_right";
    }

    private void OnClickPlay()
    {
        CommonTipManager.ShowSelectTypeDialogTip(delegate (string playMode)
        {
            // The statistics data is cleared before a local file plays.
            AppConst.statisticsData = null;
            VideoData videoData = new VideoData();
            videoData.sd_url = string.Empty;
            // Only the HD slot carries the file path, and definition is set to HD below with
            // isLocal true.
            videoData.hd_url = ItemData.videoPath;
            videoData.uhd_url = string.Empty;
            LogUtil.Log("++++++++++++++++selectedUrl" + videoData.selectedUrl);
            videoData.targetSceneID = (int)Scene.Start;
            videoData.type = playMode;
            LogUtil.Log(playMode + "类型下标");

            videoData.definition = Definition.HD;
            videoData.isLocal = true;

            AppConst.selectedVideoData = videoData;
            // The level to load is chosen from the video type of the VideoData just stored.
            AppManager.LoadLevel(videoData.GetVideoType());
        });
    }

    private void SetInterface()
    {
        LogUtil.Log("+++++++++++++++++++++SetInterface");
        if (null == txtName)
        {
            return;
        }
        txtName.text = ItemData.videoName;
        LogUtil.Log("++++++++++++++++txtName.text"+ txtName.text);
    }
    #endregion
}
