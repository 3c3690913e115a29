// Stand-in for Unity's AudioClip: a sound's sample data, frequency and channels; its length follows from them. Nothing sounds.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		private float[] m_Data;

		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public AudioDataLoadState loadState { get; internal set; }

		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		public AudioClip()
		{
			loadState = AudioDataLoadState.Loaded;
		}

		/// <summary>
		/// stream is ignored here; Unity streams such a clip from a reader callback.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.Set(lengthSamples, channels, frequency);
			return clip;
		}

		internal void Set(int lengthSamples, int channels, int frequency)
		{
			samples = Math.Max(0, lengthSamples);
			this.channels = Math.Max(1, channels);
			this.frequency = frequency;
			m_Data = null;
		}

		// The sample data is made on first use.
		private float[] Data()
		{
			if (m_Data == null)
				m_Data = new float[(long)samples * channels];
			return m_Data;
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			float[] own = Data();
			int start = offsetSamples * channels;
			int count = Math.Min(data.Length, own.Length - start);
			if (start < 0 || count <= 0)
				return false;
			Array.Copy(data, 0, own, start, count);
			return true;
		}

		public bool GetData(float[] data, int offsetSamples)
		{
			float[] own = Data();
			int start = offsetSamples * channels;
			// Past the clip's end only what remains is copied here; Unity wraps to the start for
			// the rest.
			int count = Math.Min(data.Length, own.Length - start);
			if (start < 0 || count <= 0)
				return false;
			Array.Copy(own, start, data, 0, count);
			return true;
		}
	}
}
