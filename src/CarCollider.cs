using UnityEngine;

/// <summary>
/// Marks a collider of a car (layer "CarCollider") and points to the car it belongs to.
/// </summary>
public class CarCollider : MonoBehaviour
{
	public CarTornado carInfo;

	void Awake()
	{
		if (carInfo == null)
		{
			carInfo = GetComponentInParent<CarTornado>();
		}
	}
}
