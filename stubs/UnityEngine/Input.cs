// Stand-in for Unity's UnityEngine (not the real engine): input fed by the start (keys, mouse, wheel, typed text) and read by the game.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Input {
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly bool[] buttonHeld = new bool[8];
		static readonly bool[] buttonPressed = new bool[8];
		static readonly HashSet<string> unknownAxes = new HashSet<string>();
		static float wheel;

		public static Vector3 mousePosition { get; set; }
		// Text typed since the last GUI.TextArea took it.
		public static string typedText = "";

		public static void SetKey(KeyCode key, bool down) {
			if (!down) held.Remove(key);
			else if (held.Add(key)) pressed.Add(key);
		}

		public static void SetMouseButton(int button, bool down) {
			if (down && !buttonHeld[button]) buttonPressed[button] = true;
			buttonHeld[button] = down;
		}

		public static void SetWheel(float delta) {
			wheel = delta;
		}

		// Called by PlayerLoop after each frame: presses and the wheel last one frame.
		public static void EndFrame() {
			pressed.Clear();
			Array.Clear(buttonPressed);
			wheel = 0f;
		}

		internal static void Reset() {
			EndFrame();
			held.Clear();
			Array.Clear(buttonHeld);
			unknownAxes.Clear();
			mousePosition = Vector3.zero;
			typedText = "";
		}

		public static bool GetKey(KeyCode key) {
			return held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key) {
			return pressed.Contains(key);
		}

		public static bool GetMouseButton(int button) {
			return buttonHeld[button];
		}

		public static bool GetMouseButtonDown(int button) {
			return buttonPressed[button];
		}

		// The game's axes; the panel keys (X, L, H, V) are ones the game does not read directly.
		public static float GetAxis(string axisName) {
			switch (axisName) {
				case "Horizontal": return Axis(KeyCode.A, KeyCode.LeftArrow, KeyCode.D, KeyCode.RightArrow);
				case "Vertical": return Axis(KeyCode.S, KeyCode.DownArrow, KeyCode.W, KeyCode.UpArrow);
				case "Rotate": return Axis(KeyCode.Q, KeyCode.Q, KeyCode.E, KeyCode.E);
				case "鼠标滚轴": return wheel;
				case "Inventory": return held.Contains(KeyCode.X) ? 1f : 0f;
				case "Journal": return held.Contains(KeyCode.L) ? 1f : 0f;
				case "Toolbelt": return held.Contains(KeyCode.H) ? 1f : 0f;
				case "Map": return held.Contains(KeyCode.V) ? 1f : 0f;
			}
			if (unknownAxes.Add(axisName)) Debug.Log("Input axis " + axisName + " is not set up");
			return 0f;
		}

		static float Axis(KeyCode neg1, KeyCode neg2, KeyCode pos1, KeyCode pos2) {
			float v = 0f;
			if (held.Contains(neg1) || held.Contains(neg2)) v -= 1f;
			if (held.Contains(pos1) || held.Contains(pos2)) v += 1f;
			return v;
		}
	}
}
