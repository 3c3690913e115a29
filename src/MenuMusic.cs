/*
 * Plays a menu playlist and fades it out in the named scene. Start picks a random track unless the
 * AudioSource already plays on awake. Update moves to the next track whenever playback stops,
 * wrapping to the first. Once the active scene matches sceneName, StopMusic records the volume and
 * Update lowers it until silent, then destroys the object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(AudioSource))]
public class MenuMusic : MonoBehaviour {

    public AudioClip[] soundtrack;
    public int fadeTime = 5; // in seconds
    private int musicIndex = -1;
    public string sceneName;
    private bool fadeOut = false;
    private float maxVolume;
    private AudioSource audioSource;

    void Awake () {
        // A MenuMusic that wakes while another exists destroys its own object.
        if (FindObjectsOfType<MenuMusic>().Length > 1) {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start () {
        audioSource = gameObject.GetComponent<AudioSource>();
        if (!audioSource.playOnAwake) {
            musicIndex = UnityEngine.Random.Range(0, soundtrack.Length);
            audioSource.clip = soundtrack[musicIndex];
            audioSource.Play();
        }
    }
	
	// Update is called once per frame
	void Update() {
		if (fadeOut) {
            if (audioSource.volume > 0 && maxVolume > 0) {
                // Volume falls by maxVolume / fadeTime per second: from 1 over 5 seconds, 0.2 per
                // second.
                audioSource.volume -= Time.deltaTime * (maxVolume / fadeTime);
            }
            else {
                Destroy(gameObject);
            }
        }
        else if (SceneManager.GetActiveScene().name == sceneName) {
            StopMusic();
        }

        if(audioSource.isPlaying == false) {
            // With playOnAwake the index is still -1, so the track after the awake clip is index
            // 0.
            musicIndex++;
            if (musicIndex >= soundtrack.Length) {
                musicIndex = 0;
            }
            audioSource.clip = soundtrack[musicIndex];
            audioSource.Play();
        }
	}

    public void StopMusic() {
        maxVolume = audioSource.volume;
        fadeOut = true;
    }
}
