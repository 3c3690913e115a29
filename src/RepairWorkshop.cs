/*
 * Shows a repair zone's renderers to the local player only while they drive their own damaged car
 * outside the zone. When a locally owned car's CarCollider enters or leaves the trigger, the car's
 * info is told it is inside or outside the repair zone, and the renderers are hidden or restored.
 * Update rechecks visibility every frame from the local player's car and its health. The trigger
 * callbacks and Update share isInsideThisZone and showRenderToPlayer.
 */
using UnityEngine;

public class RepairWorkshop : MonoBehaviour {

    public Renderer[] renderers;

    private bool isInsideThisZone = false;

    private bool showRenderToPlayer = true;

    void Start () {
        if (GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING) {
            transform.parent.GetComponent<StaticTornadoObject> ().enabled = false;
        }
    }

    private void OnTriggerEnter(Collider other) {
        // Only cars whose PhotonView is local count, so other players' cars never change this
        // zone's state.
        if (other.GetComponent<CarCollider> () != null && other.GetComponent<CarCollider> ().carInfo.GetComponent<PhotonView>().isMine) {
            isInsideThisZone = true;
            other.GetComponent<CarCollider> ().carInfo.setInsideRepairZone ();
            foreach(Renderer renderer in renderers) {
                renderer.enabled = false;
            }
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.GetComponent<CarCollider> () != null && other.GetComponent<CarCollider> ().carInfo.GetComponent<PhotonView>().isMine) {
            isInsideThisZone = false;
            other.GetComponent<CarCollider> ().carInfo.setOutsideRepairZone ();
            // Renderers return on exit only if Update currently wants them shown.
            if (showRenderToPlayer) {
                foreach (Renderer renderer in renderers) {
                    renderer.enabled = true;
                }
            }
        }
    }

    void Update () {
	    // Visible only when outside the zone, seated in a locally owned car whose health is below
	    // maxHealth; showRenderToPlayer keeps renderers from being reassigned every frame.
	    if (!isInsideThisZone && GameController.Instance.getLocalPlayer () != null && GameController.Instance.getLocalPlayer ().isInsideCar
            && GameController.Instance.getLocalPlayer ().getInteractCar () != null && GameController.Instance.getLocalPlayer ().getInteractCar ().photonView.isMine 
            && GameController.Instance.getLocalPlayer ().getInteractCar ().health < GameController.Instance.getLocalPlayer ().getInteractCar ().maxHealth) {
            if (!showRenderToPlayer) {
                showRenderToPlayer = true;
                foreach (Renderer renderer in renderers)
                {
                    renderer.enabled = true;
                }
            }
        } else if (showRenderToPlayer) {
            showRenderToPlayer = false;
            foreach (Renderer renderer in renderers) {
                renderer.enabled = false;
            }
        }
	}
}
