/*
 * Spins its object about a local axis each frame; 10 rpm turns it 60 degrees per second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{

    public float rpm = 10f;
    public Vector3 axis = Vector3.right;

    // Update is called once per frame
    void Update()
    {
        float anglePerSecond = rpm * 360f / 60f;
        float angleThisFrame = anglePerSecond * Time.deltaTime;
        transform.Rotate(axis, angleThisFrame);
    }
}
