/*
 * Plays top-bottom stereo 360-degree video on two octahedron spheres, one per eye, grouped under a
 * new parent object. Each eye's material gets an _Offset vector that differs only in its second
 * component, 0.5 for the left and 0 for the right, and both spheres share one mirrored scale;
 * UpdateTexture feeds them the same texture, flipping both together when needed.
 */
using UnityEngine;

/// <summary>
/// Media player for top-bottom 360 display model,
/// </summary>
public class TopBottom360Player : BaseMediaPlayer
{
    public TopBottom360Player() : base(VideoType.TopBottom360) { }

    protected override void LoadProjection()
    {
        //left eye
        MediaObject = new GameObject("TopBottom360Player");
        MediaObject.transform.SetParent(MediaPlayerParent.transform);

        leftEyeObj = OctahedronSphereCreator.Create("LeftEye", "Media360Mat", 0);
        leftEyeObj.layer = LayerMask.NameToLayer("LeftEye");
        leftMat = leftEyeObj.GetComponent<MeshRenderer>().material;
        leftMat.SetVector("_Offset", new Vector4(0, 0.5f, 1, 2));
        leftEyeObj.transform.SetParent(MediaObject.transform);
        DefaultTex = leftMat.mainTexture;

        //right eye
        rightEyeObj = OctahedronSphereCreator.Create("RightEye", "Media360Mat", 0);
        rightEyeObj.layer = LayerMask.NameToLayer("RightEye");
        rightMat = rightEyeObj.GetComponent<MeshRenderer>().material;
        rightMat.SetVector("_Offset", new Vector4(0, 0, 1, 2));
        rightEyeObj.transform.SetParent(MediaObject.transform);

        //head to out for renderer
        scale = leftEyeObj.transform.localScale;
        // Negating x mirrors both spheres, and UpdateTexture only ever touches y, so the mirror is
        // kept.
        scale.x *= -1;
        leftEyeObj.transform.localScale = scale;
        rightEyeObj.transform.localScale = scale;
    }

    public override void UpdateTexture(Texture tex, bool flip)
    {
        if (!HasValidMat())
        {
            LogUtil.LogWarning("Has no valid material!");
            return;
        }

        // Compares the request with the current sign of scale.y, so it changes only when the flip
        // value changes; SetDefaultTex passes false and so restores a positive y.
        if (flip != (scale.y < 0))
        {
            scale.y *= -1;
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
            UpdateTexture(DefaultTex, false);
        }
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
}
