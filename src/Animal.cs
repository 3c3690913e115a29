using UnityEngine;

/// <summary>
/// An animal of the scenery (a cow). It is listed in GameController.cows while it exists; a car
/// hitting it fast enough kills it.
/// </summary>
public class Animal : MonoBehaviour {

	[HideInInspector]
	public bool isDead = false;

	void Start () {
		GameController.Instance.cows.Add(this);
	}

	void OnDestroy () {
		if (GameController.Instance != null) {
			GameController.Instance.cows.Remove(this);
		}
	}

	public void Die () {
		isDead = true;
	}
}
