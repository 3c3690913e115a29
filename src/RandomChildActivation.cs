/*
 * Activates one random child on Awake, then removes this component.
 */
using UnityEngine;

public class RandomChildActivation : MonoBehaviour {

	void Awake () {
		int randomChild = Random.Range(0, transform.childCount);
		transform.GetChild (randomChild).gameObject.SetActive(true);
        Destroy (this);
	}
}
