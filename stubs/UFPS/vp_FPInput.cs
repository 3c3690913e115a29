// Stand-in for UFPS's vp_FPInput: each frame, while gameplay input is allowed, hands the movement and look axes to the player's event handler and starts or stops running, jumping and crouching from their buttons (Unity's input names); a derived input may read other names.
using UnityEngine;

public class vp_FPInput : MonoBehaviour
{
	private bool allowGameplayInput = true;

	protected vp_FPPlayerEventHandler FPPlayer;

	public bool AllowGameplayInput
	{
		get { return allowGameplayInput; }
		set { allowGameplayInput = value; }
	}

	protected virtual void Awake()
	{
		FPPlayer = GetComponent<vp_FPPlayerEventHandler>();
	}

	protected virtual void Update()
	{
		if (FPPlayer == null)
			return;
		if (!AllowGameplayInput)
		{
			FPPlayer.InputMoveVector.Set(Vector2.zero);
			FPPlayer.InputRawLook.Set(Vector2.zero);
			FPPlayer.Run.TryStop();
			return;
		}
		InputMove();
		InputRun();
		InputJump();
		InputCrouch();
		InputCamera();
	}

	protected virtual void OnDisable()
	{
		if (FPPlayer == null)
			return;
		FPPlayer.InputMoveVector.Set(Vector2.zero);
		FPPlayer.InputRawLook.Set(Vector2.zero);
	}

	protected virtual void InputMove()
	{
		FPPlayer.InputMoveVector.Set(new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical")));
	}

	protected virtual void InputRun()
	{
		if (Input.GetButton("Run"))
			FPPlayer.Run.TryStart();
		else
			FPPlayer.Run.TryStop();
	}

	protected virtual void InputJump()
	{
		if (Input.GetButtonDown("Jump"))
			FPPlayer.Jump.TryStart();
	}

	protected virtual void InputCrouch()
	{
		if (Input.GetButton("Crouch"))
			FPPlayer.Crouch.TryStart();
		else
			FPPlayer.Crouch.TryStop();
	}

	protected virtual void InputCamera()
	{
		FPPlayer.InputRawLook.Set(new Vector2(Input.GetAxisRaw("Mouse X"), Input.GetAxisRaw("Mouse Y")));
	}
}
