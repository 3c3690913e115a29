/*
 * Draws a jittered four-sided outline with the attached LineRenderer. It then offsets, scales and
 * Z-rotates the outline using either the tornado or the thunderstorm values of the linked Tornado.
 * All of this happens once in Start, and the shape differs between runs because the vertex angles
 * are random.
 */
using System;
using UnityEngine;

public class MapPolygon : MonoBehaviour {
	public Tornado tornado;
    public PolygonType type;
	public float radius;

	private LineRenderer lineRenderer;

	// Use this for initialization
	void Start () {
        lineRenderer = GetComponent<LineRenderer>();

		Vector3[] positions = new Vector3[3];
		positions[0] = new Vector3(0f, 0f, 0f);
		positions[1] = new Vector3(-1f, 1f, 0f);
		positions[2] = new Vector3(1f, 1f, 0f);

		// Four vertices are drawn around the local origin; the transform changes below then place
		// the outline.
		DrawPolygon(4, radius, Vector3.zero);
        
        switch(type) {
            case PolygonType.TORNADO:
                // The height is fixed, at 1 for a tornado and 0 for a thunderstorm; X and Z are
                // offsets added to the current position.
                transform.position = new Vector3(transform.position.x + tornado.tornadoPolygonTranslation.x, 1f, transform.position.z + tornado.tornadoPolygonTranslation.z);
                transform.localScale = new Vector3(transform.localScale.x * tornado.tornadoPolygonScale.x, transform.localScale.y * tornado.tornadoPolygonScale.y, transform.localScale.z * tornado.tornadoPolygonScale.z);
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, tornado.tornadoPolygonRotation);

                break;
            case PolygonType.THUNDERSTORM:
                transform.position = new Vector3(transform.position.x + tornado.thunderstormPolygonTranslation.x, 0f, transform.position.z + tornado.thunderstormPolygonTranslation.z);
                transform.localScale = new Vector3(transform.localScale.x * tornado.thunderstormPolygonScale.x, transform.localScale.y * tornado.thunderstormPolygonScale.y, transform.localScale.z * tornado.thunderstormPolygonScale.z);
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, tornado.thunderstormPolygonRotation);

                break;
        }
    }
	
	/// <summary>
	/// Each vertex is the point (0, radius) rotated about Z by angle times i, and the angle is
	/// drawn again for every vertex. For 4 vertices it falls between 2π/4.5 ≈ 1.396 and 2π/4 ≈
	/// 1.571, so with an angle of 1.5 vertex 3 sits at 4.5 rad. The uneven steps give the jagged
	/// outline.
	/// </summary>
	private void DrawPolygon(int vertexNumber, float radius, Vector3 centerPos) {
		// loop joins the last vertex back to the first, closing the shape whatever the angles.
		lineRenderer.loop = true;
		lineRenderer.positionCount = vertexNumber;
 
		for(int i=0; i<vertexNumber; i++) {
			float rotationAnglePerVertex;

			if(vertexNumber % 2 == 0) {
				rotationAnglePerVertex = UnityEngine.Random.Range(Mathf.PI * 2f / (vertexNumber), Mathf.PI * 2f / (vertexNumber + 0.5f));
			} else {
				// Odd counts use a step between 2π/n and 2π/(n-0.5), so the steps can only be
				// wider than even spacing.
				rotationAnglePerVertex = UnityEngine.Random.Range(Mathf.PI * 2f / (vertexNumber - 0.5f), Mathf.PI * 2f / vertexNumber);
			}
	
			//Rotation matrix around Z-axis
			Matrix4x4 rotationMatrix = new Matrix4x4(new Vector4( Mathf.Cos(rotationAnglePerVertex * i), Mathf.Sin(rotationAnglePerVertex * i) , 0, 0),
			                                         new Vector4(-1 * Mathf.Sin(rotationAnglePerVertex * i), Mathf.Cos(rotationAnglePerVertex * i) , 0, 0),
			                                         new Vector4(0, 0, 1, 0),
			                                         new Vector4(0, 0, 0, 1));
 
			// Point to rotate
			Vector3 pointToRotate = new Vector3(0, radius, 0);
 
			lineRenderer.SetPosition(i, centerPos + rotationMatrix.MultiplyPoint(pointToRotate));
		}
	}

    public enum PolygonType {
        TORNADO,
        THUNDERSTORM        
    }
}
