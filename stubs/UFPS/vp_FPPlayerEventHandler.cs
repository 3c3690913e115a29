// Stand-in for UFPS's vp_FPPlayerEventHandler: the player's shared values (position, rotation, velocity, motor throttle, first person) and activities (run, jump, crouch, use camera), held on this component.
using UnityEngine;

public class vp_FPPlayerEventHandler : MonoBehaviour
{
	private Vector2 rotation;
	private Vector3 velocity;
	private Vector3 motorThrottle;
	private bool isFirstPerson = true;
	private bool running;
	private bool jumping;
	private bool crouching;
	private bool usingCamera;

	public vp_Value<Vector3> Position
	{
		get { return new vp_Value<Vector3>(() => transform.position, v => transform.position = v); }
	}

	public vp_Value<Vector2> Rotation
	{
		get
		{
			return new vp_Value<Vector2>(() => rotation, v =>
			{
				rotation = v;
				transform.eulerAngles = new Vector3(0f, v.y, 0f);
			});
		}
	}

	public vp_Value<Vector3> Velocity
	{
		get { return new vp_Value<Vector3>(() => velocity, v => velocity = v); }
	}

	public vp_Value<Vector3> MotorThrottle
	{
		get { return new vp_Value<Vector3>(() => motorThrottle, v => motorThrottle = v); }
	}

	public vp_Value<bool> IsFirstPerson
	{
		get { return new vp_Value<bool>(() => isFirstPerson, v => isFirstPerson = v); }
	}

	public vp_Activity Run
	{
		get { return new vp_Activity(() => running, v => running = v); }
	}

	public vp_Activity Jump
	{
		get { return new vp_Activity(() => jumping, v => jumping = v); }
	}

	public vp_Activity Crouch
	{
		get { return new vp_Activity(() => crouching, v => crouching = v); }
	}

	public vp_Activity UseCamera
	{
		get { return new vp_Activity(() => usingCamera, v => usingCamera = v); }
	}
}
