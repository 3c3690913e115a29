// Stand-in for Unity's Debug: log messages go to standard error (standard output is the screen).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild
		{
			// This stub always gives false, where Unity gives true in the Editor and in
			// development builds.
			get { return false; }
		}

		static void Write(string kind, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Error.WriteLine(kind == null ? text : kind + ": " + text);
		}

		public static void Log(object message)
		{
			Write(null, message);
		}

		/// <summary>
		/// The context is ignored here; Unity uses it to link the message to that object in the
		/// Editor.
		/// </summary>
		public static void Log(object message, Object context)
		{
			Write(null, message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning", message);
		}

		public static void LogWarning(object message, Object context)
		{
			Write("Warning", message);
		}

		public static void LogError(object message)
		{
			Write("Error", message);
		}

		public static void LogError(object message, Object context)
		{
			Write("Error", message);
		}

		public static void LogException(Exception exception)
		{
			Write("Exception", exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
		}

		public static void LogException(Exception exception, Object context)
		{
			LogException(exception);
		}

		public static void Assert(bool condition)
		{
			if (!condition)
				Write("Assert", "Assertion failed");
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition)
				Write("Assert", message);
		}
	}
}
