using System.Collections;
using UnityEngine;

/// <summary>
/// Respawning of the local player. When the damage handler's death starts (UFPS's Dead activity),
/// the death sequence runs (Player.DieRPC); after respawnTime the player comes back at the local
/// player's respawn point with full health, alive again and invincible for a while. Switched off
/// with the other local controllers while driving or on remote copies.
/// </summary>
public class PlayerRespawner : MonoBehaviour
{
	public float respawnTime = 3f;

	private Player player;
	private vp_FPPlayerEventHandler eventHandler;

	void Awake()
	{
		player = GetComponent<Player>();
		eventHandler = GetComponent<vp_FPPlayerEventHandler>();
	}

	// the death reaches here even while this component is off (in a tornado)
	void OnStart_Dead()
	{
		if (!player.photonView.isMine)
		{
			return;
		}
		player.DieRPC();
		StopAllCoroutines();
		StartCoroutine(respawn());
	}

	private IEnumerator respawn()
	{
		yield return new WaitForSeconds(respawnTime);
		PlayerSpawner spawner = GameController.Instance.getLocalPlayerRespawner();
		transform.parent = null;
		if (spawner != null)
		{
			transform.position = spawner.transform.position;
			eventHandler.Rotation.Set(new Vector2(0f, spawner.transform.eulerAngles.y));
		}
		vp_PlayerDamageHandler damageHandler = GetComponent<vp_PlayerDamageHandler>();
		damageHandler.CurrentHealth = damageHandler.MaxHealth;
		player.respawn();
		player.getOnGround();
		eventHandler.Dead.TryStop();
	}
}
