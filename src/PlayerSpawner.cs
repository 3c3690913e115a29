/*
 * Spawns the local player at this spawner's position, at most once per client. On Start it
 * registers with GameController. spawnPlayer first checks every Player for one whose PhotonView is
 * local, and does nothing if one exists. Otherwise it either instantiates the tornado controller
 * prefab on this client only, or network-instantiates "PlayerTornado". In the second case it also
 * marks the sibling Home as the player's home and turns the first-person view to the spawner's
 * yaw.
 */
using System;
using UnityEngine;

public class PlayerSpawner : MonoBehaviour {

	public PunTeams.Team team;

	[Header ("----- Tornado Controller -----")]
	public GameObject tornadoControllerPrefab;
	public bool randomTornadoPosition = false;

	public int playerIndex = 1;

	void Start () {
		GameController.Instance.addPlayerSpawner (this);
	}

	public void spawnPlayer (bool isTornado) {
		bool hasLocalPlayer = false;
		// Any Player with a local PhotonView blocks spawning, so a second call never creates a
		// second local player.
		Player[] players = GameObject.FindObjectsOfType<Player> ();
		foreach (Player player in players) {
			if (player != null && player.photonView != null && player.photonView.isMine) {
				hasLocalPlayer = true;
				break;
			}
		}
		if (!hasLocalPlayer) {
			Vector3 spawnPosition = this.transform.position;
			if (isTornado && randomTornadoPosition) {
				// The playable square's x range maps to world X and its y range to world Z; height
				// stays the spawner's.
				spawnPosition = new Vector3 (
					UnityEngine.Random.Range (GameController.Instance.getPlayableSquare().xMin, GameController.Instance.getPlayableSquare().xMax),
					this.transform.position.y, 
					UnityEngine.Random.Range (GameController.Instance.getPlayableSquare().yMin, GameController.Instance.getPlayableSquare().yMax)
				);
			}
			// A tornado spawn with no prefab assigned falls through to the networked player
			// branch.
			if (isTornado && tornadoControllerPrefab != null) {
				GameObject.Instantiate (tornadoControllerPrefab, spawnPosition, Quaternion.identity);
			} else {
				GameObject objectPlayer = PhotonNetwork.Instantiate ("PlayerTornado", spawnPosition, this.transform.rotation, 0);
				// Home is looked up among the children of this spawner's parent, so the spawner
				// needs a parent here.
				if (this.transform.parent.GetComponentInChildren<Home> () != null) {
					GameController.Instance.home = this.transform.parent.GetComponentInChildren<Home> ();
					GameController.Instance.home.setAsPlayerHome ();
				}
				if (objectPlayer.GetComponent<vp_FPPlayerEventHandler> () != null) {
					// Only the spawner's yaw is applied; pitch is set to 0.
					objectPlayer.GetComponent<vp_FPPlayerEventHandler> ().Rotation.Set.Invoke (new Vector2 (0, this.transform.rotation.eulerAngles.y));
				}
			}
		}
	}

}
