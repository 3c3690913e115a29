// Stand-in for the PlayFab SDK's PlayFabHttp: the hidden object whose Update hands each call's answer to its callback a frame after the call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlayFab
{
	internal class PlayFabHttp : MonoBehaviour
	{
		private static PlayFabHttp instance;
		private static readonly List<Action> pending = new List<Action>();

		internal static void Enqueue(Action action)
		{
			pending.Add(action);
			if (instance == null) {
				GameObject httpObject = new GameObject("PlayFabHttp");
				DontDestroyOnLoad(httpObject);
				instance = httpObject.AddComponent<PlayFabHttp>();
			}
		}

		void Update()
		{
			if (pending.Count == 0) {
				return;
			}
			Action[] due = pending.ToArray();
			pending.Clear();
			foreach (Action action in due) {
				try {
					action();
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}
		}
	}
}
