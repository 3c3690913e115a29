// Stand-in for Unity's UnityEvent (with 0 to 3 arguments) and UnityAction delegates: listeners run in order on Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	[Serializable]
	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> listeners = new List<Delegate>();

		internal void Add(Delegate call)
		{
			if (call != null)
				listeners.Add(call);
		}

		internal void Remove(Delegate call)
		{
			listeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			listeners.Clear();
		}

		/// <summary>
		/// Always 0 in this stub, which has no listeners set up in the Inspector; Unity counts
		/// those persistent listeners.
		/// </summary>
		public int GetPersistentEventCount()
		{
			return 0;
		}

		internal Delegate[] Snapshot()
		{
			return listeners.ToArray();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			Remove(call);
		}

		public void Invoke()
		{
			foreach (Delegate d in Snapshot())
				((UnityAction)d)();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			Remove(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in Snapshot())
				((UnityAction<T0>)d)(arg0);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call)
		{
			Add(call);
		}

		public void RemoveListener(UnityAction<T0, T1> call)
		{
			Remove(call);
		}

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (Delegate d in Snapshot())
				((UnityAction<T0, T1>)d)(arg0, arg1);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call)
		{
			Add(call);
		}

		public void RemoveListener(UnityAction<T0, T1, T2> call)
		{
			Remove(call);
		}

		public void Invoke(T0 arg0, T1 arg1, T2 arg2)
		{
			foreach (Delegate d in Snapshot())
				((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
		}
	}
}
