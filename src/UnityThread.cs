using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions queued from worker threads on the main thread, in the next Update.
/// </summary>
public class UnityThread : MonoBehaviour
{
	private static UnityThread instance;
	private static readonly List<Action> queuedActions = new List<Action>();
	private readonly List<Action> runningActions = new List<Action>();

	public static void initUnityThread()
	{
		if (instance != null)
		{
			return;
		}
		GameObject go = new GameObject("UnityThread");
		DontDestroyOnLoad(go);
		instance = go.AddComponent<UnityThread>();
	}

	public static void executeInUpdate(Action action)
	{
		lock (queuedActions)
		{
			queuedActions.Add(action);
		}
	}

	void Update()
	{
		lock (queuedActions)
		{
			runningActions.AddRange(queuedActions);
			queuedActions.Clear();
		}
		// Each action runs once, even when one of them throws.
		try
		{
			foreach (Action action in runningActions)
			{
				action();
			}
		}
		finally
		{
			runningActions.Clear();
		}
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
