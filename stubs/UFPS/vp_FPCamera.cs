// Stand-in for UFPS's vp_FPCamera: the first-person camera; Angle (pitch, yaw) turns it, and while it is on the player's look input (in MouseSensitivity degrees per unit) turns it too, through the player's Rotation, whose yaw turns the player; AddForce adds to a shake that dies away (nothing is drawn).
using UnityEngine;

public class vp_FPCamera : MonoBehaviour
{
	private const float shakeDamping = 5f;

	public Vector2 MouseSensitivity = new Vector2(1f, 1f);
	public Vector2 RotationPitchLimit = new Vector2(90f, -90f);

	private Vector2 angle;
	private vp_FPPlayerEventHandler player;

	public Vector3 Shake { get; private set; }

	public Vector2 Angle
	{
		get { return angle; }
		set
		{
			angle = value;
			transform.eulerAngles = new Vector3(value.x, value.y, 0f);
		}
	}

	public void AddForce(float x, float y, float z)
	{
		Shake += new Vector3(x, y, z);
	}

	private void Awake()
	{
		player = GetComponentInParent<vp_FPPlayerEventHandler>();
	}

	private void Update()
	{
		Shake = Vector3.Lerp(Shake, Vector3.zero, Mathf.Clamp01(shakeDamping * Time.deltaTime));
		if (player == null)
			return;
		Vector2 look = player.InputRawLook.Get();
		if (look == Vector2.zero)
			return;
		float pitch = Mathf.Clamp(Mathf.DeltaAngle(0f, angle.x) - look.y * MouseSensitivity.y, RotationPitchLimit.y, RotationPitchLimit.x);
		player.Rotation.Set(new Vector2(pitch, angle.y + look.x * MouseSensitivity.x));
	}
}
