// Stand-in for PUN's PunTeams: sorts the room's players into teams by their "team" custom property.
using System.Collections.Generic;
using UnityEngine;

public class PunTeams : MonoBehaviour
{
	public enum Team : byte
	{
		none,
		red,
		blue
	}

	public const string TeamPlayerProp = "team";

	/// <summary>
	/// The three lists exist from class load in this stub, where PUN builds PlayersPerTeam in
	/// Start, so it is null before that.
	/// </summary>
	public static Dictionary<Team, List<PhotonPlayer>> PlayersPerTeam = new Dictionary<Team, List<PhotonPlayer>> {
		{ Team.none, new List<PhotonPlayer>() },
		{ Team.red, new List<PhotonPlayer>() },
		{ Team.blue, new List<PhotonPlayer>() }
	};

	void Start()
	{
		UpdateTeams();
	}

	void OnJoinedRoom()
	{
		UpdateTeams();
	}

	void OnLeftRoom()
	{
		UpdateTeams();
	}

	void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
	{
		UpdateTeams();
	}

	void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		UpdateTeams();
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		UpdateTeams();
	}

	public void UpdateTeams()
	{
		foreach (List<PhotonPlayer> players in PlayersPerTeam.Values) {
			players.Clear();
		}
		foreach (PhotonPlayer player in PhotonNetwork.playerList) {
			PlayersPerTeam[player.GetTeam()].Add(player);
		}
	}
}
