// Stand-in for PUN's PhotonPlayer: a player in the room (actor number, nickname, custom properties), ordered by ID.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class PhotonPlayer : IComparable<PhotonPlayer>, IComparable
{
	private string nickName = string.Empty;
	private readonly Hashtable customProperties = new Hashtable();

	// The names of the RPCs this remote player received (PhotonNetwork.AddRemotePlayer).
	public readonly List<string> ReceivedRpcs = new List<string>();

	public PhotonPlayer(int actorID, string name)
	{
		ID = actorID;
		nickName = name ?? string.Empty;
	}

	public int ID { get; internal set; }

	public string NickName
	{
		get { return nickName; }
		set { nickName = value ?? string.Empty; }
	}

	public string name
	{
		get { return NickName; }
		set { NickName = value; }
	}

	public Hashtable CustomProperties
	{
		get { return customProperties; }
	}

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null) {
			return;
		}
		Hashtable changed = new Hashtable();
		foreach (var pair in propertiesToSet) {
			if (pair.Value == null) {
				customProperties.Remove(pair.Key);
			} else {
				customProperties[pair.Key] = pair.Value;
			}
			changed[pair.Key] = pair.Value;
		}
		// In a room this stub sends OnPhotonPlayerPropertiesChanged at once, inside this call,
		// where PUN online sends it only when the server's property event comes back.
		if (PhotonNetwork.inRoom) {
			PhotonNetwork.SendMonoMessage("OnPhotonPlayerPropertiesChanged", new object[] { this, changed });
		}
	}

	public static PhotonPlayer Find(int ID)
	{
		foreach (PhotonPlayer player in PhotonNetwork.playerList) {
			if (player.ID == ID) {
				return player;
			}
		}
		return null;
	}

	public int CompareTo(PhotonPlayer other)
	{
		if (other == null) {
			return 1;
		}
		return ID.CompareTo(other.ID);
	}

	public int CompareTo(object obj)
	{
		return CompareTo(obj as PhotonPlayer);
	}

	public override string ToString()
	{
		return string.Format("#{0:00} '{1}'", ID, NickName);
	}
}
