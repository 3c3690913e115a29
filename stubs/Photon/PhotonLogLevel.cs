// Stand-in for PUN's PhotonLogLevel: how much PhotonNetwork logs.
public enum PhotonLogLevel
{
	ErrorsOnly,
	Informational,
	Full
}
