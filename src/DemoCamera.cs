/*
 * Moves its object along a local direction at a fixed speed. Once more than time seconds have
 * passed, it deactivates itself and activates nextCamera, so cameras can be chained into a loop.
 */
using UnityEngine;

public class DemoCamera : MonoBehaviour
{

    [Tooltip("Local space motion direction")]
    public Vector3 motionDir = Vector3.forward;

    [Tooltip("Speed the camera should move at in units per second")]
    public float speed = 1f;

    [Tooltip("Time this camera should be active before moving to the next")]
    public float time = 5f;

    [Tooltip("Camera to activate after this one")]
    public DemoCamera nextCamera;

    private Vector3 startPos;
    private float timer;

    // Use this for initialization
    void Start()
    {
        timer = 0;
        startPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        transform.Translate(motionDir * speed * Time.deltaTime, Space.Self);

        if (timer > time && nextCamera != null)
        {
            gameObject.SetActive(false);
            nextCamera.gameObject.SetActive(true);

            timer = 0;
            // Reset here, before the next activation, because Start does not run again when the
            // object is reactivated.
            transform.position = startPos;
        }
    }
}
