/*
 * Holds the custom-property keys ScoreExtensions stores on Photon players and registers this type
 * with CacheSendMonoMessageTargets on Start.
 */
using ExitGames.Client.Photon;
using UnityEngine;

public class PunPlayerScores : MonoBehaviour
{
    public const string PlayerScoreProp = "score";
	public const string PhotoScoreProp = "photo";
	public const string PodScoreProp = "pod";
	public const string DeathCountProp = "death";
    public const string PingProp = "ping";

    void Start()
    {
        PhotonNetwork.CacheSendMonoMessageTargets(GetType());
    }
}
