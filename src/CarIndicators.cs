/*
 * Turns the dashboard needles by the car's speed, engine RPM and fuel on each physics step. For
 * the locally owned car it also rotates the steering wheel to three times the vehicle's steer
 * angle.
 */
using UnityEngine;

public class CarIndicators : MonoBehaviour
{
    public GameObject pointerSpeed, pointerRPM, pointerFuel;

    private EVP.VehicleController car;
    private CarTornado carInfo;
    public TruckController truckController;
    private Quaternion steerWheelRotation;

    private void Start()
    {
        car = GetComponent<EVP.VehicleController>();
        carInfo = GetComponent<CarTornado>();
    }

    void FixedUpdate()
    {
        if (carInfo.vehicleIsActive)
        {
            // The needle angle is speed minus 120, so 0 km/h points at -120° and 120 km/h at 0°.
            pointerSpeed.transform.localRotation = Quaternion.Euler(pointerSpeed.transform.localEulerAngles.x,
                Mathf.Abs(carInfo.getSpeedInKMH()) - 120, pointerSpeed.transform.localEulerAngles.z);

            // At or below 700 RPM the needle rests at -120°; at 2500 RPM it points at
            // (1800/10)-120 = 60°.
            pointerRPM.transform.localRotation = Quaternion.Euler(pointerRPM.transform.localEulerAngles.x,
                Mathf.Max(0, (carInfo.getEngineRPM() - 700) / 10) - 120, pointerRPM.transform.localEulerAngles.z);

            // Fuel 0 gives -70° and fuel 50 gives 0°.
            pointerFuel.transform.localRotation = Quaternion.Euler(pointerFuel.transform.localEulerAngles.x,
                carInfo.getFuel() * 1.4f - 70, pointerFuel.transform.localEulerAngles.z);

            if (carInfo.photonView.isMine)
            {
                truckController.SetWheelAngle(car.steerAngle * 3);
            }
        }
    }
}
