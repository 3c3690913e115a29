// Stand-in for Crosstales Radio's AudioStart: the listener type of SimplePlayer.OnAudioStart.
using Crosstales.Radio.Model;

namespace Crosstales.Radio
{
	public delegate void AudioStart(RadioStation station);
}
