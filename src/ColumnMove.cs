using UnityEngine;

/// <summary>
/// Sways the tornado column sideways around its place. The column's height (local z) is left to
/// Tornado.
/// </summary>
public class ColumnMove : MonoBehaviour {

	public float amplitude = 10f;
	public float frequency = 0.1f;

	private float phase;

	void Start () {
		phase = Random.Range(0f, 100f);
	}

	void Update () {
		float t = (Time.time + phase) * frequency * 2f * Mathf.PI;
		transform.localPosition = new Vector3(Mathf.Sin(t) * amplitude, Mathf.Cos(t * 0.7f) * amplitude, transform.localPosition.z);
	}
}
