using UnityEngine;
using UnityEngine.UI;
using Mobcast.Coffee.FX;

/// <summary>
/// Shows the video flat on a screen-space canvas instead of on a mesh around the camera.
/// </summary>
public class Common2DPlayer : BaseMediaPlayer
{
	private VideoTexture vt;

	public Common2DPlayer()
		: base(VideoType.Common2D)
	{
	}

	protected override void LoadProjection()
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
		var pt = vt.mainTexture;
		// Skips the call when the producer hands back the same texture, so the target is only
		// reset on a change.
		if (null != tex && pt != tex) {
			vt.SetTargetTexture(tex, flip);
		}
	}

	protected override void SetDefaultTex()
	{
		vt.SetTargetTexture(DefaultTex, false);
	}
}
