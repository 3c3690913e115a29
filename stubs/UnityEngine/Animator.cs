// Stand-in for Unity's Animator: holds its parameters (bool, float, int, trigger) and speed; no animation is played.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private Dictionary<string, int> m_Ints = new Dictionary<string, int>();
		private HashSet<string> m_Triggers = new HashSet<string>();

		public float speed = 1f;

		/// <summary>
		/// Any name is stored and unknown ones read false or 0; Unity warns on names its controller
		/// lacks.
		/// </summary>
		public void SetBool(string name, bool value) { m_Bools[name] = value; }

		public bool GetBool(string name)
		{
			bool value;
			return m_Bools.TryGetValue(name, out value) && value;
		}

		public void SetFloat(string name, float value) { m_Floats[name] = value; }

		public float GetFloat(string name)
		{
			float value;
			return m_Floats.TryGetValue(name, out value) ? value : 0f;
		}

		public void SetInteger(string name, int value) { m_Ints[name] = value; }

		public int GetInteger(string name)
		{
			int value;
			return m_Ints.TryGetValue(name, out value) ? value : 0;
		}

		public void SetTrigger(string name) { m_Triggers.Add(name); }

		public void ResetTrigger(string name) { m_Triggers.Remove(name); }
	}
}
