// Stand-in for Unity's UnityEngine (not the real engine): game time advanced by PlayerLoop, 0.02 s a frame scaled by timeScale.
namespace UnityEngine {
	public static class Time {
		static double now, fixedNow;

		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance() {
			frameCount++;
			deltaTime = fixedDeltaTime * timeScale;
			now += deltaTime;
			time = (float)now;
		}

		// One fixed step is due for each fixedDeltaTime of scaled time: one a frame at timeScale 1.
		internal static bool NextFixedStep() {
			if (fixedNow + fixedDeltaTime > now + 1e-7) return false;
			fixedNow += fixedDeltaTime;
			deltaTime = fixedDeltaTime;
			return true;
		}

		internal static void Reset() {
			now = fixedNow = 0;
			time = deltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
