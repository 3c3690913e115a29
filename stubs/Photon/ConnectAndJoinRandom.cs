// Stand-in for PUN's ConnectAndJoinRandom utility script, which PUN's demo scenes carry so that they run in a room: at
// Start it joins one, here in offline mode (a room of this client's own), which is all the demos need.
using UnityEngine;

public class ConnectAndJoinRandom : MonoBehaviour
{
	void Start()
	{
		if (PhotonNetwork.inRoom) {
			return;
		}
		PhotonNetwork.offlineMode = true;
		PhotonNetwork.CreateRoom(null);
	}
}
