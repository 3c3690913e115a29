// Stand-in for Steamworks.NET's SteamAPI: no Steam client runs here, so Init fails; RunCallbacks delivers the in-process answers (call results and callbacks) queued by the other Steam stand-ins.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		private static ulong lastCall;
		private static readonly Dictionary<ulong, object> results = new Dictionary<ulong, object>();
		private static readonly Dictionary<ulong, Action<object>> waiting = new Dictionary<ulong, Action<object>>();
		private static readonly List<Action> callbacks = new List<Action>();

		public static bool Init()
		{
			return false;
		}

		public static void RunCallbacks()
		{
			Action[] due = callbacks.ToArray();
			callbacks.Clear();
			foreach (Action callback in due) {
				Deliver(callback);
			}
			foreach (ulong call in new List<ulong>(waiting.Keys)) {
				Action<object> deliver;
				object result;
				if (waiting.TryGetValue(call, out deliver) && results.TryGetValue(call, out result)) {
					waiting.Remove(call);
					results.Remove(call);
					Deliver(() => deliver(result));
				}
			}
		}

		private static void Deliver(Action action)
		{
			try {
				action();
			} catch (Exception e) {
				UnityEngine.Debug.LogException(e);
			}
		}

		internal static bool Ready
		{
			get { return global::SteamManager.Initialized; }
		}

		/// <summary>
		/// Stub only: the result is ready at once and goes out on the next RunCallbacks, where
		/// Steam would answer later.
		/// </summary>
		internal static SteamAPICall_t Complete(object result)
		{
			lastCall++;
			results[lastCall] = result;
			global::SteamManager.EnsureInstance();
			return new SteamAPICall_t(lastCall);
		}

		internal static void Wait(SteamAPICall_t call, Action<object> deliver)
		{
			if (call.m_SteamAPICall != 0) {
				waiting[call.m_SteamAPICall] = deliver;
			}
		}

		internal static void StopWaiting(SteamAPICall_t call)
		{
			waiting.Remove(call.m_SteamAPICall);
		}

		/// <summary>
		/// Stub only: queues a callback, such as ScreenshotReady_t, for the next RunCallbacks.
		/// </summary>
		internal static void Post(Action callback)
		{
			callbacks.Add(callback);
			global::SteamManager.EnsureInstance();
		}
	}
}
