// Stand-in for Unity's AudioDataLoadState: how far an AudioClip's data has loaded.
namespace UnityEngine
{
	public enum AudioDataLoadState
	{
		Unloaded = 0,
		Loading = 1,
		Loaded = 2,
		Failed = 3
	}
}
