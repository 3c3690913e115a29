using UnityEngine;

/// <summary>
/// The lightning effect carried by the player (and the tornado controller). GameController hands it
/// to UniStorm as its LightningSystem.
/// </summary>
public class LightningBolt : MonoBehaviour {
}
