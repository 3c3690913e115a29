using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Trigger volume on one car part or seat; hands the touching player this car and trigger so they
/// can interact with it.
/// </summary>
public class CarPlayerTrigger : MonoBehaviour {



    // Car Parts
    public enum TriggerType
    {
        NONE,
        DRIVER_SEAT,
        COPILOT_SEAT,
        CAR_HOOD,
        CAR_TRUNK,
        CAR_PODS,
        CAR_FUEL,
        CAR_WHEEL_FL,
        CAR_WHEEL_FR,
        CAR_WHEEL_RL,
        CAR_WHEEL_RR
    }

    public CarTornado car;
    public TriggerType triggerType;
    public Transform lookAtPosition;

    private List<GameObject> blockingDriverObjects = new List<GameObject>();
    private List<GameObject> blockingCopilotObjects = new List<GameObject>();


    void OnTriggerEnter(Collider other)
    {
        // Check if the collided object is in the right layer
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            if (other.GetComponent<Player>() != null && !other.GetComponent<Player>().isInsideCar)
            {
                // Any part is offered when this client owns the car's PhotonView; otherwise a part
                // is offered to a player whose current interaction is not a seat, and the player then
                // tells a non-owner on a seat that the car is locked or someone else's.
                if  (car.photonView.isMine  // Any seat
                || (other.GetComponent<Player>().carInteractionType != TriggerType.DRIVER_SEAT && other.GetComponent<Player>().carInteractionType != TriggerType.COPILOT_SEAT))
                {
                    other.GetComponent<Player>().setInteractCar(car, this);
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Check if the collided object is in the right layer
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            if (other.GetComponent<Player>() != null && !other.GetComponent<Player>().isInsideCar)
            {
                // Only clears the interaction this trigger set, so leaving one part does not wipe
                // an overlapping part's offer.
                if (other.GetComponent<Player>().carInteractionType == this.triggerType)
                {
                    other.GetComponent<Player>().resetInteractCar();
                }
            }
        }
    }
}
