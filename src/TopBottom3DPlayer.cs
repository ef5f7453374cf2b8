/*
 * Plays top-bottom 3D video on the left and right screens of the CompleteCinema model found in the
 * scene, rather than on meshes it builds. LoadProjection hides the 2D screen and puts each screen
 * on its eye layer, Show points the left screen at the top half of the frame and the right at the
 * bottom, and the first UpdateTexture rescales both screens once to the frame's proportions.
 */
using UnityEngine;

/// <summary>
/// Media player for tob 3D display model,
/// </summary>
public class TopBottom3DPlayer : BaseMediaPlayer
{
    public TopBottom3DPlayer() : base(VideoType.TopBottom3D) { }

    protected override void LoadProjection()
    {
        //scene default scale.
        MediaObject = GameObject.Find("CompleteCinema");
        leftEyeObj = GameObject.Find("CompleteCinema/LeftScreen");
        rightEyeObj = GameObject.Find("CompleteCinema/RightScreen");
        //建模问题，2D屏幕所在节点会影响播放结果
        var largeScreen = GameObject.Find("CompleteCinema/TwoDScreen");
        largeScreen.ActiveObj(false);
        leftEyeObj.layer = LayerMask.NameToLayer("LeftEye");
        rightEyeObj.layer = LayerMask.NameToLayer("RightEye");
        leftMat = leftEyeObj.GetComponent<MeshRenderer>().material;
        rightMat = rightEyeObj.GetComponent<MeshRenderer>().material;
        DefaultTex = leftMat.mainTexture;
        scale = leftEyeObj.transform.localScale;
        // Mesh bounds of the left screen, used with the frame size to compute the height ratio.
        screenSize = leftEyeObj.GetComponent<MeshFilter>().mesh.bounds.size;
    }

    public override void UpdateTexture(Texture tex, bool flip)
    {
        if (!HasValidMat())
        {
            LogUtil.LogWarning("Has no valid material!");
            return;
        }

        if (!hasRatio)
        {
            hasRatio = true;
            //renderer for left side text.
            var ratio = CalculateRatio(new Vector2(tex.width, tex.height * 0.5f), screenSize);
            scale.y *= ratio.y;
            // Flip is applied only on this first frame; hasRatio stays true, so later flips or
            // size changes don't rescale.
            scale.y = flip ? -scale.y : scale.y;
            leftEyeObj.transform.localScale = scale;
            rightEyeObj.transform.localScale = scale;
        }
        leftMat.mainTexture = tex;
        rightMat.mainTexture = tex;
    }

    protected override void SetDefaultTex()
    {
        if (HasValidMat())
        {
            leftMat.mainTexture = DefaultTex;
            rightMat.mainTexture = DefaultTex;
        }
    }

    public override void Show()
    {
        base.Show();
        if (!HasValidMat())
        {
            LogUtil.LogWarning("Has no valid material!");
            return;
        }
        // Reapplied each time ShowMediaPlayer shows this type; SetDefaultTex leaves these settings
        // and the scale alone.
        leftMat.SetTextureScale("_MainTex", new Vector2(1, 0.5f));
        leftMat.SetTextureOffset("_MainTex", new Vector2(0, 0.5f));
        rightMat.SetTextureScale("_MainTex", new Vector2(1, 0.5f));
        rightMat.SetTextureOffset("_MainTex", new Vector2(0, 0));
    }

    private bool HasValidMat()
    {
        return null != leftMat && null != rightMat;
    }

    private Material leftMat;
    private Material rightMat;
    private GameObject leftEyeObj;
    private GameObject rightEyeObj;
    private Vector3 scale;
    private Vector2 screenSize; //defalut mesh size.
    private bool hasRatio = false; //update ratio in if mp tex ready.
}
