using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

public class DeveloperKeysTests
{
	const string start = "5 key LeftShift down\n6 tap F9\n8 key LeftShift up\n30 clicktext OK\n61 clicktext 开始\n100 click 1119 175\n";

	// On the old levels, F10 shows the console with the level's name; an item name typed with
	// Enter spawns it at the mouse, a level name switches to it, and the arrows step to the
	// neighbouring level only where its file exists.
	[Fact]
	public void ConsoleSpawnsAnItemSwitchesLevelsAndStepsWithTheArrows()
	{
		string output = new GameRun().Play(start + "300 tap F10\n301 screen\n302 mouse 640 400\n303 type " + Erase + "rifle\\n\n330 items\n"
			+ "340 type \\b\\b\\b\\b\\bislanda-050-005\\n\n400 tap N\n410 tap LeftArrow\n430 tap LeftArrow\n450 screen\n", 451);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("\"islanda-049-005\" at 1130,20", Frames(output, 301, 302));
		float player = PlayerPosition(output, 330)[0];
		Assert.InRange(Position(Items(output, 330).Single(l => l.StartsWith("  rifle ")))[0], player - 3f, player + 3f);
		Assert.Contains("切换到关卡：islanda-050-005(", Frames(output, 340, 400));
		Assert.Contains("Current Level: islanda-050-005", Frames(output, 400, 401));
		string arrows = Frames(output, 410, 450);
		Assert.Contains("切换到关卡：islanda-049-005(", arrows);
		Assert.Contains("尝试切换到：islanda-048-005", arrows);
		Assert.DoesNotContain("切换到关卡：islanda-048-005", arrows);
		Assert.Contains("\"islanda-049-005\" at 1130,20", Frames(output, 450, 451));
	}

	// B damages the player (the injury shows, N's debug text lists it) and F12 heals it; O and
	// U start the rain and hail sounds; I brings the storm, which F8 saves in player.txt.
	[Fact]
	public void HotkeysDamageHealChangeTheWeatherAndSave()
	{
		GameRun game = new GameRun();
		string output = game.Play(start + "290 tap B\n292 screen\n293 tap N\n300 tap F12\n302 screen\n303 tap N\n"
			+ "310 tap O\n320 tap U\n330 tap I\n340 tap F8\n", 341);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("\"ItemPropertyDamage ", Frames(output, 292, 293));
		Assert.Contains("ItemPropertyDamage:1", Frames(output, 293, 294));
		Assert.DoesNotContain("\"ItemPropertyDamage ", Frames(output, 302, 303));
		Assert.DoesNotContain("ItemPropertyDamage:", Frames(output, 303, 304));
		Assert.Contains("ambience_rain_", Frames(output, 310, 320));
		Assert.Contains("ambience_hail_", Frames(output, 320, 330));
		Assert.Contains("保存中：", Frames(output, 340, 341));
		Assert.Contains("\"weather\":\"LevelWeatherStormy\"", File.ReadAllText(Path.Combine(game.saveFolder, "islanda", "player.txt")));
	}

	// The lines logged in frames from..to-1, with the listing lines that follow them.
	static string Frames(string output, int from, int to)
	{
		int frame = 0;
		return string.Join("\n", output.Split('\n').Where(l =>
		{
			Match m = Regex.Match(l, "^\\[frame (\\d+)\\]");
			if (m.Success)
				frame = int.Parse(m.Groups[1].Value);
			return frame >= from && frame < to;
		}));
	}
}
