using UnityEngine;

/// <summary>
/// The player-driven tornado (game mode TORNADO_CONTROLLER). TornadoInput and TornadoMove on the
/// same object drive it; it registers with GameController so the weather follows its camera.
/// </summary>
public class TornadoController : MonoBehaviour {

	public Tornado tornado;
	public Camera mainCamera;

	public ParticleSystem rain;
	public ParticleSystem rainMist;
	public ParticleSystem rainSplashes;
	public ParticleSystem snow;
	public ParticleSystem butterflies;
	public ParticleSystem snowMistFog;
	public ParticleSystem windyLeaves;
	public LightningBolt lightningBolt;

	public GameObject[] gameUI;

	[HideInInspector]
	public bool isInsideHail;

	void Start () {
		GameController.Instance.setTornadoController(this);
	}

	public void toggleColumn () {
		tornado.toggleColumn();
	}

	public void changeCategory (int categoryModifier) {
		tornado.changeCategoryRPC(categoryModifier);
	}

	public void toggleGameUI (bool isEnabled) {
		foreach(GameObject ui in gameUI) {
			ui.SetActive(isEnabled);
		}
	}
}
