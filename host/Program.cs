// The start: what the Unity player did for the game's scene. Builds the scene, then runs frames
// with input from a timed script. Usage: Host <script file, or - for standard input> [frames] [random seed]
using System;
using System.Globalization;
using System.IO;
using System.Threading;

public static class Program
{
	public static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		// The user data folder exists on a player's machine; .NET gives "" for it on Linux until it does.
		Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
		string text = args.Length == 0 ? "" : args[0] == "-" ? Console.In.ReadToEnd() : File.ReadAllText(args[0]);
		Script script = new Script(text);
		if (args.Length > 2)
			UnityEngine.Random.seed = int.Parse(args[2]);
		Scene.Build();
		script.Run(args.Length > 1 ? int.Parse(args[1]) : -1);
		return 0;
	}
}
