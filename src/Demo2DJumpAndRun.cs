/*
 * Photon's joined-room callback: only the master client continues, and it creates six "Physics
 * Box" scene objects in two columns of three, at x = -4.5 and x = 4.5 and heights 5.5, 4.5 and
 * 3.5.
 */
using UnityEngine;

public class Demo2DJumpAndRun : MonoBehaviour
{
    void OnJoinedRoom()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;  // only the masterclient spawns the items
        }


        // Scene objects belong to the room rather than to a player; group 0 is used and no
        // instantiation data is sent.
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 5.5f, 0), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 4.5f, 0), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 3.5f, 0), Quaternion.identity, 0, null);

        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 5.5f, 0), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 4.5f, 0), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 3.5f, 0), Quaternion.identity, 0, null);
    }
}
