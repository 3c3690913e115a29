using System.Collections;
using UnityEngine;

/// <summary>
/// A player's home: its house and the repair of it. The spawner's home becomes the local player's
/// home, where the rest and repair zones work.
/// </summary>
public class Home : Photon.MonoBehaviour
{
	public enum HomeInteraction
	{
		Rest,
		Repair,
		Alert
	}

	public House combinedHouse;
	public float repairDuration = 10f;

	[HideInInspector] public bool isPlayerHome;
	[HideInInspector] public bool isRepairingHouse;
	[HideInInspector] public int repairingProgressPercent;

	public void setAsPlayerHome()
	{
		isPlayerHome = true;
	}

	public void startRepairingHouseRPC()
	{
		photonView.RPC("startRepairingHouse", PhotonTargets.All);
	}

	[PunRPC]
	private void startRepairingHouse()
	{
		if (!isRepairingHouse)
		{
			StartCoroutine(repairHouse());
		}
	}

	private IEnumerator repairHouse()
	{
		isRepairingHouse = true;
		float time = 0f;
		while (time < repairDuration)
		{
			repairingProgressPercent = (int)(time / repairDuration * 100f);
			yield return null;
			time += Time.deltaTime;
		}
		repairingProgressPercent = 100;
		isRepairingHouse = false;
	}
}
