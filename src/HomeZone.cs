using UnityEngine;

/// <summary>
/// A trigger at a house offering one interaction to the local player. Rest and repair work only at
/// the local player's own home.
/// </summary>
public class HomeZone : MonoBehaviour
{
	public Home.HomeInteraction homeInteraction;

	private void OnTriggerEnter(Collider other)
	{
		Player player = other.gameObject.GetComponent<Player>();
		if (player != null && other.gameObject.GetComponent<PhotonView>().isMine && isAvailable())
		{
			player.interactHomeZone = this;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		Player player = other.gameObject.GetComponent<Player>();
		if (player != null && other.gameObject.GetComponent<PhotonView>().isMine && player.interactHomeZone == this)
		{
			player.interactHomeZone = null;
		}
	}

	private bool isAvailable()
	{
		if (homeInteraction == Home.HomeInteraction.Alert)
		{
			return true;
		}
		Home home = GetComponentInParent<Home>();
		return home != null && home.isPlayerHome;
	}
}
