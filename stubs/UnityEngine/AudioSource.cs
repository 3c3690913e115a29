// Stand-in for Unity's AudioSource: holds its settings and play state. A clip that plays advances with the engine's time (Time.time, times pitch) and ends at the clip's length unless it loops; PlayOneShot sounds count as playing until they end. Nothing sounds.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		[SerializeField]
		private AudioClip m_Clip;
		private bool m_Playing;
		private bool m_Paused;
		private float m_Time;
		private float m_LastUpdate;
		private float m_OneShotsEnd = float.NegativeInfinity;

		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float spatialBlend;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public float minDistance = 1f;
		public float maxDistance = 500f;

		public AudioClip clip
		{
			get { return m_Clip; }
			set
			{
				Advance();
				m_Clip = value;
				m_Playing = false;
				m_Paused = false;
				m_Time = 0f;
			}
		}

		public bool isPlaying
		{
			get
			{
				Advance();
				return (m_Playing && !m_Paused) || Time.time < m_OneShotsEnd;
			}
		}

		public float time
		{
			get
			{
				Advance();
				return m_Time;
			}
			set
			{
				Advance();
				m_Time = m_Clip != null ? Mathf.Clamp(value, 0f, m_Clip.length) : 0f;
			}
		}

		// Brings the play position up to the engine's current time.
		private void Advance()
		{
			float now = Time.time;
			float elapsed = now - m_LastUpdate;
			m_LastUpdate = now;
			if (!m_Playing || m_Paused || m_Clip == null || elapsed <= 0f)
				return;
			float length = m_Clip.length;
			m_Time += elapsed * Mathf.Abs(pitch);
			if (m_Time < length)
				return;
			if (loop && length > 0f)
			{
				m_Time %= length;
			}
			else
			{
				m_Time = 0f;
				m_Playing = false;
			}
		}

		public void Play()
		{
			Advance();
			if (m_Clip == null)
				return;
			m_Playing = true;
			m_Paused = false;
			m_Time = 0f;
		}

		public void Stop()
		{
			Advance();
			m_Playing = false;
			m_Paused = false;
			m_Time = 0f;
			m_OneShotsEnd = float.NegativeInfinity;
		}

		public void Pause()
		{
			Advance();
			if (m_Playing)
				m_Paused = true;
		}

		public void UnPause()
		{
			Advance();
			m_Paused = false;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null || pitch == 0f)
				return;
			float end = Time.time + clip.length / Mathf.Abs(pitch);
			if (end > m_OneShotsEnd)
				m_OneShotsEnd = end;
		}
	}
}
