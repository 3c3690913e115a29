// Stand-in for PUN classic's PhotonNetwork: offline mode runs fully in this process; online, the "server" is also inside this process (rooms made here; other players are remote players a test adds, see PhotonNetwork.Remote.cs). Leaving the room or the connection destroys the objects instantiated in it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class PhotonNetwork
{
	/// <summary>
	/// Nothing in this stub reads logLevel, MaxResendsBeforeDisconnect or QuickResends, so setting
	/// them has no effect, whereas PUN uses them for its log output and for resending reliable
	/// commands.
	/// </summary>
	public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;
	public static bool automaticallySyncScene;
	public static bool InstantiateInRoomOnly = true;
	public static bool EnableLobbyStatistics;
	public static int MaxResendsBeforeDisconnect = 5;
	public static int QuickResends;
	public static AuthenticationValues AuthValues;
	public static readonly ServerSettings PhotonServerSettings = new ServerSettings();

	private static bool offline;
	private static ClientState state = ClientState.PeerCreated;
	private static Room currentRoom;
	private static readonly PhotonPlayer localPlayer = new PhotonPlayer(-1, string.Empty);
	private static readonly List<Room> serverRooms = new List<Room>();
	private static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
	private static int lastUsedViewId;
	private static readonly List<GameObject> instantiatedObjects = new List<GameObject>();

	public static bool offlineMode
	{
		get { return offline; }
		set
		{
			if (value == offline) {
				return;
			}
			if (value && state != ClientState.PeerCreated) {
				Debug.LogError("Can't start OFFLINE mode while connected!");
				return;
			}
			if (!value) {
				LeaveCurrentRoom();
			}
			offline = value;
			if (offline) {
				SendMonoMessage("OnConnectedToMaster");
			}
		}
	}

	public static bool connected
	{
		get { return offline || (state != ClientState.PeerCreated && state != ClientState.ConnectingToMasterserver); }
	}

	public static ClientState connectionStateDetailed
	{
		get
		{
			if (offline) {
				return currentRoom != null ? ClientState.Joined : ClientState.ConnectedToMaster;
			}
			return state;
		}
	}

	/// <summary>
	/// While connected online this gives the fixed text "in-process" and otherwise an empty string,
	/// where PUN gives the address of the server the client is on.
	/// </summary>
	public static string ServerAddress
	{
		get { return connected && !offline ? "in-process" : string.Empty; }
	}

	public static bool inRoom
	{
		get { return currentRoom != null; }
	}

	public static bool insideLobby
	{
		get { return !offline && state == ClientState.JoinedLobby; }
	}

	public static Room room
	{
		get { return currentRoom; }
	}

	public static PhotonPlayer player
	{
		get { return localPlayer; }
	}

	public static string playerName
	{
		get { return localPlayer.NickName; }
		set { localPlayer.NickName = value; }
	}

	public static bool isMasterClient
	{
		get { return offline || (currentRoom != null && currentRoom.masterClientId == localPlayer.ID); }
	}

	public static PhotonPlayer[] playerList
	{
		get { return currentRoom == null ? new PhotonPlayer[] { localPlayer } : currentRoom.players.ToArray(); }
	}

	public static int countOfRooms
	{
		get { return serverRooms.Count; }
	}

	public static int countOfPlayersInRooms
	{
		get
		{
			int count = 0;
			foreach (Room serverRoom in serverRooms) {
				count += serverRoom.PlayerCount;
			}
			return count;
		}
	}

	/// <summary>
	/// The version argument is ignored, where PUN uses it to keep clients of different game
	/// versions apart.
	/// </summary>
	public static bool ConnectUsingSettings(string version)
	{
		if (offline) {
			Debug.LogWarning("ConnectUsingSettings() disables the offline mode.");
			offlineMode = false;
		}
		if (state != ClientState.PeerCreated) {
			Debug.LogWarning("ConnectUsingSettings() failed: the client is already connected or connecting.");
			return false;
		}
		state = ClientState.ConnectingToMasterserver;
		PhotonHandler.Enqueue(() => {
			if (!running) {
				state = ClientState.PeerCreated;
				SendMonoMessage("OnFailedToConnectToPhoton", "ExceptionOnConnect");
				return;
			}
			state = ClientState.ConnectedToMaster;
			SendMonoMessage("OnConnectedToMaster");
		});
		return true;
	}

	public static void Disconnect()
	{
		if (offline) {
			offlineMode = false;
			SendMonoMessage("OnDisconnectedFromPhoton");
			return;
		}
		if (state == ClientState.PeerCreated) {
			return;
		}
		PhotonHandler.Clear();
		LeaveCurrentRoom();
		state = ClientState.PeerCreated;
		SendMonoMessage("OnDisconnectedFromPhoton");
	}

	/// <summary>
	/// Empty in this stub, whereas PUN resets its traffic statistics.
	/// </summary>
	public static void NetworkStatisticsReset()
	{
	}

	// The in-process server answers a frame after each request: the round trip takes one frame.
	public static int GetPing()
	{
		return connected && !offline ? Mathf.RoundToInt(Time.unscaledDeltaTime * 1000f) : 0;
	}

	/// <summary>
	/// Empty in this stub, so SendMonoMessage still searches every MonoBehaviour on each call,
	/// whereas PUN caches the GameObjects carrying the given type and messages only those.
	/// </summary>
	public static void CacheSendMonoMessageTargets(Type type)
	{
	}

	public static bool JoinLobby()
	{
		if (offline || state != ClientState.ConnectedToMaster) {
			Debug.LogWarning("JoinLobby() failed: the client is not connected to the master server.");
			return false;
		}
		state = ClientState.JoinedLobby;
		PhotonHandler.Enqueue(() => {
			SendMonoMessage("OnJoinedLobby");
			SendMonoMessage("OnReceivedRoomListUpdate");
			if (EnableLobbyStatistics) {
				SendMonoMessage("OnLobbyStatisticsUpdate");
			}
		});
		return true;
	}

	public static bool LeaveLobby()
	{
		if (!insideLobby) {
			return false;
		}
		state = ClientState.ConnectedToMaster;
		PhotonHandler.Enqueue(() => SendMonoMessage("OnLeftLobby", null));
		return true;
	}

	public static RoomInfo[] GetRoomList()
	{
		List<RoomInfo> list = new List<RoomInfo>();
		if (insideLobby) {
			foreach (Room serverRoom in serverRooms) {
				if (serverRoom.IsVisible) {
					list.Add(serverRoom);
				}
			}
		}
		return list.ToArray();
	}

	public static bool CreateRoom(string roomName)
	{
		return CreateRoom(roomName, null, null);
	}

	/// <summary>
	/// typedLobby is ignored and every room goes into the one server list, whereas PUN places the
	/// room in the given lobby.
	/// </summary>
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (currentRoom != null) {
			Debug.LogError("CreateRoom() failed: the client is already in a room.");
			return false;
		}
		if (offline) {
			EnterRoom(new Room(roomName ?? "offline room", roomOptions));
			SendMonoMessage("OnCreatedRoom");
			SendMonoMessage("OnJoinedRoom");
			return true;
		}
		if (state != ClientState.ConnectedToMaster && state != ClientState.JoinedLobby) {
			Debug.LogError("CreateRoom() failed: the client is not connected to the master server.");
			return false;
		}
		string name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
		state = ClientState.ConnectedToMaster;
		PhotonHandler.Enqueue(() => {
			if (FindServerRoom(name) != null) {
				SendMonoMessage("OnPhotonCreateRoomFailed", new object[] { (short)32766, "A game with the specified id already exist." });
				return;
			}
			Room newRoom = new Room(name, roomOptions);
			serverRooms.Add(newRoom);
			EnterRoom(newRoom);
			SendMonoMessage("OnCreatedRoom");
			SendMonoMessage("OnJoinedRoom");
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (currentRoom != null) {
			Debug.LogError("JoinRoom() failed: the client is already in a room.");
			return false;
		}
		if (offline) {
			EnterRoom(new Room(roomName, null));
			SendMonoMessage("OnJoinedRoom");
			return true;
		}
		if (state != ClientState.ConnectedToMaster && state != ClientState.JoinedLobby) {
			Debug.LogError("JoinRoom() failed: the client is not connected to the master server.");
			return false;
		}
		state = ClientState.ConnectedToMaster;
		PhotonHandler.Enqueue(() => {
			Room serverRoom = FindServerRoom(roomName);
			if (serverRoom == null) {
				SendMonoMessage("OnPhotonJoinRoomFailed", new object[] { (short)32758, "Game does not exist" });
			} else if (!serverRoom.IsOpen) {
				SendMonoMessage("OnPhotonJoinRoomFailed", new object[] { (short)32764, "Game closed" });
			} else if (serverRoom.MaxPlayers > 0 && serverRoom.PlayerCount >= serverRoom.MaxPlayers) {
				SendMonoMessage("OnPhotonJoinRoomFailed", new object[] { (short)32765, "Game full" });
			} else {
				EnterRoom(serverRoom);
				SendMonoMessage("OnJoinedRoom");
				if (automaticallySyncScene && serverRoom.loadedLevel != null && !isMasterClient) {
					SceneManager.LoadSceneAsync(serverRoom.loadedLevel);
				}
			}
		});
		return true;
	}

	/// <summary>
	/// becomeInactive is ignored, whereas PUN uses it to let the player return to the room later.
	/// </summary>
	public static bool LeaveRoom(bool becomeInactive = true)
	{
		if (currentRoom == null) {
			Debug.LogWarning("LeaveRoom() failed: the client is not in a room.");
			return false;
		}
		LeaveCurrentRoom();
		if (offline) {
			SendMonoMessage("OnLeftRoom");
			return true;
		}
		state = ClientState.ConnectedToMaster;
		PhotonHandler.Enqueue(() => {
			SendMonoMessage("OnLeftRoom");
			SendMonoMessage("OnConnectedToMaster");
		});
		return true;
	}

	/// <summary>
	/// Any master client in a room stores the level here, whereas PUN records it for scene sync
	/// only when automaticallySyncScene is on.
	/// </summary>
	public static AsyncOperation LoadLevelAsync(string levelName)
	{
		if (currentRoom != null && isMasterClient) {
			currentRoom.loadedLevel = levelName;
		}
		return SceneManager.LoadSceneAsync(levelName);
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		return Instantiate(prefabName, position, rotation, group, null);
	}

	/// <summary>
	/// group is ignored, whereas PUN sends the instantiation through that interest group.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		if (!connected || (InstantiateInRoomOnly && !inRoom)) {
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
			return null;
		}
		return InstantiatePrefab(prefabName, position, rotation, data, localPlayer.ID);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		if (!connected || !inRoom) {
			Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client should be in a room.");
			return null;
		}
		if (!isMasterClient) {
			Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient.");
			return null;
		}
		return InstantiatePrefab(prefabName, position, rotation, data, 0);
	}

	/// <summary>
	/// This destroys the object only on this client, whereas PUN also tells the other clients to
	/// destroy it.
	/// </summary>
	public static void Destroy(GameObject targetGo)
	{
		if (targetGo == null) {
			return;
		}
		PhotonView view = targetGo.GetComponent<PhotonView>();
		if (view != null && !view.isMine && !isMasterClient) {
			Debug.LogError("Failed to Destroy " + targetGo.name + ": only its owner or the MasterClient may destroy it.");
			return;
		}
		UnityEngine.Object.Destroy(targetGo);
	}

	/// <summary>
	/// One counter serves every owner and skips IDs already in use, whereas PUN gives each player
	/// its own block of view IDs.
	/// </summary>
	internal static int AllocateViewID()
	{
		do {
			lastUsedViewId++;
		} while (PhotonView.Find(lastUsedViewId) != null);
		return lastUsedViewId;
	}

	private static GameObject InstantiatePrefab(string prefabName, Vector3 position, Quaternion rotation, object[] data, int ownerId)
	{
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null) {
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
			return null;
		}
		if (prefab.GetComponent<PhotonView>() == null) {
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Prefab must have a PhotonView component.");
			return null;
		}
		GameObject go = null;
		EngineLoop.Build(() => {
			go = UnityEngine.Object.Instantiate(prefab, position, rotation);
			foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true)) {
				view.ownerId = ownerId;
				view.instantiationData = data;
				view.viewID = AllocateViewID();
			}
		});
		instantiatedObjects.Add(go);
		return go;
	}

	private static Room FindServerRoom(string roomName)
	{
		foreach (Room serverRoom in serverRooms) {
			if (serverRoom.Name == roomName) {
				return serverRoom;
			}
		}
		return null;
	}

	private static void EnterRoom(Room newRoom)
	{
		currentRoom = newRoom;
		newRoom.AddPlayer(localPlayer);
		if (!offline) {
			state = ClientState.Joined;
		}
	}

	private static void LeaveCurrentRoom()
	{
		if (currentRoom == null) {
			return;
		}
		currentRoom.RemovePlayer(localPlayer);
		if (currentRoom.PlayerCount == 0) {
			serverRooms.Remove(currentRoom);
		}
		currentRoom = null;
		localPlayer.ID = -1;
		// Leaving the room (or losing the connection) destroys, on this client, every object instantiated in it.
		foreach (GameObject go in instantiatedObjects) {
			if (go != null) {
				UnityEngine.Object.Destroy(go);
			}
		}
		instantiatedObjects.Clear();
	}

	internal static void SendMonoMessage(string methodName)
	{
		SendMonoMessage(methodName, null);
	}

	internal static void SendMonoMessage(string methodName, object value)
	{
		List<GameObject> targets = new List<GameObject>();
		foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()) {
			if (behaviour != null && !targets.Contains(behaviour.gameObject)) {
				targets.Add(behaviour.gameObject);
			}
		}
		foreach (GameObject target in targets) {
			if (target != null && target.activeInHierarchy) {
				target.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	internal static MethodInfo[] FindMethods(Type type, string methodName)
	{
		string key = type.FullName + "." + methodName;
		MethodInfo[] methods;
		if (methodCache.TryGetValue(key, out methods)) {
			return methods;
		}
		List<MethodInfo> found = new List<MethodInfo>();
		List<string> seen = new List<string>();
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (m.Name != methodName) {
					continue;
				}
				string signature = m.GetBaseDefinition().DeclaringType.FullName + m.ToString();
				if (seen.Contains(signature)) {
					continue;
				}
				seen.Add(signature);
				found.Add(m);
			}
		}
		methods = found.ToArray();
		methodCache[key] = methods;
		return methods;
	}

	internal static bool ParametersMatch(ParameterInfo[] parameters, object[] args, int count)
	{
		if (parameters.Length < count) {
			return false;
		}
		for (int i = 0; i < count; i++) {
			Type type = parameters[i].ParameterType;
			if (args[i] == null) {
				if (type.IsValueType) {
					return false;
				}
			} else if (!type.IsInstanceOfType(args[i])) {
				return false;
			}
		}
		return true;
	}
}
