// Stand-in for UFPS's vp_PlayerDamageHandler: the player's health, starting full and lowered by Damage while enabled; at 0 the player dies (the event handler's Dead activity starts).
using UnityEngine;

public class vp_PlayerDamageHandler : MonoBehaviour
{
	public float MaxHealth = 10f;
	public float CurrentHealth;

	protected virtual void Awake()
	{
		CurrentHealth = MaxHealth;
	}

	public virtual void Damage(float damage)
	{
		if (!enabled || CurrentHealth <= 0f)
			return;
		CurrentHealth = Mathf.Max(0f, CurrentHealth - damage);
		if (CurrentHealth <= 0f)
			Die();
	}

	public virtual void Die()
	{
		vp_FPPlayerEventHandler player = GetComponent<vp_FPPlayerEventHandler>();
		if (player != null)
			player.Dead.TryStart();
	}
}
