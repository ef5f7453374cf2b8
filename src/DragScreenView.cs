/*
 * Turns the object this script sits on by one-finger drags and zooms its child camera by
 * two-finger pinches. Both run only in the scene named VRPlayer. Update picks the gesture each
 * frame. Drag angles are kept in mouseX and mouseY and eased toward; Refresh copies the current
 * rotation back into them.
 */
using UnityEngine;

public class DragScreenView : MonoBehaviour
{

	[SerializeField]
	private Camera camera;

	private float mouseX;

	private float mouseY;

	private float mouseZ;

	private Quaternion rot;

	/// <summary>
	/// Set in Update from 1134 / Screen.width (and 750 / Screen.height for speedScaleH), so on a
	/// 2268-pixel-wide screen drags turn half as far per axis unit.
	/// </summary>
	private float speedScaleW;

	private float speedScaleH;

	private bool isDrag;

	/// <summary>
	/// False by default, so ViewDrag does nothing until DragEnable is set; pinch zoom does not
	/// check it.
	/// </summary>
	private bool dragEnable;

	private float targetFieldOfView;

	private Vector2 oldPosition1;

	private Vector2 oldPosition2;

	/// <summary>
	/// Starts at 0 and keeps the last distance of the previous pinch, so the first frame of a pinch
	/// is compared with that.
	/// </summary>
	private float lastDist;

	private float curDist;

	private float pinchSpeed = 0.5f;

	void Start()
	{
		camera = this.transform.FindChild("Main Camera").GetComponent<Camera>();
	}

	void Update()
	{
		if (!Application.loadedLevelName.Equals("VRPlayer"))
			return;

		speedScaleW = 1134f / Screen.width;
		speedScaleH = 750f / Screen.height;

		if (Input.touchCount == 1) {
			if (Input.GetTouch(0).phase == TouchPhase.Moved) {
				ViewDrag();
			}
		}

		if (Input.touchCount > 1) {
			if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved) {
				ViewZoom();
			}
		}
	}

	public bool DragEnable {
		get {
			return dragEnable;
		}

		set {
			dragEnable = value;
		}
	}

	public void ViewDrag()
	{
		if (!dragEnable) {
			return;
		}

		isDrag = true;

		// Sensitivity follows the field of view: at 30 degrees a drag turns half as far as at 60.
		// Yaw is wrapped into (-180, 180].
		mouseX -= Input.GetAxis("Mouse X") * speedScaleW * camera.fieldOfView / 60f;
		if (mouseX <= -180f) {
			mouseX += 360f;
		} else if (mouseX > 180f) {
			mouseX -= 360f;
		}

		mouseY += Input.GetAxis("Mouse Y") * speedScaleH * camera.fieldOfView / 60f;
		mouseY = Mathf.Clamp(mouseY, -85f, 85f);

		rot = Quaternion.Euler(mouseY, mouseX, mouseZ);
		// Eases 40% of the way from the current rotation each moving frame, so LockView or other
		// turns are blended away unless Refresh runs first.
		transform.rotation = Quaternion.Lerp(transform.rotation, rot, 400f * 0.001f);
	}

	void ViewZoom()
	{
		if (camera == null) {
			return;
		}

		targetFieldOfView = camera.fieldOfView;

		Touch t1 = Input.GetTouch(0);
		Touch t2 = Input.GetTouch(1);

		curDist = Vector2.Distance(t1.position, t2.position);
		// Fingers closing widens the view up to 100 degrees; spreading narrows it down to 25.
		if (curDist < lastDist) {
			targetFieldOfView += Vector2.Distance(t1.deltaPosition, t2.deltaPosition) * pinchSpeed;
			if (targetFieldOfView > 100f) {
				targetFieldOfView = 100f;
			}
		} else {
			targetFieldOfView -= Vector2.Distance(t1.deltaPosition, t2.deltaPosition) * pinchSpeed;
			if (targetFieldOfView < 25f) {
				targetFieldOfView = 25f;
			}
		}

		lastDist = curDist;

		camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, targetFieldOfView, 0.4f);
	}

	public void Refresh()
	{
		mouseX = this.transform.eulerAngles.y;
		// DeltaAngle maps 350 to -10 so the ±85 clamp in ViewDrag works on the copied pitch.
		mouseY = Mathf.DeltaAngle(0f, this.transform.eulerAngles.x);
	}

	public void LockView()
	{
		this.transform.rotation = Quaternion.Euler(350, 0, 0);
	}
}
