/*
 * Plays top-bottom stereo 180-degree video on two dome meshes, one per eye, under a shared parent.
 * LoadProjection builds both domes and points each eye's material at its half of the frame;
 * UpdateTexture then gives both the same video texture each frame, and SetDefaultTex restores the
 * material's original texture.
 */
using UnityEngine;

public class TopBottom180Player : BaseMediaPlayer
{
    public TopBottom180Player() : base(VideoType.TopBottom180) { }

    protected override void LoadProjection()
    {
        MediaObject = new GameObject("TopBottom180Player");
        MediaObject.transform.SetParent(MediaPlayerParent.transform);

        leftEyeObj = DomeCreator.Create("LeftEye", "Media180Mat");
        // Each dome sits on its own eye layer, so rendering can keep the two eyes apart.
        leftEyeObj.layer = LayerMask.NameToLayer("LeftEye");
        leftMat = leftEyeObj.GetComponent<MeshRenderer>().material;
        // Half height with offset 0.5 samples v from 0.5 to 1, the top half of the frame, for the
        // left eye; the right eye's offset 0 samples the bottom half.
        leftMat.SetTextureScale("_MainTex", new Vector2(1f, 0.5f));
        leftMat.SetTextureOffset("_MainTex", new Vector2(0, 0.5f));
        leftEyeObj.transform.SetParent(MediaObject.transform);
        DefaultTex = leftMat.mainTexture;

        rightEyeObj = DomeCreator.Create("RightEye", "Media180Mat");
        rightEyeObj.layer = LayerMask.NameToLayer("RightEye");
        rightMat = rightEyeObj.GetComponent<MeshRenderer>().material;
        rightMat.SetTextureScale("_MainTex", new Vector2(1f, 0.5f));
        rightMat.SetTextureOffset("_MainTex", new Vector2(0, 0));
        rightEyeObj.transform.SetParent(MediaObject.transform);

        // One scale is shared by both eyes, taken from the left dome's starting value.
        scale = leftEyeObj.transform.localScale;
    }

    public override void UpdateTexture(Texture tex, bool flip)
    {
        if (!HasValidMat())
        {
            LogUtil.LogWarning("Has no valid material!");
            return;
        }

        // Flip is applied to both eyes together when it differs from the stored scale's sign.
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
