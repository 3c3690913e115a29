// Stand-in for Steamworks.NET's SteamManager script: Initialized stays false (no Steam client, so no ownership) unless a test sets it; its Update runs SteamAPI.RunCallbacks.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	private static SteamManager instance;

	public static bool Initialized { get; set; }

	internal static void EnsureInstance()
	{
		if (instance == null) {
			instance = new GameObject("SteamManager").AddComponent<SteamManager>();
		}
	}

	void Awake()
	{
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}

	void Update()
	{
		SteamAPI.RunCallbacks();
	}
}
