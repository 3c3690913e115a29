// Stand-in for PUN's ClientState: the steps of the client's connection (PhotonNetwork.connectionStateDetailed).
public enum ClientState
{
	PeerCreated,
	ConnectingToMasterserver,
	ConnectedToMaster,
	JoinedLobby,
	Joined
}
