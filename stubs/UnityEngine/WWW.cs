// Stand-in for Unity's WWW, for local files only (file:// URLs): reads the file at once; GetAudioClip decodes WAV (PCM or float) and Ogg Vorbis (through the served NVorbis decoder) into the clip's samples (other data gives a clip whose load failed).
using System;
using System.IO;
using System.Text;
using NVorbis;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		public string url { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }

		public WWW(string url)
		{
			this.url = url;
			try
			{
				bytes = File.ReadAllBytes(new Uri(url).LocalPath);
			}
			catch (Exception e)
			{
				bytes = new byte[0];
				error = e.Message;
			}
		}

		public AudioClip GetAudioClip()
		{
			AudioClip clip = new AudioClip();
			clip.name = Path.GetFileNameWithoutExtension(url);
			if (!(ReadWav(clip, bytes) || ReadOgg(clip, bytes)))
				clip.loadState = AudioDataLoadState.Failed;
			return clip;
		}

		// RIFF/WAVE: channels, rate and sample format from "fmt ", the interleaved samples from the "data" chunk.
		private static bool ReadWav(AudioClip clip, byte[] b)
		{
			if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE")
				return false;
			int format = 0, channels = 0, rate = 0, bits = 0, pos = 12;
			while (pos + 8 <= b.Length)
			{
				string id = Encoding.ASCII.GetString(b, pos, 4);
				int size = BitConverter.ToInt32(b, pos + 4);
				if (id == "fmt " && pos + 24 <= b.Length)
				{
					format = BitConverter.ToInt16(b, pos + 8);
					channels = BitConverter.ToInt16(b, pos + 10);
					rate = BitConverter.ToInt32(b, pos + 12);
					bits = BitConverter.ToInt16(b, pos + 22);
					// WAVE_FORMAT_EXTENSIBLE names the real format at the start of its sub-format GUID.
					if (format == -2 && size >= 40 && pos + 34 <= b.Length)
						format = BitConverter.ToInt16(b, pos + 32);
				}
				else if (id == "data" && channels > 0 && bits > 0)
				{
					int width = bits / 8;
					bool isFloat = format == 3 && bits == 32;
					if (!(format == 1 || isFloat) || width < 1 || width > 4)
						return false;
					int frames = Math.Min(size, b.Length - pos - 8) / (channels * width);
					float[] data = new float[frames * channels];
					for (int i = 0, at = pos + 8; i < data.Length; i++, at += width)
						data[i] = isFloat ? BitConverter.ToSingle(b, at) : Pcm(b, at, width);
					clip.Set(frames, channels, rate);
					clip.SetData(data, 0);
					return true;
				}
				pos += 8 + size + (size & 1);
			}
			return false;
		}

		// One little-endian integer sample scaled to -1..1 (8-bit samples are unsigned).
		private static float Pcm(byte[] b, int at, int width)
		{
			if (width == 1)
				return (b[at] - 128) / 128f;
			int value = 0;
			for (int k = 0; k < width; k++)
				value |= b[at + k] << (8 * (k + 4 - width));
			return value / 2147483648f;
		}

		// Ogg Vorbis, decoded whole.
		private static bool ReadOgg(AudioClip clip, byte[] b)
		{
			if (b.Length < 4 || Encoding.ASCII.GetString(b, 0, 4) != "OggS")
				return false;
			try
			{
				using (VorbisReader reader = new VorbisReader(new MemoryStream(b), true))
				{
					long total = reader.TotalSamples;
					if (reader.Channels <= 0 || total <= 0 || total * reader.Channels > int.MaxValue)
						return false;
					float[] data = new float[total * reader.Channels];
					int read = 0, n;
					while (read < data.Length && (n = reader.ReadSamples(data, read, data.Length - read)) > 0)
						read += n;
					clip.Set(read / reader.Channels, reader.Channels, reader.SampleRate);
					clip.SetData(data, 0);
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		public void Dispose() { }
	}
}
