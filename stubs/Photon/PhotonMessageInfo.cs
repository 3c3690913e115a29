// Stand-in for PUN's PhotonMessageInfo: who sent an RPC or a serialized update, when, and through which view.
public struct PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly PhotonView photonView;
	private readonly double sentTime;

	public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view)
	{
		sender = player;
		sentTime = timestamp;
		photonView = view;
	}

	public double timestamp
	{
		get { return sentTime; }
	}
}
