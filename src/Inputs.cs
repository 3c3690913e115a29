/*
 * Reads steering and throttle from the accelerometer on Android or from the Horizontal/Vertical
 * axes elsewhere. Both values are clamped to [-1, 1] and a drive direction sign is derived from
 * throttle. Key toggles and brake state are written onto the given CarController. Nothing is read
 * or changed while that controller's vehicle is inactive.
 */
using UnityEngine;

[System.Serializable]
public class Inputs
{
    [HideInInspector] public float xAxis;
    [HideInInspector] public float yAxis;
    [HideInInspector] public float direction;

    public void Main(CarController controller)
    {
        if (controller.vehicleIsActive == false)
        {
            return;
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            xAxis = Input.acceleration.x;
            yAxis = Input.acceleration.y;
        }
        else
        {
            xAxis = Input.GetAxis("Horizontal");
            yAxis = Input.GetAxis("Vertical");
        }

        // Accelerometer readings are in g and can exceed 1 under hard tilt or shaking, so clamping
        // keeps both sources in the same range.
        xAxis = Mathf.Clamp(xAxis, -1, 1);
        yAxis = Mathf.Clamp(yAxis, -1, 1);

        if (yAxis > 0)
        {
            direction = 1;
        }
        else if (yAxis == 0)
        {
            direction = 0;
        }
        else
        {
            direction = -1;
        }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            controller.awd = !controller.awd;
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            controller.abs = !controller.abs;
        }

        // Holding Space applies the controller's full brake torque; when Space is not held, each
        // call sets the torque back to zero.
        if (Input.GetKey(KeyCode.Space))
        {
            controller.brake = true;
            controller.brakeTorque = controller.maxBrakeTorque;
        }
        else
        {
            controller.brake = false;
            controller.brakeTorque = 0;
        }
    }
}
