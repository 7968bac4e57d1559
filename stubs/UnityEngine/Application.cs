// Stand-in for Unity's UnityEngine (not the real engine): Application with quit requests for the start, log callback, platform.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum LogType {
		Error = 0,
		Assert = 1,
		Log = 3,
		Exception = 4
	}

	public enum RuntimePlatform {
		OSXPlayer = 1,
		LinuxPlayer = 13
	}

	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static LogCallback logCallback;
		// Set by Quit; the start polls it after each frame.
		public static bool quitRequested;
		public static bool runInBackground;
		public static int targetFrameRate = -1;

		public static bool isEditor { get { return false; } }
		/// <summary>
		/// Always a Linux player and never the editor, whatever the host; Unity reports the
		/// platform it actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static void RegisterLogCallback(LogCallback handler) {
			logCallback = handler;
		}

		internal static void CallLogCallback(string condition, string stackTrace, LogType type) {
			LogCallback cb = logCallback;
			if (cb == null) return;
			try {
				cb(condition, stackTrace, type);
			} catch (Exception e) {
				Debug.Write("Exception in the log callback: " + e);
			}
		}

		public static void Quit() {
			if (quitRequested) return;
			quitRequested = true;
			foreach (MonoBehaviour b in new List<MonoBehaviour>(PlayerLoop.behaviours)) {
				if (!b.destroyed && b.m_GameObject.active) PlayerLoop.Send(b, PlayerLoop.OnApplicationQuit);
			}
		}

		/// <summary>
		/// Only logs the address; Unity opens it in the default browser.
		/// </summary>
		public static void OpenURL(string url) {
			Debug.Write("OpenURL " + url);
		}

		internal static void Reset() {
			logCallback = null;
			quitRequested = false;
			runInBackground = false;
			targetFrameRate = -1;
		}
	}
}
