// Stand-in for PUN's PhotonHandler: the hidden object whose Update delivers the in-process server's answers a frame after the request.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PhotonHandler : MonoBehaviour
{
	private static PhotonHandler instance;
	private static readonly List<Action> pending = new List<Action>();
	private static int generation;

	internal static void Enqueue(Action action)
	{
		pending.Add(action);
		if (instance == null) {
			GameObject handlerObject = new GameObject("PhotonMono");
			DontDestroyOnLoad(handlerObject);
			instance = handlerObject.AddComponent<PhotonHandler>();
		}
	}

	internal static void Clear()
	{
		pending.Clear();
		generation++;
	}

	void Update()
	{
		if (pending.Count == 0) {
			return;
		}
		Action[] due = pending.ToArray();
		pending.Clear();
		int current = generation;
		foreach (Action action in due) {
			if (current != generation) {
				return;
			}
			try {
				action();
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}
	}
}
