using UnityEngine;

/// <summary>
/// The forecourt of a gas station: while the car this client owns is inside, it can be refuelled
/// for money (CarTornado.insideFuelZone).
/// </summary>
public class FuelZone : MonoBehaviour {

    private void OnTriggerEnter(Collider other) {
        // Reacts only to cars owned by this client, as RepairWorkshop does.
        if (other.GetComponent<CarCollider> () != null && other.GetComponent<CarCollider> ().carInfo.GetComponent<PhotonView>().isMine) {
            other.GetComponent<CarCollider> ().carInfo.setInsideFuelZone ();
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.GetComponent<CarCollider> () != null && other.GetComponent<CarCollider> ().carInfo.GetComponent<PhotonView>().isMine) {
            other.GetComponent<CarCollider> ().carInfo.setOutsideFuelZone ();
        }
    }
}
