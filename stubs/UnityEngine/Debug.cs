// Stand-in for Unity's UnityEngine API: Debug (one line per message to EngineHost.Output)
using System;

namespace UnityEngine
{
	public class Debug
	{
		static void Write(string prefix, object message)
		{
			System.IO.TextWriter output = EngineHost.Output;
			if (output == null) return;
			string text = message == null ? "Null" : message.ToString();
			// Line breaks become " | " in this stub, unlike Unity, which keeps multi-line
			// messages.
			output.WriteLine(prefix + (text ?? "").Replace("\r", "").Replace("\n", " | "));
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
	}
}
