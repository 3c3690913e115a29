using UnityEngine;

/// <summary>
/// The body of the player sitting in one car seat. Values are {gender, skin colour, top, bottom,
/// shoes}, as sent between players.
/// </summary>
public class CarCharacterUpdator : MonoBehaviour
{
	public GameObject characterMalePrefab;
	public GameObject characterFemalePrefab;

	private GameObject body;

	public void updatePlayerBody(int[] bodyValues)
	{
		deletePlayerBody();
		GameObject prefab = (PlayerBody.Gender)bodyValues[0] == PlayerBody.Gender.MALE ? characterMalePrefab : characterFemalePrefab;
		body = Instantiate(prefab, transform);
		body.GetComponent<PlayerBody>().updateApearance((PlayerBody.SkinColor)bodyValues[1], bodyValues[2], bodyValues[3], bodyValues[4]);
	}

	public void deletePlayerBody()
	{
		if (body != null)
		{
			Destroy(body);
			body = null;
		}
	}
}
