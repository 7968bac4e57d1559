// The start's input: a timed script of keys, mouse and typed text, played the way a player plays
// (its format is in the README). Commands of frame N are applied before frame N runs; "screen" and
// "find" print after it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Script
{
	/// <summary>
	/// One script line: frame is the first token and name the second. rest is everything after the
	/// name as one string, and args is rest split on whitespace.
	/// </summary>
	public struct Command
	{
		public int frame;
		public string name;
		public string[] args;
		public string rest;
	}

	public readonly List<Command> commands = new List<Command>();
	/// <summary>
	/// Deferred actions keyed by the frame they fire on, used for tap releases and click presses;
	/// several can share a frame and run in the order queued.
	/// </summary>
	readonly List<KeyValuePair<int, Action>> later = new List<KeyValuePair<int, Action>>();

	public Script(string text)
	{
		// Splitting on '\n' alone leaves the '\r' of CRLF lines, which the Trim below removes.
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			// Null separators split on whitespace, and the count of 3 keeps the remainder whole:
			// "5 type hello world" gives "5", "type", "hello world". A first token that is not an
			// integer makes the whole constructor throw.
			string[] parts = line.Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
			commands.Add(new Command {
				frame = int.Parse(parts[0], CultureInfo.InvariantCulture),
				name = parts.Length > 1 ? parts[1] : "",
				rest = parts.Length > 2 ? parts[2] : "",
				args = parts.Length > 2 ? parts[2].Split((char[])null, StringSplitOptions.RemoveEmptyEntries) : new string[0]
			});
		}
	}

	/// <summary>
	/// Returns the highest frame named, or 0 for an empty script, in which case Run does a single
	/// frame.
	/// </summary>
	public int lastFrame { get { return commands.Count == 0 ? 0 : commands.Max(c => c.frame); } }

	// Runs frames 1..frames (or to the script's last frame and one more); stops early on Application.Quit.
	public int Run(int frames)
	{
		if (frames < 0)
			frames = lastFrame + 1;
		int frame = 0;
		// Quit is checked before each frame, so the frame that asked to quit still finishes,
		// including its reports.
		while (frame < frames && !Application.quitRequested)
		{
			frame++;
			// ToList copies the due actions first, so removing them from later does not disturb
			// the enumeration.
			foreach (KeyValuePair<int, Action> action in later.Where(a => a.Key == frame).ToList())
			{
				action.Value();
				later.Remove(action);
			}
			// Input set here is seen by this frame's game code; commands of one frame apply in
			// file order.
			foreach (Command c in commands.Where(c => c.frame == frame))
				Apply(c, frame);
			PlayerLoop.RunFrame();
			foreach (Command c in commands.Where(c => c.frame == frame))
				Report(c, frame);
		}
		if (Application.quitRequested)
			Console.WriteLine("[frame " + frame + "] Application.Quit");
		return frame;
	}

	/// <summary>
	/// Report-only names (screen, items, find, image) and unknown names match no case and do
	/// nothing. Missing arguments throw.
	/// </summary>
	void Apply(Command c, int frame)
	{
		switch (c.name)
		{
		case "key":
			// The key stays held until a later "key X up"; a second argument other than "up" still
			// presses.
			Input.SetKey(Key(c.args[0]), c.args.Length < 2 || c.args[1] != "up");
			break;
		case "tap":
			foreach (string key in c.args)
			{
				KeyCode code = Key(key);
				Input.SetKey(code, true);
				// Each tapped key is held for exactly one frame; code is declared inside the loop,
				// so each lambda keeps its own key.
				later.Add(new KeyValuePair<int, Action>(frame + 1, () => Input.SetKey(code, false)));
			}
			break;
		case "mouse":
			Input.mousePosition = new Vector3(Number(c.args[0]), Number(c.args[1]), 0f);
			break;
		case "button":
			Input.SetMouseButton(int.Parse(c.args[0]), c.args.Length < 2 || c.args[1] != "up");
			break;
		case "click":
			Click(new Vector3(Number(c.args[0]), Number(c.args[1]), 0f), c.args.Length > 2 ? int.Parse(c.args[2]) : 0, frame);
			break;
		case "clicktext":
			// Matching is by substring and includes faded text. ShownText is a struct, so "none
			// found" is the default value with a null text.
			ShownText shown = Shown().FirstOrDefault(t => t.text.Contains(c.rest));
			if (shown.text == null)
				Console.WriteLine("[frame " + frame + "] script: no text \"" + c.rest + "\" on screen");
			else
				Click(shown.position, 0, frame);
			break;
		case "mouseitem":
			// The last live item whose name starts with the argument wins. Its screen point drops
			// depth, and a pixel offset applies only when both extra numbers are given.
			Item target = Item.allItems.LastOrDefault(i => i.name.StartsWith(c.args[0]) && !i._shouldRemove);
			if (target == null)
				Console.WriteLine("[frame " + frame + "] script: no item \"" + c.args[0] + "\"");
			else
				Input.mousePosition = Vector3.Scale(GameConfig.cameraForLayer(target.gameObject.layer).WorldToScreenPoint(target.transform.position), new Vector3(1f, 1f, 0f))
					+ (c.args.Length > 2 ? new Vector3(Number(c.args[1]), Number(c.args[2]), 0f) : Vector3.zero);
			break;
		case "wheel":
			Input.SetWheel(Number(c.args[0]));
			break;
		case "type":
			// Escapes become characters: "ab\bc\n" appends a, b, backspace, c and a newline.
			Input.typedText += c.rest.Replace("\\n", "\n").Replace("\\b", "\b");
			break;
		}
	}

	/// <summary>
	/// The pointer moves now, the button goes down next frame and up the frame after, so the game
	/// sees the pointer in place before the press.
	/// </summary>
	void Click(Vector3 position, int button, int frame)
	{
		Input.mousePosition = position;
		later.Add(new KeyValuePair<int, Action>(frame + 1, () => Input.SetMouseButton(button, true)));
		later.Add(new KeyValuePair<int, Action>(frame + 2, () => Input.SetMouseButton(button, false)));
	}

	void Report(Command c, int frame)
	{
		if (c.name == "screen")
		{
			Console.WriteLine("[frame " + frame + "] screen:");
			// Newlines are escaped so each text stays on one output line; coordinates are
			// truncated to whole pixels.
			foreach (ShownText shown in Shown().Where(t => !t.faded))
				Console.WriteLine("  \"" + shown.text.Replace("\n", "\\n") + "\" at " + (int)shown.position.x + "," + (int)shown.position.y);
		}
		if (c.name == "items")
		{
			Console.WriteLine("[frame " + frame + "] items:");
			foreach (Item item in Item.allItems)
				Console.WriteLine("  " + item.name + " at " + item.transform.position.x.ToString("0.00", CultureInfo.InvariantCulture) + "," + item.transform.position.y.ToString("0.00", CultureInfo.InvariantCulture)
					+ " turned " + item.transform.eulerAngles.z.ToString("0", CultureInfo.InvariantCulture) + (item.inInventory() ? " in " + item.flexibleInventory.ei.modelName : ""));
		}
		if (c.name == "find")
		{
			// "(Clone)" is the suffix Unity gives instantiated copies, so both the original name
			// and its copies match. With no camera for a layer, the screen position prints as 0,0.
			List<Transform> found = UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.gameObject.active && (t.name == c.rest || t.name == c.rest + "(Clone)")).ToList();
			Console.WriteLine("[frame " + frame + "] find " + c.rest + ": " + found.Count);
			foreach (Transform t in found)
			{
				Camera camera = GameConfig.cameraForLayer(t.gameObject.layer);
				Vector3 p = camera == null ? Vector3.zero : camera.WorldToScreenPoint(t.position);
				Console.WriteLine("  at " + t.position.x.ToString("0.00", CultureInfo.InvariantCulture) + "," + t.position.y.ToString("0.00", CultureInfo.InvariantCulture) + " screen " + (int)p.x + "," + (int)p.y);
			}
		}
		if (c.name == "image")
		{
			Console.WriteLine("[frame " + frame + "] image " + c.rest + ":");
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(Renderer)).Cast<Renderer>().Where(r => r.enabled && r.gameObject.active
				&& r.sharedMaterial != null && r.sharedMaterial.mainTexture != null && r.sharedMaterial.mainTexture.name == c.rest).Select(r => r.gameObject))
			{
				Camera camera = GameConfig.cameraForLayer(go.layer);
				Vector3 p = camera == null ? Vector3.zero : camera.WorldToScreenPoint(go.transform.position);
				// A null camera gives a zero point whose z fails the in-front test, so that object
				// is not printed.
				if (p.z > 0f && p.x >= 0f && p.y >= 0f && p.x <= Screen.width && p.y <= Screen.height)
					Console.WriteLine("  at " + (int)p.x + "," + (int)p.y);
			}
		}
	}

	public struct ShownText
	{
		public string text;
		public Vector3 position;
		// Faded out to nothing: its material's alpha is 0. The screen listing leaves it out; clicktext still finds it.
		public bool faded;
	}

	// The texts that the game shows: every TextMesh with a text, on an active object whose renderer is
	// on, seen through the camera of its layer and inside the screen; and the GUI text fields of the frame.
	public static List<ShownText> Shown()
	{
		List<ShownText> shown = new List<ShownText>();
		foreach (TextMesh mesh in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>())
		{
			GameObject go = mesh.gameObject;
			if (string.IsNullOrEmpty(mesh.text) || !go.active || go.renderer == null || !go.renderer.enabled)
				continue;
			Camera camera = GameConfig.cameraForLayer(go.layer);
			if (camera == null)
				continue;
			Vector3 p = camera.WorldToScreenPoint(go.transform.position);
			if (p.z > 0f && p.x >= 0f && p.y >= 0f && p.x <= Screen.width && p.y <= Screen.height)
				shown.Add(new ShownText { text = mesh.text, position = new Vector3(p.x, p.y, 0f), faded = go.renderer.sharedMaterial != null && go.renderer.sharedMaterial.color.a <= 0f });
		}
		// GUI fields count only when recorded on this very frame; otherwise those of an earlier
		// frame would be listed.
		foreach (KeyValuePair<Rect, string> field in GUI.fieldsFrame == Time.frameCount ? GUI.fields : new List<KeyValuePair<Rect, string>>())
		{
			// GUI rects measure y from the top. On a 600-high screen, Rect(100, 20, 200, 40)
			// centres at (200, 560) in bottom-up pixels.
			Vector3 p = new Vector3(field.Key.x + field.Key.width / 2f, Screen.height - field.Key.y - field.Key.height / 2f, 0f);
			if (p.x >= 0f && p.y >= 0f && p.x <= Screen.width && p.y <= Screen.height)
				shown.Add(new ShownText { text = field.Value, position = p });
		}
		return shown;
	}

	static KeyCode Key(string name)
	{
		// Parsing ignores case, so "space" gives KeyCode.Space; unknown names throw.
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	static float Number(string s)
	{
		// The invariant culture means "1.5" parses the same whatever the machine's locale.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}
}
