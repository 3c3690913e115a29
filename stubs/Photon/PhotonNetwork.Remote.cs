// Stand-in for the other clients of PUN's online mode and for the in-process server they share: the server can be
// stopped (connecting then fails and connected clients drop); a room can be opened by another player; remote players
// join and leave the local player's room, set their properties, instantiate their objects and send RPCs
// (PhotonView.RpcFrom); the RPCs sent to them are kept in their ReceivedRpcs.
using UnityEngine;

public static partial class PhotonNetwork
{
	private static bool running = true;

	public static bool serverRunning
	{
		get { return running; }
		set
		{
			running = value;
			if (!running && state != ClientState.PeerCreated) {
				PhotonHandler.Clear();
				LeaveCurrentRoom();
				state = ClientState.PeerCreated;
				SendMonoMessage("OnConnectionFail", "DisconnectByServerTimeout");
				SendMonoMessage("OnDisconnectedFromPhoton");
			}
		}
	}

	/// <summary>A fresh server: the client disconnected, every room closed, the server running.</summary>
	public static void ResetServer()
	{
		Disconnect();
		serverRooms.Clear();
		running = true;
	}

	/// <summary>A room that another player made (and whose scene he loaded); returns that player, its master client.</summary>
	public static PhotonPlayer CreateRemoteRoom(string roomName, RoomOptions roomOptions, string masterName, string levelName)
	{
		Room remoteRoom = new Room(roomName, roomOptions);
		PhotonPlayer master = new PhotonPlayer(0, masterName);
		remoteRoom.AddPlayer(master);
		remoteRoom.loadedLevel = levelName;
		serverRooms.Add(remoteRoom);
		return master;
	}

	/// <summary>Another player joins the local player's room.</summary>
	public static PhotonPlayer AddRemotePlayer(string nickName)
	{
		if (offline || currentRoom == null) {
			Debug.LogError("AddRemotePlayer() failed: the client is not in an online room.");
			return null;
		}
		PhotonPlayer remote = new PhotonPlayer(0, nickName);
		currentRoom.AddPlayer(remote);
		SendMonoMessage("OnPhotonPlayerConnected", remote);
		return remote;
	}

	/// <summary>A remote player leaves the room: the objects he instantiated go with him.</summary>
	public static void RemoveRemotePlayer(PhotonPlayer remote)
	{
		if (currentRoom == null || remote == localPlayer || !currentRoom.players.Contains(remote)) {
			return;
		}
		int master = currentRoom.masterClientId;
		currentRoom.RemovePlayer(remote);
		foreach (PhotonView view in Object.FindObjectsOfType<PhotonView>()) {
			if (view.ownerId == remote.ID) {
				Object.Destroy(view.gameObject);
			}
		}
		SendMonoMessage("OnPhotonPlayerDisconnected", remote);
		if (currentRoom.masterClientId != master) {
			SendMonoMessage("OnMasterClientSwitched", PhotonPlayer.Find(currentRoom.masterClientId));
		}
	}

	/// <summary>An object that a remote player instantiated, as it arrives here.</summary>
	public static GameObject InstantiateRemote(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
	{
		return InstantiatePrefab(prefabName, position, rotation, null, owner.ID);
	}

	/// <summary>Hands an RPC sent to target on to the remote players it reaches.</summary>
	internal static void SendToRemotes(string methodName, PhotonTargets target, PhotonPlayer sender)
	{
		if (offline || currentRoom == null) {
			return;
		}
		foreach (PhotonPlayer remote in currentRoom.players) {
			bool reached = target != PhotonTargets.MasterClient || remote.ID == currentRoom.masterClientId;
			if (remote != localPlayer && remote != sender && reached) {
				remote.ReceivedRpcs.Add(methodName);
			}
		}
	}
}
