/*
 * Plays side-by-side stereo video on two half domes, one per eye, each sampling one half of the
 * same frame. LoadProjection builds both domes under one root. UpdateTexture then gives both the
 * frame each time, and SetDefaultTex puts the first texture back.
 */
using UnityEngine;

public class LeftRight180Player : BaseMediaPlayer
{
	private Material leftMat;
	private Material rightMat;
	private GameObject leftEyeObj;
	private GameObject rightEyeObj;

	private Vector3 scale;

	public LeftRight180Player()
		: base(VideoType.LeftRight180)
	{
	}

	protected override void LoadProjection()
	{
		MediaObject = new GameObject("LeftRight180Player");
		MediaObject.transform.SetParent(MediaPlayerParent.transform);

		// Each eye's dome sits on its own layer, LeftEye or RightEye.
		leftEyeObj = DomeCreator.Create("LeftEye", "Media180Mat");
		leftEyeObj.layer = LayerMask.NameToLayer("LeftEye");
		leftMat = leftEyeObj.GetComponent<MeshRenderer>().material;
		// Half the texture width with offset 0 shows the left half; the right eye uses offset 0.5
		// for the right half.
		leftMat.SetTextureScale("_MainTex", new Vector2(0.5f, 1f));
		leftMat.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
		leftEyeObj.transform.SetParent(MediaObject.transform);
		// The left material's first texture is kept so SetDefaultTex can restore it.
		DefaultTex = leftMat.mainTexture;

		rightEyeObj = DomeCreator.Create("RightEye", "Media180Mat");
		rightEyeObj.layer = LayerMask.NameToLayer("RightEye");
		rightMat = rightEyeObj.GetComponent<MeshRenderer>().material;
		rightMat.SetTextureScale("_MainTex", new Vector2(0.5f, 1f));
		rightMat.SetTextureOffset("_MainTex", new Vector2(0.5f, 0f));
		rightEyeObj.transform.SetParent(MediaObject.transform);

		// Taken from the left eye and written to both eyes, so both domes share one scale.
		scale = leftEyeObj.transform.localScale;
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
