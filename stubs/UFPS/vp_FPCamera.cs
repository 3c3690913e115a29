// Stand-in for UFPS's vp_FPCamera: the first-person camera; Angle (pitch, yaw) turns it, AddForce adds to a shake that dies away (nothing is drawn).
using UnityEngine;

public class vp_FPCamera : MonoBehaviour
{
	private const float shakeDamping = 5f;

	private Vector2 angle;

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

	private void Update()
	{
		Shake = Vector3.Lerp(Shake, Vector3.zero, Mathf.Clamp01(shakeDamping * Time.deltaTime));
	}
}
