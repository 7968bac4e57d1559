// Stand-in for Unity's UnityEngine (not the real engine): GUI.TextArea takes the text typed since the last call; nothing is drawn, the fields of the frame are kept for the start to list.
using System.Collections.Generic;

namespace UnityEngine {
	public static class GUI {
		// The text fields drawn in frame fieldsFrame: rect (GUI coordinates, y down from the top) and text.
		public static readonly List<KeyValuePair<Rect, string>> fields = new List<KeyValuePair<Rect, string>>();
		public static int fieldsFrame = -1;

		public static string TextArea(Rect position, string text) {
			if (fieldsFrame != Time.frameCount) {
				fieldsFrame = Time.frameCount;
				fields.Clear();
			}
			string typed = Input.typedText;
			Input.typedText = "";
			if (string.IsNullOrEmpty(typed)) {
				fields.Add(new KeyValuePair<Rect, string>(position, text));
				return text;
			}
			System.Text.StringBuilder sb = new System.Text.StringBuilder(text ?? "");
			foreach (char c in typed) {
				if (c == '\b') {
					if (sb.Length > 0)
						sb.Length--;
				} else {
					sb.Append(c);
				}
			}
			fields.Add(new KeyValuePair<Rect, string>(position, sb.ToString()));
			return sb.ToString();
		}
	}
}
