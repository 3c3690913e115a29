// Stand-in for NAudio's AudioFileReader: reads an MP3 file as 32-bit float samples, handing on to the served NLayer decoder.
using System;
using NLayer;

namespace NAudio.Wave
{
	public class AudioFileReader : IDisposable
	{
		private MpegFile mpegFile;

		public AudioFileReader(string fileName)
		{
			mpegFile = new MpegFile(fileName);
			WaveFormat = new WaveFormat(mpegFile.SampleRate, mpegFile.Channels);
		}

		public WaveFormat WaveFormat { get; private set; }

		// Length in bytes of the float output, as NAudio gives it.
		public long Length
		{
			get { return mpegFile.Length; }
		}

		public int Read(float[] buffer, int offset, int count)
		{
			return mpegFile.ReadSamples(buffer, offset, count);
		}

		public void Dispose()
		{
			if (mpegFile != null)
			{
				mpegFile.Dispose();
				mpegFile = null;
			}
		}
	}
}
