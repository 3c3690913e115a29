/*
 * Shows the player's chosen character and vehicle from GlobalValues.Instance. Start builds both
 * once, and updatePlayerBody and updateVehicle can be called again to rebuild after a choice
 * changes. The body is a fresh copy of the gender's prefab under characterPosition. The truck and
 * the four paint materials go with the vehicle values to CarTornado.updateVehicleType.
 */
using UnityEngine;

/// <summary>
/// The customize menu's preview of the player's character and vehicle, following the choices in
/// GlobalValues.
/// </summary>
public class CharacterAndCarUpdator : MonoBehaviour
{
	public GameObject characterMalePrefab;
	public GameObject characterFemalePrefab;
	public Transform characterPosition;

	public TruckController truckController;
	public Material paintNoPatternMaterial;
	public Material paintMilitaryPatternMaterial;
	public Material paintPoliceBlackWhitePatternMaterial;
	public Material paintPoliceRedBluePatternMaterial;

	private GameObject body;

	void Start()
	{
		updatePlayerBody();
		updateVehicle();
	}

	public void updatePlayerBody()
	{
		// The previous copy is destroyed first so that one body at a time stays under
		// characterPosition; Destroy takes effect at the end of the frame, so both exist briefly.
		if (body != null)
		{
			Destroy(body);
		}
		GlobalValues values = GlobalValues.Instance;
		body = Instantiate(values.gender == PlayerBody.Gender.MALE ? characterMalePrefab : characterFemalePrefab, characterPosition);
		body.GetComponent<PlayerBody>().updateApearance(values.skinColor, values.topClothIndex, values.bottomClothIndex, values.shoesClothIndex);
	}

	public void updateVehicle()
	{
		GlobalValues values = GlobalValues.Instance;
		CarTornado.updateVehicleType(truckController, paintNoPatternMaterial, paintMilitaryPatternMaterial, paintPoliceBlackWhitePatternMaterial, paintPoliceRedBluePatternMaterial,
			values.vehicleType, values.vehicleColor, values.vehicleRust, values.vehicleReflection, false, false);
	}
}
