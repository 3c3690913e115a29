// Stand-in for PUN's ServerSettings (PhotonNetwork.PhotonServerSettings): the application id the client connects with; no Photon Cloud app is set up here.
public class ServerSettings
{
	public string AppID = string.Empty;
}
