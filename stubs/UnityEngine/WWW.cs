// Stand-in for Unity's WWW, for local files only (file:// URLs): reads the file at once; GetAudioClip reads WAV and Ogg Vorbis headers for the clip's length (other data gives a clip whose load failed).
using System;
using System.IO;
using System.Text;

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

		// RIFF/WAVE: channels and rate from "fmt ", the sample count from the "data" chunk size.
		private static bool ReadWav(AudioClip clip, byte[] b)
		{
			if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE")
				return false;
			int channels = 0, rate = 0, bits = 0, pos = 12;
			while (pos + 8 <= b.Length)
			{
				string id = Encoding.ASCII.GetString(b, pos, 4);
				int size = BitConverter.ToInt32(b, pos + 4);
				if (id == "fmt " && pos + 24 <= b.Length)
				{
					channels = BitConverter.ToInt16(b, pos + 10);
					rate = BitConverter.ToInt32(b, pos + 12);
					bits = BitConverter.ToInt16(b, pos + 22);
				}
				else if (id == "data" && channels > 0 && bits > 0)
				{
					int frames = Math.Min(size, b.Length - pos - 8) / (channels * bits / 8);
					clip.Set(frames, channels, rate);
					return true;
				}
				pos += 8 + size + (size & 1);
			}
			return false;
		}

		// Ogg Vorbis: channels and rate from the identification header, the sample count from the
		// granule position of the last page.
		private static bool ReadOgg(AudioClip clip, byte[] b)
		{
			if (b.Length < 28 || Encoding.ASCII.GetString(b, 0, 4) != "OggS")
				return false;
			int header = 27 + b[26];
			if (header + 16 > b.Length || b[header] != 1 || Encoding.ASCII.GetString(b, header + 1, 6) != "vorbis")
				return false;
			int channels = b[header + 11];
			int rate = BitConverter.ToInt32(b, header + 12);
			long granule = 0;
			for (int pos = b.Length - 27; pos >= 0; pos--)
			{
				if (b[pos] == 'O' && b[pos + 1] == 'g' && b[pos + 2] == 'g' && b[pos + 3] == 'S')
				{
					granule = BitConverter.ToInt64(b, pos + 6);
					break;
				}
			}
			if (channels <= 0 || rate <= 0 || granule <= 0 || granule > int.MaxValue)
				return false;
			clip.Set((int)granule, channels, rate);
			return true;
		}

		public void Dispose() { }
	}
}
