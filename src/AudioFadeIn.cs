using UnityEngine;

/// <summary>
/// Fades its AudioSource in to the volume set on it, from silence when enabled; with fadeIn off it
/// fades out again. activate() fades it (back) in.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioFadeIn : MonoBehaviour
{
	public float fadeDuration = 2f;
	[HideInInspector] public bool fadeIn = true;

	private AudioSource audioSource;
	private float targetVolume;

	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
		targetVolume = audioSource.volume;
	}

	void OnEnable()
	{
		audioSource.volume = 0f;
		fadeIn = true;
	}

	public void activate()
	{
		fadeIn = true;
		if (!audioSource.isPlaying)
		{
			audioSource.Play();
		}
	}

	void Update()
	{
		audioSource.volume = Mathf.MoveTowards(audioSource.volume, fadeIn ? targetVolume : 0f, targetVolume / fadeDuration * Time.deltaTime);
	}
}
