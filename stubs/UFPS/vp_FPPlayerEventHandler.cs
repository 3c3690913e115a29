// Stand-in for UFPS's vp_FPPlayerEventHandler: the player's shared values (position, rotation (the body's yaw and the first-person camera's angle), velocity, motor throttle, first person, the input's move vector and look) and activities (run, jump, crouch, use camera, dead), held on this component; an activity that starts or stops sends OnStart_NAME / OnStop_NAME to the components of this object.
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
	private bool dead;
	private Vector2 inputMoveVector;
	private Vector2 inputRawLook;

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
				vp_FPCamera camera = GetComponentInChildren<vp_FPCamera>();
				if (camera != null)
					camera.Angle = v;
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

	public vp_Value<Vector2> InputMoveVector
	{
		get { return new vp_Value<Vector2>(() => inputMoveVector, v => inputMoveVector = v); }
	}

	public vp_Value<Vector2> InputRawLook
	{
		get { return new vp_Value<Vector2>(() => inputRawLook, v => inputRawLook = v); }
	}

	public vp_Activity Run
	{
		get { return Activity("Run", () => running, v => running = v); }
	}

	public vp_Activity Jump
	{
		get { return Activity("Jump", () => jumping, v => jumping = v); }
	}

	public vp_Activity Crouch
	{
		get { return Activity("Crouch", () => crouching, v => crouching = v); }
	}

	public vp_Activity UseCamera
	{
		get { return Activity("UseCamera", () => usingCamera, v => usingCamera = v); }
	}

	public vp_Activity Dead
	{
		get { return Activity("Dead", () => dead, v => dead = v); }
	}

	private vp_Activity Activity(string name, System.Func<bool> get, System.Action<bool> set)
	{
		return new vp_Activity(get, v =>
		{
			if (v == get())
				return;
			set(v);
			SendMessage((v ? "OnStart_" : "OnStop_") + name, SendMessageOptions.DontRequireReceiver);
		});
	}
}
