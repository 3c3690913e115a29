/*
 * Reveals a zone's meshes and flags the local player's car when that car sits nearly stopped
 * inside the trigger. The trigger callbacks track whether the locally owned car is inside; Update
 * then shows or hides the collected renderers each frame by that car's speed. Leaving hides them
 * and clears the flag. Outside the two online game types the object destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarForbiddenZone : MonoBehaviour
{
    private bool isInsideThisZone;
    private CarTornado playerCar = null;
    private List<Renderer> renderers = new List<Renderer>();

    private void Start()
    {
        // Destroy takes effect after the current frame, so the renderer gathering below still runs
        // for this object.
        if (GlobalValues.Instance.gameType != GlobalValues.GameType.ONLINE_VERSUS &&
            GlobalValues.Instance.gameType != GlobalValues.GameType.ONLINE_FREE_ROAMING)
        {
            Destroy(this.gameObject);
        }

        if (GetComponent<Renderer>() != null)
        {
            renderers.Add(GetComponent<Renderer>());
        }

        renderers.AddRange(transform.GetComponentsInChildren<Renderer>());
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only the car whose PhotonView is owned locally counts, so other players' cars entering
        // the trigger are ignored.
        if (other.GetComponent<CarCollider>() != null &&
            other.GetComponent<CarCollider>().carInfo.GetComponent<PhotonView>().isMine)
        {
            isInsideThisZone = true;
            playerCar = other.GetComponent<CarCollider>().carInfo;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<CarCollider>() != null &&
            other.GetComponent<CarCollider>().carInfo.GetComponent<PhotonView>().isMine)
        {
            isInsideThisZone = false;

            foreach (var mesh in renderers)
            {
                mesh.enabled = false;
            }

            if (GameController.Instance.getLocalPlayer() != null)
            {
                GameController.Instance.getLocalPlayer().isCarInForbiddenZone = false;
            }
        }
    }

    private void Update()
    {
        if (isInsideThisZone)
        {
            // Speed is taken as an absolute value, so reversing at -1.5 also counts as stopped.
            // Once the flag is set, moving again only hides the meshes; the flag is cleared only
            // in OnTriggerExit.
            if (playerCar != null && Mathf.Abs(playerCar.getSpeed()) < 2f)
            {
                foreach (var mesh in renderers)
                {
                    mesh.enabled = true;
                }

                if (GameController.Instance.getLocalPlayer() != null)
                {
                    GameController.Instance.getLocalPlayer().isCarInForbiddenZone = true;
                }
            }
            else
            {
                foreach (var mesh in renderers)
                {
                    mesh.enabled = false;
                }
            }
        }
    }
}
