// Stand-in for Steamworks.NET's Callback<T>: a listener for one kind of Steam callback, called when SteamAPI.RunCallbacks delivers one.
using System.Collections.Generic;

namespace Steamworks
{
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		private static readonly List<Callback<T>> listeners = new List<Callback<T>>();

		private DispatchDelegate func;

		public Callback(DispatchDelegate func)
		{
			Register(func);
		}

		public static Callback<T> Create(DispatchDelegate func)
		{
			return new Callback<T>(func);
		}

		public void Register(DispatchDelegate func)
		{
			// This stub stores a null func and Dispatch then skips it, whereas Steamworks.NET's
			// Register throws on a null func.
			this.func = func;
			if (!listeners.Contains(this)) {
				listeners.Add(this);
			}
		}

		public void Unregister()
		{
			listeners.Remove(this);
		}

		internal static void Dispatch(T param)
		{
			foreach (Callback<T> listener in listeners.ToArray()) {
				if (listener.func != null) {
					listener.func(param);
				}
			}
		}
	}
}
