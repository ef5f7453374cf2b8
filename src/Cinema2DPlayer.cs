/*
 * Shows 2D video on the single cinema screen mesh. LoadProjection finds that screen, hides the
 * left and right eye screens, and caches the screen's material, default texture, local scale and
 * mesh size. The first UpdateTexture call rescales the screen once, using CalculateRatio on the
 * video and screen sizes, and mirrors it if flip is set. Later frames only swap the texture. Show
 * resets tiling so the whole image is drawn.
 */
using UnityEngine;

public class Cinema2DPlayer : BaseMediaPlayer
{    
    private Material playerMat;    
    private Vector3 scale;  //大屏幕scale尺寸
    private Vector2 screenSize; //大屏幕尺寸    
    private bool hasRatio; //是否校正图象
    
    public Cinema2DPlayer() : base(VideoType.Cinema2D)
    {        
    }

    protected override void LoadProjection()
    {
        MediaObject = GameObject.Find("CompleteCinema/TwoDScreen");
        GameObject leftEyeObj = GameObject.Find("CompleteCinema/LeftScreen");
        GameObject rightEyeObj = GameObject.Find("CompleteCinema/RightScreen");

        leftEyeObj.ActiveObj(false);
        rightEyeObj.ActiveObj(false);

        playerMat = MediaObject.GetComponent<MeshRenderer>().material;
        DefaultTex = playerMat.mainTexture;

        scale = MediaObject.transform.localScale;
        screenSize = MediaObject.GetComponent<MeshFilter>().mesh.bounds.size;
    }

    public override void UpdateTexture(Texture tex, bool flip)
    {
        // hasRatio is never cleared here, so the first frame's size and flip decide the scale for
        // good.
        if (!hasRatio)
        {
            hasRatio = true;

            Vector2 ratio = CalculateRatio(new Vector2(tex.width, tex.height),
                                           screenSize);
            scale.x *= ratio.x;
            scale.y *= ratio.y;
            // A negative y scale mirrors the mesh vertically.
            scale.y = flip ? -scale.y : scale.y;

            MediaObject.transform.localScale = scale;
        }

        playerMat.mainTexture = tex;
    }

    protected override void SetDefaultTex()
    {
        playerMat.mainTexture = DefaultTex;
    }

    public override void Show()
    {
        base.Show();

        if (null == playerMat)
        {
            LogUtil.LogWarning("playerMat is null!");
            return;
        }

        // Draws the full texture (scale 1, offset 0), with no half-width tiling.
        playerMat.SetTextureScale("_MainTex", new Vector2(1.0f, 1.0f));
        playerMat.SetTextureOffset("_MainTex", new Vector2(0.0f, 0.0f));
    }
}
