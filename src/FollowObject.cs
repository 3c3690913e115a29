using UnityEngine;

/// <summary>
/// Keeps this object over followingObject each frame, at its own height.
/// </summary>
public class FollowObject : MonoBehaviour
{
	public Transform followingObject;

	void LateUpdate()
	{
		if (followingObject != null)
		{
			transform.position = new Vector3(followingObject.position.x, transform.position.y, followingObject.position.z);
		}
	}
}
