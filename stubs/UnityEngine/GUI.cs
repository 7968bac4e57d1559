// Stand-in for Unity's UnityEngine (not the real engine): GUI.TextArea takes the text typed since the last call; nothing is drawn.
namespace UnityEngine {
	public static class GUI {
		public static string TextArea(Rect position, string text) {
			string typed = Input.typedText;
			Input.typedText = "";
			if (string.IsNullOrEmpty(typed))
				return text;
			System.Text.StringBuilder sb = new System.Text.StringBuilder(text ?? "");
			foreach (char c in typed) {
				if (c == '\b') {
					if (sb.Length > 0)
						sb.Length--;
				} else {
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
	}
}
