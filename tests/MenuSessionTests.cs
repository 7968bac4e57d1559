using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;
using static GameRun;

public class MenuSessionTests
{
	// The web server stand-in (stubs/WebServer) as a subprocess on a free loopback port; its lines are
	// the requests it saw.
	class WebServer : IDisposable
	{
		readonly Process process;
		readonly System.Threading.Tasks.Task reader;
		readonly List<string> lines = new List<string>();
		public readonly string proxy;

		public WebServer(string version, string humanVersion)
		{
			ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "WebServer.dll"));
			start.ArgumentList.Add(version);
			start.ArgumentList.Add(humanVersion);
			process = Process.Start(start);
			proxy = process.StandardOutput.ReadLine().Replace("listening on ", "");
			reader = System.Threading.Tasks.Task.Run(() => {
				for (string line; (line = process.StandardOutput.ReadLine()) != null; )
					lock (lines) lines.Add(line);
			});
		}

		public string Requests()
		{
			lock (lines) return string.Join("\n", lines);
		}

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
			reader.Wait();
		}
	}

	// The version text comes from the server's answer, newer or current, and the hello reaches it.
	[Fact]
	public void UpdateCheckShowsTheServersVersion()
	{
		using (WebServer server = new WebServer("8.5", "Alpha 8.5"))
		{
			string output = new GameRun().Play("30 clicktext OK\n120 screen\n", 121, server.proxy);
			Assert.Contains("\"新版本可用！Alpha 8.5 ", output);
			Assert.Contains("update check: key ", server.Requests());
			Assert.Contains("telemetry hello: platform=LinuxPlayer&gameEvent=hello", server.Requests());
		}
		using (WebServer server = new WebServer("8.00", "Alpha 8"))
		{
			string output = new GameRun().Play("30 clicktext OK\n120 screen\n", 121, server.proxy);
			Assert.Contains("\"汉化版：测试版8 ", output);
		}
	}

	// The first exception of a game (a fireplace base spawned beside the player throws) reaches the
	// server as the error event: its length, then the text, and nothing after it.
	[Fact]
	public void AnErrorIsReportedToTheServer()
	{
		using (WebServer server = new WebServer("8.00", "Alpha 8"))
		{
			new GameRun().Play("5 key LeftShift down\n6 tap F9\n8 key LeftShift up\n30 clicktext OK\n61 clicktext 开始\n100 click 715 181\n"
				+ Spawn(300, 600, 160, "fireplacebase"), 330, server.proxy);
			string error = server.Requests().Split('\n').Single(l => l.StartsWith("telemetry error: "));
			string text = error.Substring(error.IndexOf("&error=") + 7, error.IndexOf("&session=") - error.IndexOf("&error=") - 7);
			Assert.Contains("NullReferenceException", text);
			Assert.Equal(text.Length - text.IndexOf("~n") - 2, int.Parse(text.Substring(0, text.IndexOf("~n"))));
			Assert.DoesNotContain("ABCDEFGHIJKLMNOPQRSTUVWXYZ abcdefghijklmnopqrstuvwxyz", text);
		}
	}

	// The sliders moved with the mouse are saved in config.txt and shown again at the next start.
	[Fact]
	public void VolumesAreSavedAndReadBackAtTheNextStart()
	{
		GameRun game = new GameRun();
		game.Play("30 clicktext OK\n200 mouse 1196 24\n201 button 0 down\n203 button 0 up\n210 mouse 1099 24\n211 button 0 down\n213 button 0 up\n", 220);
		JsonElement config = JsonDocument.Parse(File.ReadAllText(Path.Combine(game.saveFolder, "config.txt"))).RootElement;
		float sound = config.GetProperty("soundVolume").GetSingle(), music = config.GetProperty("musicVolume").GetSingle();
		Assert.InRange(sound, 0.2f, 0.35f);
		Assert.InRange(music, 0.65f, 0.8f);

		string output = game.Play("30 clicktext OK\n220 image slider-gadget\n", 221);
		List<float> gadgets = output.Substring(output.IndexOf("image slider-gadget:")).Split('\n').Where(l => l.StartsWith("  at "))
			.Select(l => float.Parse(l.Substring(5).Split(',')[0], CultureInfo.InvariantCulture)).ToList();
		// A gadget sits at the slider's x + (prog - 0.5) * 1.2 units, 80 pixels a unit.
		Assert.Contains(gadgets, x => Math.Abs(x - (15.2f + (sound - 0.5f) * 1.2f) * 80f) < 8f);
		Assert.Contains(gadgets, x => Math.Abs(x - (13.5f + (music - 0.5f) * 1.2f) * 80f) < 8f);
	}

	// Start shows the three cards, back returns, and the free build card's reset deletes its saves
	// and tells the server.
	[Fact]
	public void StartShowsTheCardsBackReturnsAndResetDeletesTheSaves()
	{
		GameRun game = new GameRun();
		string housing = Path.Combine(game.saveFolder, "housing");
		Directory.CreateDirectory(housing);
		File.WriteAllText(Path.Combine(housing, "player.txt"), "{}");
		File.WriteAllText(Path.Combine(housing, "housing-050-005.txt"), "{}");
		using (WebServer server = new WebServer("8.00", "Alpha 8"))
		{
			// The cards fade in one after another; by 60 frames after Start all their texts are in.
			string output = game.Play("30 clicktext OK\n100 clicktext 开始\n160 screen\n170 clicktext 返回\n280 screen\n290 clicktext 开始\n390 click 570 188\n", 440, server.proxy);
			string cards = Screen(output, 160);
			string back = output.Substring(output.IndexOf("[frame 280] screen:"));
			foreach (string card in new[] { "\"随机 ", "\"自由建造 ", "\"旧关卡 ", "\"返回 " })
			{
				Assert.Contains(card, cards);
				Assert.DoesNotContain(card, back);
			}
			Assert.Contains("\"开始 ", back);
			Assert.Empty(Directory.GetFiles(housing));
			Assert.Contains("telemetry reset: gameEvent=reset&mapSet=housing", server.Requests());
		}
	}

	// Esc in the menu ends the run; Alt+F4 in a free build game ends it too, saving the game on the way.
	[Fact]
	public void EscAndAltF4EndTheRun()
	{
		string output = new GameRun().Play("30 clicktext OK\n60 tap Escape\n100 screen\n", 200);
		Assert.Contains("[frame 60] Application.Quit", output);
		Assert.DoesNotContain("[frame 100]", output);

		GameRun game = new GameRun();
		output = game.Play("30 clicktext OK\n100 clicktext 开始\n140 click 714 186\n400 key LeftAlt down\n401 tap F4\n", 500);
		Assert.Contains("[frame 401] Application.Quit", output);
		Assert.True(File.Exists(Path.Combine(game.saveFolder, "housing", "player.txt")));
	}
}
