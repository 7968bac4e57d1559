using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;
using static GameRun;

// Animals, fishing, breath under water and rain water. Items come from the developer
// console (Shift+F9, then a name and Enter spawns it at the mouse).
public class AnimalsTests
{
	const string oldLevels = "30 clicktext OK\n61 clicktext 开始\n100 click 1119 175\n300 key LeftShift down\n301 tap F9\n303 key LeftShift up\n";

	// On the old levels: a boar beside the player growls, then charges, and its hit wounds the
	// player (bleeding, bruise, fear of animals); a chicken that sees the player is surprised, then runs
	// away from it, to the sea's far side (its saved state: surprised past 30 ticks, running at the fleeing speed of 14).
	[Fact]
	public void BoarHurtsThePlayerAndTheChickenFlees()
	{
		GameRun game = new GameRun();
		string output = game.Play(oldLevels + SpawnAt(306, "player -100 0", "chicken") + SpawnAt(310, "player 150 0", "boar")
			+ "400 screen\n600 screen\n600 items\n610 tap F8\n", 612);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("boar_attack_**", output);
		Assert.DoesNotContain("\"恐惧动物 ", Screen(output, 400));
		Assert.Contains("\"未愈合的\\n伤口 ", Screen(output, 600));
		Assert.Contains("\"恐惧动物 ", Screen(output, 600));
		string player = File.ReadAllText(Path.Combine(game.saveFolder, "islanda", "player.txt"));
		Assert.Contains("\"ItemPropertyDamageBleeding\"", player);
		Assert.Contains("\"ItemPropertyDamagePhobia\"", player);
		Assert.True(Position(output, 600, "chicken")[0] < 75f - 14f);
		JsonElement chicken = LevelItem(game, "chicken").GetProperty("properties").EnumerateArray().First(p => p.GetProperty("$type").GetString() == "ItemPropertyAnimalChicken");
		Assert.True(chicken.GetProperty("surprisedTicks").GetInt32() > 30);
		Assert.Equal(14f, chicken.GetProperty("movement").GetProperty("maxSpeed").GetSingle());
	}

	// A sharpened stick is put in the backpack and selected; from a jump at the pool's edge it is
	// thrown at a fish just spawned in the pool, which it spears (the fish goes where the stick goes).
	// The player then wades in and dives, breath falls and its icon shows. On the free
	// build level: rain (O) fills a bucket standing on the floor with fresh water (seed 18's rain fills it
	// by frame 800), drunk with "Drink".
	[Fact]
	public async Task FishIsSpearedBreathFallsUnderWaterAndRainWaterIsDrunk()
	{
		GameRun fishing = new GameRun(), rain = new GameRun { seed = 18 };
		Task<string> wet = Task.Run(() => fishing.Play(oldLevels + "304 tap Y\n" + SpawnAt(306, "player -60 40", "stick_short_sharp")
			+ "331 mouseitem stick_short_sharp\n333 button 0 down\n340 tap X\n343 mouse 600 350\n353 mouse 640 400\n360 button 0 up\n365 click 640 400\n372 tap X\n"
			+ "380 key A down\n385 key A up\n396 mouseitem player -231 -70\n397 button 0 down\n398 tap W\n399 button 0 up\n404 type " + Erase + "fish-1\\n\n"
			+ "430 items\n440 key A down\n500 key A up\n510 key S down\n600 screen\n600 items\n601 key S up\n602 tap F8\n", 603));
		Task<string> dry = Task.Run(() => rain.Play("5 key LeftShift down\n6 tap F9\n8 key LeftShift up\n30 clicktext OK\n61 clicktext 开始\n100 click 715 181\n204 tap O\n"
			+ "310 mouse 450 160\n312 type " + Erase + "bucket\\n\n350 mouseitem bucket\n360 screen\n800 mouseitem bucket\n810 screen\n"
			+ "830 mouseitem bucket\n831 button 1 down\n832 button 1 up\n860 clicktext Drink\n890 tap F8\n", 891));

		string output = await wet;
		Assert.DoesNotContain("Exception", output);
		foreach (int frame in new[] { 430, 600 })
		{
			float[] stick = Position(output, frame, "stick_short_sharp");
			Assert.Contains(Items(output, frame), l => l.StartsWith("  fish-") && GameRun.Position(l).SequenceEqual(stick));
		}
		Assert.Contains("\"氧气 ", Screen(output, 600));
		Assert.InRange(PlayerProperty(fishing, "islanda", "ItemPropertyBreathing", "breath"), 0.5f, 0.99f);

		output = await dry;
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("\"空 ", Screen(output, 360));
		Assert.Contains("\"满包含淡水 ", Screen(output, 810));
		Assert.Contains("player_drink_**", output.Substring(output.IndexOf("[frame 810] screen:")));
		Assert.InRange(PlayerProperty(rain, "housing", "ItemPropertyThirst", "thirst"), -20000f, -19000f);
	}

	static float[] Position(string output, int frame, string name)
	{
		return GameRun.Position(Items(output, frame).Last(l => l.StartsWith("  " + name + " ")));
	}

	static float PlayerProperty(GameRun game, string set, string type, string field)
	{
		JsonElement player = JsonDocument.Parse(File.ReadAllText(Path.Combine(game.saveFolder, set, "player.txt"))).RootElement;
		return player.GetProperty("playerProperties").EnumerateArray().First(p => p.GetProperty("$type").GetString() == type).GetProperty(field).GetSingle();
	}

	// An item of the saved islanda-049-005 level (each item is saved as a JSON text of its own).
	static JsonElement LevelItem(GameRun game, string name)
	{
		JsonElement level = JsonDocument.Parse(File.ReadAllText(Path.Combine(game.saveFolder, "islanda", "islanda-049-005.txt"))).RootElement;
		return level.GetProperty("items").EnumerateArray().Select(i => JsonDocument.Parse(i.GetString()).RootElement).First(i => i.GetProperty("name").GetString() == name);
	}
}
