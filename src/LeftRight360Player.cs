/*
 * Plays side-by-side stereo video on two full spheres, one per eye, both fed the same frame.
 * LoadProjection builds them under one root and sets each material's _Offset. UpdateTexture
 * follows the frame's vertical flip through the shared scale. SetDefaultTex puts the first texture
 * back.
 */
using UnityEngine;

public class LeftRight360Player : BaseMediaPlayer
{
	private Material leftMat;
	private Material rightMat;
	private GameObject leftEyeObj;
	private GameObject rightEyeObj;

	private Vector3 scale;

	public LeftRight360Player()
		: base(VideoType.LeftRight360)
	{
	}

	protected override void LoadProjection()
	{
		MediaObject = new GameObject("LeftRight360Player");
		MediaObject.transform.SetParent(MediaPlayerParent.transform);

		// left eye.
		leftEyeObj = OctahedronSphereCreator.Create("LeftEye", "Media360Mat", 0);
		leftEyeObj.layer = LayerMask.NameToLayer("LeftEye");

		leftMat = leftEyeObj.GetComponent<MeshRenderer>().material;
		// The two eyes' _Offset vectors differ only in the first component, 0 here and 0.5 for the
		// right eye.
		leftMat.SetVector("_Offset", new Vector4(0f, 0f, 2f, 1f));
		leftEyeObj.transform.SetParent(MediaObject.transform);
		// The left material's first texture is kept so SetDefaultTex can restore it.
		DefaultTex = leftMat.mainTexture;

		// right eye.
		rightEyeObj = OctahedronSphereCreator.Create("RightEye", "Media360Mat", 0);
		rightEyeObj.layer = LayerMask.NameToLayer("RightEye");

		rightMat = rightEyeObj.GetComponent<MeshRenderer>().material;
		rightMat.SetVector("_Offset", new Vector4(0.5f, 0f, 2f, 1f));
		rightEyeObj.transform.SetParent(MediaObject.transform);

		scale = leftEyeObj.transform.localScale;
		// Both spheres are mirrored in x once at load. UpdateTexture only changes y, so the mirror
		// stays.
		scale.x *= -1f;

		leftEyeObj.transform.localScale = scale;
		rightEyeObj.transform.localScale = scale;
	}

	public override void UpdateTexture(Texture tex, bool flip)
	{
		// Materials are null until LoadProjection has set them.
		if (!HasValidMat()) {
			LogUtil.LogWarning("Has no valid material!");
			return;
		}

		// The sign of scale.y follows the flip, so later frames with the same flip do nothing.
		if (flip != (scale.y < 0f)) {
			scale.y *= -1f;
			leftEyeObj.transform.localScale = scale;
			rightEyeObj.transform.localScale = scale;
		}

		leftMat.mainTexture = tex;
		rightMat.mainTexture = tex;
	}

	protected override void SetDefaultTex()
	{
		if (HasValidMat()) {
			// Passing flip false turns scale.y positive again if a flipped frame was last shown.
			UpdateTexture(DefaultTex, false);
		}
	}

	private bool HasValidMat()
	{
		return (null != leftMat && null != rightMat);
	}
}
