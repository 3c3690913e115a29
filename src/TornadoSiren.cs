using UnityEngine;

/// <summary>
/// A town siren. It emits while an enabled tornado is within activationDistance; car radios play
/// its EAS warning when it starts.
/// </summary>
public class TornadoSiren : MonoBehaviour {

	public AudioClip EASAudioWarnings;
	public float activationDistance = 1000f;

	[HideInInspector]
	public bool isEmitting = false;

	private AudioSource audioSource;

	void Start () {
		audioSource = GetComponent<AudioSource>();
	}

	void Update () {
		bool tornadoNear = false;
		foreach (Tornado tornado in GameController.Instance.getTornados()) {
			if (tornado != null && tornado.state == Tornado.TornadoState.ENABLED &&
				Vector3.Distance(tornado.transform.position, transform.position) < activationDistance) {
				tornadoNear = true;
				break;
			}
		}
		if (tornadoNear != isEmitting) {
			isEmitting = tornadoNear;
			if (audioSource != null) {
				if (isEmitting) {
					audioSource.Play();
				} else {
					audioSource.Stop();
				}
			}
		}
	}
}
