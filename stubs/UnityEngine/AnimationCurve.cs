// Stand-in for Unity's AnimationCurve: a list of keyframes kept sorted by time.
using System.Collections.Generic;

namespace UnityEngine
{
	[System.Serializable]
	public class AnimationCurve
	{
		[SerializeField]
		private List<Keyframe> m_Keys = new List<Keyframe>();

		public AnimationCurve() { }

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set
			{
				m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
				m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length { get { return m_Keys.Count; } }

		public Keyframe this[int index] { get { return m_Keys[index]; } }

		public void RemoveKey(int index)
		{
			m_Keys.RemoveAt(index);
		}
	}
}
