// Stands in for UnityEngine.Debug: logs go to standard output, one line each (warnings and errors with a
// prefix, exceptions with their stack).
using System;

namespace UnityEngine
{
	public class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Console.Out.WriteLine(Text(message)); }

		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + Text(message)); }

		public static void LogError(object message) { Console.Out.WriteLine("Error: " + Text(message)); }

		/// <summary>Also how the engine reports an exception thrown by a script callback.</summary>
		public static void LogException(Exception exception) { Console.Out.WriteLine("Exception: " + exception); }
	}
}
