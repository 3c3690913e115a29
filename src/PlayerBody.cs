using UnityEngine;

/// <summary>
/// The character model of a player: skin, clothes, the renderers its owner does not see, and the
/// point where a carried pod sits.
/// </summary>
public class PlayerBody : MonoBehaviour
{
	public enum Gender
	{
		MALE,
		FEMALE
	}

	public enum SkinColor
	{
		FAIR,
		WHITE,
		BLACK,
		YELLOW,
		BROWN
	}

	public Renderer[] ownerInvisibleRenderers;
	public Transform transportPosition;

	[Tooltip("Renderers showing skin")]
	public Renderer[] skinRenderers;
	[Tooltip("One material per SkinColor, in the enum's order")]
	public Material[] skinMaterials;

	public GameObject[] topCloths;
	public GameObject[] bottomCloths;
	public GameObject[] shoesCloths;

	public void updateApearance(SkinColor skinColor, int topClothIndex, int bottomClothIndex, int shoesClothIndex)
	{
		if ((int)skinColor < skinMaterials.Length)
		{
			foreach (Renderer skin in skinRenderers)
			{
				skin.material = skinMaterials[(int)skinColor];
			}
		}
		showOnly(topCloths, topClothIndex);
		showOnly(bottomCloths, bottomClothIndex);
		showOnly(shoesCloths, shoesClothIndex);
	}

	private void showOnly(GameObject[] cloths, int index)
	{
		for (int i = 0; i < cloths.Length; i++)
		{
			cloths[i].SetActive(i == index);
		}
	}
}
