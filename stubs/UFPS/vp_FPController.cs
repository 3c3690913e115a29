// Stand-in for UFPS's vp_FPController: the first-person character controller. While it and the CharacterController are on, it walks the player along its facing from the event handler's move vector (faster running, slower crouching; not while dead; stopped by a collider a metre up ahead), jumps, falls with gravity and stands on the ground below (the colliders of the ground layers, else the terrain's height, else 0); it keeps Velocity and MotorThrottle up to date.
using UnityEngine;

public class vp_FPController : MonoBehaviour
{
	public float MotorSpeed = 4f;
	public float RunSpeedMultiplier = 2f;
	public float CrouchSpeedMultiplier = 0.5f;
	public float JumpSpeed = 5f;
	public float StepHeight = 0.5f;

	private vp_FPPlayerEventHandler player;
	private CharacterController character;
	private float fallSpeed;
	private bool grounded = true;

	public bool Grounded
	{
		get { return grounded; }
	}

	private void Awake()
	{
		player = GetComponent<vp_FPPlayerEventHandler>();
		character = GetComponent<CharacterController>();
	}

	private void FixedUpdate()
	{
		if (player == null || character == null || !character.enabled)
			return;
		float dt = Time.fixedDeltaTime;
		Vector2 input = player.Dead.Active ? Vector2.zero : Vector2.ClampMagnitude(player.InputMoveVector.Get(), 1f);
		float speed = MotorSpeed;
		if (player.Crouch.Active)
			speed *= CrouchSpeedMultiplier;
		else if (player.Run.Active && input.y > 0f)
			speed *= RunSpeedMultiplier;
		Vector3 throttle = (transform.right * input.x + transform.forward * input.y) * speed;
		throttle.y = 0f;
		player.MotorThrottle.Set(throttle);

		if (grounded && player.Jump.Active && fallSpeed <= 0f)
		{
			fallSpeed = JumpSpeed;
			grounded = false;
		}
		fallSpeed += Physics.gravity.y * dt;
		Vector3 step = throttle * dt;
		RaycastHit obstacle;
		if (step != Vector3.zero && Physics.Raycast(transform.position + Vector3.up * (StepHeight + 0.5f), step.normalized, out obstacle, step.magnitude + character.radius, ~LayerMask.GetMask("Player"), QueryTriggerInteraction.Ignore))
			step = Vector3.zero;
		Vector3 position = transform.position + step + Vector3.up * fallSpeed * dt;
		float ground = GroundHeight(position);
		if (position.y <= ground)
		{
			position.y = ground;
			fallSpeed = 0f;
			grounded = true;
			player.Jump.TryStop();
		}
		else
			grounded = false;
		player.Velocity.Set((position - transform.position) / dt);
		transform.position = position;
	}

	private float GroundHeight(Vector3 position)
	{
		RaycastHit hit;
		int ground = LayerMask.GetMask("Terrain", "Default", "Road");
		if (Physics.Raycast(position + Vector3.up * StepHeight, Vector3.down, out hit, Mathf.Infinity, ground, QueryTriggerInteraction.Ignore))
			return hit.point.y;
		Terrain terrain = Terrain.activeTerrain;
		return terrain != null ? terrain.SampleHeight(position) + terrain.transform.position.y : 0f;
	}
}
