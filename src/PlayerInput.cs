using UnityEngine;

/// <summary>
/// The local player's input gate: whether gameplay input is allowed, and the cursor lock.
/// </summary>
public class PlayerInput : MonoBehaviour
{
	private bool allowGameplayInput = true;
	public bool AllowGameplayInput
	{
		get { return allowGameplayInput; }
		set { allowGameplayInput = value; }
	}

	public void lockCursor(bool isLocked)
	{
		Cursor.lockState = isLocked ? CursorLockMode.Locked : CursorLockMode.Confined;
		Cursor.visible = !isLocked;
	}
}
