// Stand-in for small Unity types: SendMessageOptions, RuntimePlatform, UnityException.
using System;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	/// <summary>
	/// Numbered from zero here, unlike Unity's RuntimePlatform values.
	/// </summary>
	public enum RuntimePlatform
	{
		OSXPlayer,
		WindowsPlayer,
		Android,
		LinuxPlayer
	}

	public class UnityException : Exception
	{
		public UnityException()
		{
		}

		public UnityException(string message) : base(message)
		{
		}
	}
}
