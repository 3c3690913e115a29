using UnityEngine;
using Rewired;

/// <summary>
/// The local player's input (UFPS's vp_FPInput read through Rewired's actions): moving, looking,
/// running while the player has stamina, jumping, crouching and the flashlight; held while the game
/// pauses. Also the cursor lock.
/// </summary>
public class PlayerInput : vp_FPInput
{
	private Rewired.Player rewiredPlayer;
	private Player player;

	protected override void Awake()
	{
		base.Awake();
		rewiredPlayer = ReInput.players.GetPlayer(0);
		player = GetComponent<Player>();
	}

	protected override void Update()
	{
		if (GameController.Instance != null && GameController.Instance.isPause)
		{
			FPPlayer.InputMoveVector.Set(Vector2.zero);
			FPPlayer.InputRawLook.Set(Vector2.zero);
			return;
		}
		base.Update();
		if (!AllowGameplayInput)
		{
			player.setIsRunning(false);
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (player != null)
		{
			player.setIsRunning(false);
		}
	}

	protected override void InputMove()
	{
		FPPlayer.InputMoveVector.Set(new Vector2(rewiredPlayer.GetAxisRaw("Move Horizontal"), rewiredPlayer.GetAxisRaw("Move Vertical")));
	}

	protected override void InputRun()
	{
		// runs only forward, and not once the stamina is spent until it has come back
		bool running = rewiredPlayer.GetButton("Run") && player.canRun() && FPPlayer.InputMoveVector.Get().y > 0f;
		if (running)
		{
			FPPlayer.Run.TryStart();
		}
		else
		{
			FPPlayer.Run.TryStop();
		}
		player.setIsRunning(running);
	}

	protected override void InputJump()
	{
		if (rewiredPlayer.GetButtonDown("Jump"))
		{
			FPPlayer.Jump.TryStart();
		}
	}

	protected override void InputCrouch()
	{
		if (rewiredPlayer.GetButton("Crouch"))
		{
			FPPlayer.Crouch.TryStart();
		}
		else
		{
			FPPlayer.Crouch.TryStop();
		}
	}

	protected override void InputCamera()
	{
		FPPlayer.InputRawLook.Set(new Vector2(rewiredPlayer.GetAxisRaw("Look Horizontal"), rewiredPlayer.GetAxisRaw("Look Vertical")));
	}

	public void lockCursor(bool isLocked)
	{
		Cursor.lockState = isLocked ? CursorLockMode.Locked : CursorLockMode.Confined;
		Cursor.visible = !isLocked;
	}
}
