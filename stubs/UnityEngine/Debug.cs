// Stand-in for Unity's UnityEngine (not the real engine): Debug.Log writes "[frame N] message" to standard output; drawing is inert.
using System;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) {
			string text = message == null ? "Null" : message.ToString();
			Write(text);
			Application.CallLogCallback(text, "", LogType.Log);
		}

		// An exception caught by PlayerLoop, printed with its stack like Unity's console.
		internal static void LogException(Exception e) {
			string condition = e.GetType().Name + ": " + e.Message;
			string stack = e.StackTrace ?? "";
			foreach (string frame in new[] { "   at InvokeStub_", "   at System.Reflection." }) {
				int cut = stack.IndexOf(frame, StringComparison.Ordinal);
				if (cut >= 0) stack = stack.Substring(0, cut).TrimEnd();
			}
			Write(condition + "\n" + stack);
			Application.CallLogCallback(condition, stack, LogType.Exception);
		}

		internal static void Write(string text) {
			Console.Out.WriteLine("[frame " + Time.frameCount + "] " + text);
		}

		public static void Break() {
		}

		public static void DrawLine(Vector3 start, Vector3 end) {
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color) {
		}
	}
}
