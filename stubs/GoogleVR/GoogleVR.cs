// Stand-in for the Google VR SDK: the viewer's head pose (no sensors here: the pose is set by the
// host or tests and stays until changed), Recenter, and the gaze input module's pointer.
using UnityEngine;

public class Pose3D
{
    public Vector3 Position { get; internal set; }
    public Quaternion Orientation { get; internal set; } = Quaternion.identity;
}

public class GvrViewer
{
    private static GvrViewer instance;

    public static GvrViewer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GvrViewer();
            }
            return instance;
        }
    }

    public Pose3D HeadPose { get; } = new Pose3D();

    // Turns the head to the given rotation, as the headset's sensors would.
    public void SetHeadRotation(Quaternion rotation)
    {
        HeadPose.Orientation = rotation;
    }

    // Makes the current heading the forward direction: the yaw goes back to zero.
    public void Recenter()
    {
        Vector3 euler = HeadPose.Orientation.eulerAngles;
        HeadPose.Orientation = Quaternion.Euler(euler.x, 0f, euler.z);
    }
}

public interface IGvrGazePointer
{
    void OnGazeDisabled();
}

public class GazeInputModule
{
    public static IGvrGazePointer gazePointer;
}
