// Stand-in for PUN's Room: the room the local player is in, with its players, master client and the scene its master loaded.
using System.Collections.Generic;

public class Room : RoomInfo
{
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal int masterClientId;
	internal int nextActorNumber = 1;
	internal string loadedLevel;

	internal Room(string roomName, RoomOptions options) : base(roomName, options == null ? (byte)0 : options.MaxPlayers, options == null || options.IsOpen, options == null || options.IsVisible)
	{
	}

	public override int PlayerCount
	{
		get { return players.Count; }
	}

	internal void AddPlayer(PhotonPlayer player)
	{
		player.ID = nextActorNumber++;
		players.Add(player);
		if (players.Count == 1) {
			masterClientId = player.ID;
		}
	}

	internal void RemovePlayer(PhotonPlayer player)
	{
		players.Remove(player);
		if (player.ID == masterClientId) {
			masterClientId = 0;
			foreach (PhotonPlayer other in players) {
				if (masterClientId == 0 || other.ID < masterClientId) {
					masterClientId = other.ID;
				}
			}
		}
	}
}
