/*
 * Shows side-by-side 3D video on two eye screens under the cinema root. LoadProjection hides the
 * 2D screen, puts each eye screen on its named layer, caches both materials, and takes the default
 * texture, scale and mesh size from the left screen. UpdateTexture gives the same frame to both
 * materials. On the first frame it also corrects the vertical scale of both screens. Show then
 * tiles each material so the left screen samples the left half of the frame and the right screen
 * the right half.
 */
using UnityEngine;

public class LeftRight3DPlayer : BaseMediaPlayer
{
    private Material leftMat;
    private Material rightMat;      

    private GameObject leftEyeObj;
    private GameObject rightEyeObj;    

    private Vector3 scale;  //大屏幕scale尺寸
    private Vector2 screenSize; //大屏幕尺寸   
    private bool hasRatio; //是否校正图象

    public LeftRight3DPlayer() : base(VideoType.LeftRight3D)
    {     
    }

    protected override void LoadProjection()
    {
        MediaObject = GameObject.Find("CompleteCinema");
        leftEyeObj = GameObject.Find("CompleteCinema/LeftScreen");
        rightEyeObj = GameObject.Find("CompleteCinema/RightScreen");

        GameObject twoDObj = GameObject.Find("CompleteCinema/TwoDScreen");
        twoDObj.ActiveObj(false);

        leftEyeObj.layer = LayerMask.NameToLayer("LeftEye");
        rightEyeObj.layer = LayerMask.NameToLayer("RightEye");

        leftMat = leftEyeObj.GetComponent<MeshRenderer>().material;
        rightMat = rightEyeObj.GetComponent<MeshRenderer>().material;

        DefaultTex = leftMat.mainTexture;

        // Only the left screen's scale and mesh are read, and the result is applied to both
        // screens.
        scale = leftEyeObj.transform.localScale;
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

            // Each eye sees half the frame width, so a 3840x1080 frame is treated as 1920x1080.
            Vector2 ratio = CalculateRatio(new Vector2(tex.width * 0.5f, 
                                                       tex.height), 
                                           screenSize);
            // Only the y scale is changed, and ratio.x goes unused.
            scale.y *= ratio.y;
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

        // Tiling 0.5 with offset 0 maps u to 0–0.5 on the left screen. Offset 0.5 maps the right
        // screen to 0.5–1.
        leftMat.SetTextureScale("_MainTex", new Vector2(0.5f, 1.0f));
        leftMat.SetTextureOffset("_MainTex", new Vector2(0.0f, 0.0f));

        rightMat.SetTextureScale("_MainTex", new Vector2(0.5f, 1.0f));
        rightMat.SetTextureOffset("_MainTex", new Vector2(0.5f, 0.0f));
    }

    /// <summary>
    /// Both materials stay null until LoadProjection has run.
    /// </summary>
    private bool HasValidMat()
    {
        return null != leftMat && null != rightMat;
    }
}
