// Stand-in for NAudio's WaveFormat: the sample rate and channel count of a stream.
namespace NAudio.Wave
{
	public class WaveFormat
	{
		public int SampleRate { get; private set; }
		public int Channels { get; private set; }

		public WaveFormat(int sampleRate, int channels)
		{
			SampleRate = sampleRate;
			Channels = channels;
		}
	}
}
