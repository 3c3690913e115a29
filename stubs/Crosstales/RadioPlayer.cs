// Stand-in for Crosstales Radio's RadioPlayer: the player of one station at a time (the stream is not fetched; nothing sounds).
using Crosstales.Radio.Model;
using UnityEngine;

namespace Crosstales.Radio
{
	public class RadioPlayer : MonoBehaviour
	{
		public RadioStation CurrentStation { get; set; }

		public bool isAudioPlaying { get; private set; }

		public void Play()
		{
			isAudioPlaying = CurrentStation != null;
		}

		public void Stop()
		{
			isAudioPlaying = false;
		}
	}
}
