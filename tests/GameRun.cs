using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

// Runs the start (host/) as the player runs it: a script of input, a number of frames, the repository
// root as working directory, and a save folder of the test's own.
public class GameRun
{
	public static readonly string root = FindRoot();
	public readonly string dataHome = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public string output;
	// The same seed every run, so that a test sees the same island, weather and item places each time.
	public int seed = 1;

	public string saveFolder { get { return Path.Combine(dataHome, "深海之下测试版4"); } }

	public string Play(string script, int frames = -1, string proxy = null)
	{
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
		File.WriteAllText(file, script);
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { WorkingDirectory = root, RedirectStandardOutput = true, RedirectStandardError = true };
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		start.ArgumentList.Add(file);
		start.ArgumentList.Add(frames.ToString());
		start.ArgumentList.Add(seed.ToString());
		start.Environment["XDG_DATA_HOME"] = dataHome;
		start.Environment["http_proxy"] = proxy ?? "http://127.0.0.1:9";
		using (Process process = Process.Start(start))
		{
			string error = null;
			process.ErrorDataReceived += (s, e) => { if (e.Data != null) error += e.Data + "\n"; };
			process.BeginErrorReadLine();
			output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			output += error;
		}
		File.Delete(file);
		return output;
	}

	// Typed into the developer console's field: clears what it holds, then the name and Enter.
	public static readonly string Erase = string.Concat(Enumerable.Repeat("\\b", 30));

	// An item made by the console at a screen point, or at an item's place on screen.
	public static string Spawn(int frame, int x, int y, string item)
	{
		return frame + " mouse " + x + " " + y + "\n" + (frame + 1) + " type " + Erase + item + "\\n\n";
	}

	public static string SpawnAt(int frame, string place, string item)
	{
		return frame + " mouseitem " + place + "\n" + (frame + 1) + " type " + Erase + item + "\\n\n";
	}

	// The lines of the listing (items, screen, ...) that the script printed after a frame.
	public static string[] Items(string output, int frame, string listing = "items")
	{
		return output.Substring(output.IndexOf("[frame " + frame + "] " + listing + ":")).Split('\n').Skip(1).TakeWhile(l => l.StartsWith("  ")).ToArray();
	}

	public static string Screen(string output, int frame)
	{
		return string.Join("\n", Items(output, frame, "screen"));
	}

	// The first line of the items listing after a frame for the item <name>.
	public static string Line(string output, int frame, string name)
	{
		return Items(output, frame).First(l => l.StartsWith("  " + name + " "));
	}

	public static float[] PlayerPosition(string output, int frame)
	{
		return Position(Line(output, frame, "player"));
	}

	// The x and y after " at " in a listing's line.
	public static float[] Position(string line)
	{
		return Regex.Match(line, " at (-?[\\d.]+),(-?[\\d.]+)").Groups.Cast<Group>().Skip(1).Select(g => float.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray();
	}

	static string FindRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "Assets", "Resources")))
			dir = Path.GetDirectoryName(dir);
		return dir;
	}
}
