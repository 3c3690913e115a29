/*
 * Drives a turbine's spin through sibling RotateAround and StaticTornadoObject components, fetched
 * in Start. While enterTornadoZone's flag is set, speed ramps toward maxSpeed. Otherwise it eases
 * back to a randomized minSpeed. Once the tornado object is activated, it winds down to zero and
 * removes both components.
 */
using UnityEngine;
using CircularGravityForce;

public class WindTurbine : MonoBehaviour {
	private StaticTornadoObject staticTornadoObject;
	private RotateAround rotateAround;

	public float minSpeed = 80f;
	public float maxSpeed = 300f;
	
	private float acceleration = 50f;
	private bool isInsideTornado;

	// Use this for initialization
	void Start () {
		staticTornadoObject = GetComponent<StaticTornadoObject>();
		rotateAround = GetComponent<RotateAround>();

		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, Random.Range(0, 360), transform.localEulerAngles.z);
        // Scales the Inspector minimum by 0.25 to 1.75, so the default 80 becomes anywhere from 20
        // to 140.
        minSpeed = minSpeed * Random.Range(0.25f, 1.75f);
		rotateAround.Speed = minSpeed;
	}
	
	// Update is called once per frame
	void Update () {
		if (staticTornadoObject.isActivated())
        {
            if (rotateAround.Speed > 0) {
				// Clamping at zero lets a later frame reach the else branch, which destroys
				// RotateAround and this script so the blade stays stopped.
				rotateAround.Speed = Mathf.Max(0, rotateAround.Speed - (acceleration * Time.deltaTime));
			} else {
				Destroy(rotateAround);
				Destroy(this);
			}
		} else if (isInsideTornado) {
			if (rotateAround.Speed < maxSpeed) {
				// At 50 per second, going from 80 to 300 takes about 4.4 seconds.
				rotateAround.Speed = Mathf.Min(maxSpeed, rotateAround.Speed + (acceleration * Time.deltaTime));
			}
		} else {
			if (rotateAround.Speed > minSpeed) {
				rotateAround.Speed = Mathf.Max(minSpeed, rotateAround.Speed - (acceleration * Time.deltaTime));
			}
		}
	}

	public void enterTornadoZone() {
		isInsideTornado = true;
	}

	public void exitTornadoZone() {
        isInsideTornado = false;
    }
}
