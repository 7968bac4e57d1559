using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;
using static GameRun;

public class PlayerNeedsTests
{
	// Old levels start, then the developer keys (Shift+F9, which also fills hunger).
	const string start = "30 clicktext OK\n61 clicktext 开始\n100 click 1119 175\n290 screen\n300 key LeftShift down\n301 tap F9\n303 key LeftShift up\n";

	// Typed into the developer console's field (always drawn once the keys are on): an item made at the mouse.

	// The intro leaves the player thirsty (thirst 80% of 20000, icon past half), hunger's icon
	// shows once it is past a quarter, thirst goes on rising by one a tick, breath stays full above the
	// water, and the storm's rain cools.
	[Fact]
	public void NeedsRiseAndShowTheirIcons()
	{
		GameRun game = new GameRun();
		string output = game.Play(start + "320 screen\n400 tap F8\n", 402);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("\"口渴 ", Screen(output, 290));
		Assert.DoesNotContain("\"饥饿 ", Screen(output, 290));
		Assert.Contains("\"饥饿 ", Screen(output, 320));
		Assert.InRange(Property(game, "ItemPropertyThirst", "thirst"), 16000f + 180f, 16000f + 200f);
		Assert.Equal(20000f, Property(game, "ItemPropertyHunger", "hunger"));
		Assert.Equal(1f, Property(game, "ItemPropertyBreathing", "breath"));
		Assert.InRange(Property(game, "ItemPropertyTemperature", "temperature"), -0.1f, -0.001f);
	}

	// A coconut right-clicked and put on the mouth (Eat) empties hunger, which then rises again
	// by one a tick; a bucket filled in the sea beside the raft and drunk from (Drink) makes the player sick; a waterfall
	// over the player clears thirst.
	[Fact]
	public void EatingAndDrinking()
	{
		GameRun game = new GameRun();
		string output = game.Play(start + Spawn(306, 640, 300, "coconut") + "309 mouseitem coconut\n310 button 1 down\n311 button 1 up\n325 screen\n330 clicktext Eat\n345 screen\n"
			+ Spawn(350, 420, 90, "bucket") + "370 mouseitem bucket\n371 button 1 down\n372 button 1 up\n390 clicktext Drink\n400 screen\n"
			+ Spawn(405, 600, 300, "waterfall_left") + "440 screen\n450 tap F8\n", 452);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("\"饥饿 ", Screen(output, 325));
		Assert.DoesNotContain("\"饥饿 ", Screen(output, 345));
		Assert.Contains("\"Food/Water\\nPoisoning ", Screen(output, 400));
		Assert.Contains("\"口渴 ", Screen(output, 400));
		Assert.DoesNotContain("\"口渴 ", Screen(output, 440));
		Assert.InRange(Property(game, "ItemPropertyHunger", "hunger"), 80f, 140f);
		Assert.InRange(Property(game, "ItemPropertyThirst", "thirst"), 0f, 10f);
		Assert.InRange(Property(game, "ItemPropertyDamageSick", "severity"), 9f, 10f);
	}

	// The B key wounds by 10, a bandage applied to the player heals; past 100 the player dies
	// and respawns about 100 ticks later where the game began, the damage scaled by 0.9 until it is at
	// most 60 (110 gives 110 x 0.9^6).
	[Fact]
	public void WoundsBandageDeathAndRespawn()
	{
		string script = start + "310 tap B\n312 tap B\n314 tap B\n320 screen\n" + Spawn(322, 640, 300, "bandages")
			+ "325 mouseitem bandages\n326 button 1 down\n327 button 1 up\n345 screen\n350 clicktext Bandage\n365 screen\n";
		for (int i = 0; i < 11; i++)
			script += (400 + 2 * i) + " tap B\n";
		GameRun game = new GameRun();
		string output = game.Play(script + "425 screen\n560 screen\n570 tap F8\n", 572);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("\"ItemPropertyDamage ", Screen(output, 320));
		Assert.DoesNotContain("\"ItemPropertyDamage ", Screen(output, 365));
		Assert.Contains("\"昏倒 ", Screen(output, 425));
		string respawn = output.Substring(output.IndexOf("[frame 425] screen:"));
		Assert.Contains("切换到关卡：islanda-049-005(", respawn.Substring(0, respawn.IndexOf("[frame 560] screen:")));
		Assert.Equal(110f * System.MathF.Pow(0.9f, 6), Property(game, "ItemPropertyDamage", "severity"), 2);
		Assert.Contains("\"昏倒 ", Screen(output, 560));
	}

	// Authentic mode (the journal's setting, here in config.txt): a death starts a new game,
	// without wounds, and the game goes on.
	[Fact]
	public void DeathInAuthenticModeStartsANewGame()
	{
		GameRun game = new GameRun();
		Directory.CreateDirectory(game.saveFolder);
		File.WriteAllText(Path.Combine(game.saveFolder, "config.txt"), "{\"$type\":\"Config\",\"authenticMode\":true,\"musicVolume\":1,\"soundVolume\":1}");
		string script = start;
		for (int i = 0; i < 11; i++)
			script += (310 + 2 * i) + " tap B\n";
		string output = game.Play(script + "500 tap F8\n", 502);
		Assert.DoesNotContain("Exception", output);
		Assert.Equal(2, output.Split("开始新游戏：islanda").Length - 1);
		Assert.DoesNotContain("\"ItemPropertyDamage\"", File.ReadAllText(Path.Combine(game.saveFolder, "islanda", "player.txt")));
	}

	// A field of the player's property of that type in the saved player.txt.
	static float Property(GameRun game, string type, string field)
	{
		JsonElement player = JsonDocument.Parse(File.ReadAllText(Path.Combine(game.saveFolder, "islanda", "player.txt"))).RootElement;
		return player.GetProperty("playerProperties").EnumerateArray().First(p => p.GetProperty("$type").GetString() == type).GetProperty(field).GetSingle();
	}
}
