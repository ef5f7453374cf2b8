using UnityEngine;
using UnityEngine.UI;
using Mobcast.Coffee.FX;
using RenderHeads.Media.AVProVideo;

/// <summary>
/// Shows the video flat on a screen-space canvas instead of on a mesh around the camera.
/// On Android the video is shown on a flat quad in front of the camera instead.
/// </summary>
public class Common2DPlayer : BaseMediaPlayer
{
	private VideoTexture vt;
	private bool isAndroid;
	private bool hasRatio; //是否校正图象

	public Common2DPlayer()
		: base(VideoType.Common2D)
	{
	}

	/// <summary>
	/// Runs in the base constructor, so the platform is checked here and remembered for the
	/// texture updates.
	/// </summary>
	protected override void LoadProjection()
	{
		isAndroid = Application.platform == RuntimePlatform.Android;
		if (isAndroid)
			LoadAndroidProjection();
		else
			LoadCanvasProjection();
	}

	/// <summary>
	/// 2d player in android device.
	/// Flat quad parented under the shared player root; no default texture is kept, so
	/// SetDefaultTex does nothing.
	/// </summary>
	private void LoadAndroidProjection()
	{
		MediaObject = Common2DCreator.Create("Common2DPlayer", "Media2DMat");
		MediaObject.transform.SetParent(MediaPlayerParent.transform);
	}

	private void LoadCanvasProjection()
	{
		MediaObject = new GameObject("Common2DPlayer");
		MediaObject.transform.SetParent(MediaPlayerParent.transform);

		var cvs = MediaObject.AddComponent<Canvas>();
		cvs.renderMode = RenderMode.ScreenSpaceCamera;
		cvs.pixelPerfect = true;
		// Negative sorting order keeps this canvas behind other screen-space UI.
		cvs.sortingOrder = -100;

		var scaler = MediaObject.AddComponent<CanvasScaler>();
		scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
		scaler.referenceResolution = AppConst.defaultResolution;
		scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;

		// Player Tran
		var tranPlayerObj = new GameObject("PlayerObj");
		tranPlayerObj.transform.SetParent(MediaObject.transform);
		var tranRT = tranPlayerObj.AddComponent<RectTransform>();
		// Zero insets with stretched anchors make the image fill the whole canvas.
		tranRT.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, 0);
		tranRT.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 0);
		tranRT.anchorMin = Vector2.zero;
		tranRT.anchorMax = Vector2.one;
		tranPlayerObj.transform.localPosition = Vector3.zero;

		vt = tranPlayerObj.AddComponent<VideoTexture>();
		vt._setNativeSize = false;
		vt._keepAspectRatio = true;

		vt.raycastTarget = false;

		DefaultTex = vt.mainTexture;
	}

	public override void UpdateTexture(Texture tex, bool flip)
	{
		if (isAndroid)
		{
			UpdateAndroidTexture(tex, flip);
			return;
		}
		var shownTex = vt.mainTexture;
		// Skips the call when the producer hands back the same texture, so the target is only
		// reset on a change.
		if (null != tex && shownTex != tex) {
			vt.SetTargetTexture(tex, flip);
		}
	}

	/// <summary>
	/// Scale is fitted only on the first frame, as on the cinema screen: the height correction
	/// and the flip passed then are kept, so they never stack up on later frames.
	/// </summary>
	private void UpdateAndroidTexture(Texture tex, bool flip)
	{
		if (null == tex)
			return;
		var screen = MediaObject.GetComponent<MeshRenderer>();
		if (null == screen)
			return;

		if (!hasRatio)
		{
			hasRatio = true;

			//convert ratio value to vedio match ratio
			var meshBounds = MediaObject.GetComponent<MeshFilter>()
				.mesh.bounds.size;
			var newscale = MediaObject.transform.localScale;
			var ratio = CalculateRatio(new Vector2(tex.width, tex.height), meshBounds);
			newscale.y *= ratio.y;
			if (flip)
				newscale.y *= -1;
			MediaObject.transform.localScale = newscale;
		}
		screen.material.mainTexture = tex;
	}

	protected override void SetDefaultTex()
	{
		if (isAndroid)
			return;
		vt.SetTargetTexture(DefaultTex, false);
	}
}
