using UnityEngine;

/// <summary>
/// A house whose people can be alerted of a tornado. Once alerted they have left, so nobody is at
/// home any more.
/// </summary>
public class House : MonoBehaviour
{
	public bool peopleAtHome = true;
	public AudioClip[] speakAudioClips;
	public int repairPrice;

	private bool isAlerted;

	public bool arePeopleAtHome()
	{
		return peopleAtHome && !isAlerted;
	}

	public void speak()
	{
		if (speakAudioClips.Length > 0)
		{
			GetComponent<AudioSource>().PlayOneShot(speakAudioClips[Random.Range(0, speakAudioClips.Length)]);
		}
	}

	public void setAlerted()
	{
		isAlerted = true;
	}

	public int getRepairPrice()
	{
		return repairPrice;
	}
}
