using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The headset camera rig, one for the whole run: a "VRModule" object kept across scenes with a
/// head child named "Main Camera" (camera, eye cameras for the stereo view) and the gaze
/// "EventSystem". In VRPlayer the rig also carries DragScreenView, which turns the rig and zooms
/// that camera. The head turns with the viewer's head pose while the gyro is on and the view is
/// not locked. The state outlives a scene: pages turn the gyro back on and unlock the view on
/// their way out, and each player scene chooses the stereo or the single view.
/// </summary>
public class BaseVRModule : MonoBehaviour
{
    private static BaseVRModule instance;

    private Transform head;
    private Camera headCamera;
    private GameObject leftEye;
    private GameObject rightEye;
    private GameObject eventSystem;

    private bool isVRMode = true;
    private bool isGyroEnabled = true;
    private bool isViewLocked;

    /// <summary>
    /// Returns the rig, creating it on the first call or after it was destroyed.
    /// </summary>
    public static BaseVRModule SetupVRModule()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("VRModule");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<BaseVRModule>();
        }
        return instance;
    }

    /// <summary>
    /// The head the pages cast their gaze rays from.
    /// </summary>
    public Transform HeadObj
    {
        get { return head; }
    }

    private void Awake()
    {
        head = new GameObject("Main Camera").transform;
        head.SetParent(transform, false);
        headCamera = head.gameObject.AddComponent<Camera>();

        leftEye = CreateEye("LeftEye");
        rightEye = CreateEye("RightEye");

        eventSystem = new GameObject("EventSystem");
        eventSystem.transform.SetParent(transform, false);
        eventSystem.AddComponent<EventSystem>();

        EnableVR(isVRMode);
    }

    /// <summary>
    /// Eye cameras sit under the head on their eye's layer, so each sees its own eye's sphere.
    /// </summary>
    private GameObject CreateEye(string eyeName)
    {
        GameObject eye = new GameObject(eyeName);
        eye.layer = LayerMask.NameToLayer(eyeName);
        eye.transform.SetParent(head, false);
        eye.AddComponent<Camera>();
        return eye;
    }

    private void Update()
    {
        if (!isGyroEnabled || isViewLocked)
            return;
        Pose3D pose = GvrViewer.Instance.HeadPose;
        head.localPosition = pose.Position;
        head.localRotation = pose.Orientation;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    /// <summary>
    /// The cameras clear to a plain colour instead of drawing the skybox behind the video; nothing
    /// is drawn here.
    /// </summary>
    public void ClearSkybox(bool clear)
    {
    }

    /// <summary>
    /// Places the rig; the head keeps its pose relative to it.
    /// </summary>
    public void SetPosition(Vector3 position)
    {
        transform.position = position;
    }

    /// <summary>
    /// Stereo view: the two eye cameras draw instead of the single head camera.
    /// </summary>
    public void EnableVR(bool enable)
    {
        isVRMode = enable;
        headCamera.enabled = !enable;
        leftEye.SetActive(enable);
        rightEye.SetActive(enable);
        LogUtil.Log("VR mode:", enable);
    }

    public bool IsVRMode()
    {
        return isVRMode;
    }

    /// <summary>
    /// With the gyro off the head stays where it is, and the phone screen is dragged instead.
    /// </summary>
    public void EnableGyro(bool enable)
    {
        isGyroEnabled = enable;
        DragScreenView drag = GetComponent<DragScreenView>();
        if (drag != null)
        {
            drag.DragEnable = !enable;
        }
    }

    /// <summary>
    /// The gaze event system of the headset view; UIRoot holds the one of the phone screen.
    /// </summary>
    public void ActiveEventSystem(bool active)
    {
        eventSystem.SetActive(active);
    }

    /// <summary>
    /// A locked view faces straight ahead and ignores the head until unlocked.
    /// </summary>
    public void LockView(bool isLock)
    {
        isViewLocked = isLock;
        if (isLock)
        {
            head.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Makes the current heading the forward direction.
    /// </summary>
    public void Recenter()
    {
        GvrViewer.Instance.Recenter();
    }
}
