/*
 * Turns the camera with the device gyroscope while VR mode is on, keeping pitch and roll on the
 * camera and yaw on its parent, offset by a turn-around angle.
 */
using UnityEngine;

public class VRCamera : MonoBehaviour {
    float bumpForwardDistance = 0.1f;
    public GameObject parent;
    float bounceCompensation;

    private void Start()
    {
        Input.compensateSensors = true;
        Input.gyro.enabled = true;
    }

    // Update is called once per frame
    void Update ()
    {
        if (ViewBookAR.instance.vrMode)
        {
            Quaternion attitude = Input.gyro.attitude;
            // Negating z and w converts the gyro's right-handed attitude into Unity's left-handed
            // frame.
            attitude = new Quaternion(attitude.x, attitude.y, -attitude.z, -attitude.w);

            transform.rotation = Quaternion.Euler(90f, 0f, 0f) * attitude;
            // Clearing local yaw leaves turning left and right to the parent alone.
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 0, transform.localEulerAngles.z);

            parent.transform.rotation = Quaternion.Euler(90f, bounceCompensation, 0f) * attitude;
            parent.transform.localEulerAngles = new Vector3(0, parent.transform.localEulerAngles.y, 0);
        }
        
	}

    public void TurnAround()
    {
        // Each call adds a half turn, so two calls give 360, the same facing as none.
        bounceCompensation += 180;
        parent.transform.Translate(Vector3.forward * bumpForwardDistance, Space.Self);
    }
}
