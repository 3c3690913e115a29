/*
 * Fades a map label with camera zoom. Its alpha is the camera's orthographic size divided by 500
 * times the label's largest starting scale, clamped to 0..1. For example, scale 2 and size 500
 * give alpha 0.5. updateText needs Start to have run first.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class MapName : MonoBehaviour {
	private float startScale;

	private TextMesh textMesh;
	private Color textColor;

	private float maxCamOrthographicSize;

	// Use this for initialization
	void Start () {
		startScale = Mathf.Max(transform.localScale.x, transform.localScale.y, transform.localScale.z);

		textMesh = GetComponent<TextMesh>();
		textColor = textMesh.color;

		maxCamOrthographicSize = startScale * 500f;
	}
	
	public void updateText(Camera cam) {
		textColor.a = Mathf.Max(0f, Mathf.Min(1f, cam.orthographicSize / maxCamOrthographicSize));
		textMesh.color = textColor;
	}
}
