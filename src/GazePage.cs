/*
 * Drives a gaze reticle and a dwell-click for a VR view. Refresh starts a per-frame coroutine on
 * UIRoot that casts a ray from the head position and places the reticle along it. While the ray
 * rests on BtnUnlockView, the coroutine fills the reticle and clicks the button after one second.
 * While the reticle is hidden, the unlock button fades out over fadeTime seconds. Hide clears
 * isRunning and stops the coroutine.
 */
using Galrinex.VrPlayer.Internal;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GazePage : UIPage
{
    private Image gazeImg;
    private Transform gazeObj;

    public GazePage() : base(UIType.Root3D, UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/GazePage";
    }

    public override void Awake(GameObject go)
    {
        gazeImg = go.transform.Find("GazeCircle").GetComponent<Image>();
        gazeObj = go.transform.FindChild("GazeCircle");

        Transform worldRoot = Singleton<UIRoot>.Instance.gameObject.transform.FindChild("WorldRoot");
        // The live hall has no cinema page: there the button stays null until the gaze finds one.
        Transform unlockView = worldRoot.FindChild("PlayerCinemaPage(Clone)/BtnUnlockView");
        if (null != unlockView)
            btnUnlockView = unlockView.GetComponent<Button>();
    }

    public override void Refresh()
    {
        // Every Refresh starts the loop again; Hide stops it, so only one loop runs at a time.
        triggerCoroutine = Singleton<UIRoot>.Instance.StartCoroutine(TriggerButton());
    }

    public override void Hide()
    {
        isRunning = false;
        Singleton<UIRoot>.Instance.StopCoroutine(triggerCoroutine);
        base.Hide();
    }
    

    /// <summary>
    /// Seconds the ray has rested on BtnUnlockView; reset whenever the ray leaves it and after each
    /// click.
    /// </summary>
    private float clickTime = 0f;

    private Button btnUnlockView;
    private bool isShowGaze = false;
    /// <summary>
    /// Seconds the reticle has been hidden; this drives the unlock button's fade.
    /// </summary>
    private float gazeTime = 0f;

    private Color unlockBtnColor = Color.white;
    private float fadeTime = 15f;

    private bool isRunning;
    private Coroutine triggerCoroutine;
    private System.Collections.IEnumerator TriggerButton()
    {
        isRunning = true;

        while (isRunning)
        {
            var headPos = GvrViewer.Instance.HeadPose.Position;
            var headRotation = GvrViewer.Instance.HeadPose.Orientation;
            var direction = headRotation * Vector3.forward;
            // Only the head's pitch is kept: yaw and roll are dropped, so the ray always lies in
            // the plane of world forward and up. Looking 30 degrees up with any yaw gives forward
            // tilted 30 degrees up, since rayDir.y equals direction.y.
            var devicePitch = Mathf.Rad2Deg * Mathf.Asin(direction.y);
            var rayDir = Quaternion.AngleAxis(-devicePitch, Vector3.right) * Vector3.forward;

            var ray = new Ray(headPos, rayDir);

            // The reticle sits 2 units along the ray from the head.
            gazeObj.position = headPos + 2f * rayDir;

            Debug.DrawRay(ray.origin, rayDir * 100);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // The reticle hides over objects whose name ends in Screen and shows over anything
                // else the ray hits.
                isShowGaze = !hit.transform.name.EndsWith("Screen");

                if (hit.transform.name.Equals("BtnUnlockView"))
                {
                    if (null == btnUnlockView)
                    {
                        btnUnlockView = hit.transform.GetComponent<Button>();
                    }
                    PointerEventData ped = new PointerEventData(EventSystem.current);
                    // The pressed sprite shows during the dwell and the highlighted sprite at all
                    // other times.
                    btnUnlockView.image.sprite = btnUnlockView.spriteState.pressedSprite;
                    clickTime += Time.deltaTime;
                    // After one second of dwell, the click goes to the hit object's own Button,
                    // the timer restarts and the reticle is hidden for this frame.
                    if (clickTime >= 1f)
                    {
                        hit.transform.GetComponent<Button>().OnPointerClick(ped);
                        clickTime = 0f;
                        isShowGaze = false;
                    }
                }
                else
                {
                    clickTime = 0f;
                    if (null != btnUnlockView)
                        btnUnlockView.image.sprite = btnUnlockView.spriteState.highlightedSprite;
                }
            }
            else
            {
                clickTime = 0f;
                // Looking at nothing resets the dwell and shows the reticle.
                isShowGaze = true;

                if (null != btnUnlockView)
                    btnUnlockView.image.sprite = btnUnlockView.spriteState.highlightedSprite;
            }

            if (!isShowGaze)
                gazeTime += Time.deltaTime;
            else
                gazeTime = 0f;

            if (null != btnUnlockView)
            {
                // Alpha is 1 - gazeTime / fadeTime, so with 15 the button is half transparent
                // after 7.5 hidden seconds and reaches zero at 15.
                unlockBtnColor.a = 1f - gazeTime / fadeTime;
                btnUnlockView.image.color = unlockBtnColor;
            }

            gazeObj.ActiveObj(isShowGaze);
            // The fill runs from 0 to 1 over the one-second dwell; half a second gives 0.5.
            gazeImg.fillAmount = Mathf.Clamp01(clickTime / 1f);

            yield return null;
        }


    }

    private void ActiveUnlockBtn(bool active)
    {
        // SetActive is called only when the button is known and its own active flag differs from
        // the requested state.
        if (null != btnUnlockView && btnUnlockView.gameObject.activeSelf != active)
            btnUnlockView.gameObject.SetActive(active);
    }
}
