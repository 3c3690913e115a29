using UnityEngine;

/// <summary>
/// Marks the local player as active (Player.lastInputTime) whenever a key, button or the mouse is
/// used; the inactivity kick reads it.
/// </summary>
public class PlayerInputDetection : MonoBehaviour
{
	private Player player;

	void Awake()
	{
		player = GetComponent<Player>();
	}

	void Update()
	{
		if (Input.anyKeyDown || Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
		{
			player.lastInputTime = Time.time;
		}
	}
}
