/*
 * Checks that the game's save files hold the player's and the level's state and that a later start
 * brings that state back. Both tests run the shared pickUp script, which leaves a coconut in the
 * open backpack. The first test saves through the journal's menu button, then compares player.txt
 * and the level file with the items dump at frame 360. The second test quits with Alt+F4 and
 * starts again on the same GameRun, so the second run reads the first run's files. It then checks
 * the restored place, items and backpack, and that time and weather carry on from the saved
 * values.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

public class SaveResumeTests
{
	// A free build game in which the player picks up an item: the developer console (Shift+F9, F10) makes a
	// coconut at the mouse, which is dragged into the open backpack.
	const string pickUp = "5 key LeftShift down\n6 tap F9\n8 key LeftShift up\n30 clicktext OK\n61 clicktext 开始\n100 click 715 181\n"
		+ "305 tap X\n310 mouse 900 450\n311 tap F10\n315 type \\b\\b\\b\\b\\b\\b\\b\\b\\b\\b\\b\\b\\b\\b\\b\\bcoconut\\n\n317 button 0 down\n"
		+ "322 mouse 800 420\n326 mouse 700 400\n330 mouse 632 394\n340 button 0 up\n350 tap X\n360 items\n";

	// The journal's menu button saves player.txt (level, place, the item in the backpack, time,
	// weather) and the level's file (each item with its properties).
	[Fact]
	public void JournalMenuButtonSavesThePlayerAndTheLevel()
	{
		GameRun game = new GameRun();
		string output = game.Play(pickUp + "370 tap Escape\n400 clicktext 菜单\n", 405);
		Assert.DoesNotContain("Exception", output);
		string[] items = Items(output, 360);
		string folder = Path.Combine(game.saveFolder, "housing");
		JsonElement player = JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, "player.txt"))).RootElement;
		Assert.Equal("housing-050-005", player.GetProperty("currentLevel").GetString());
		// The saved place must lie within 0.3 of the place dumped at frame 360, because the player
		// can still move a little between that dump and the save.
		float[] place = Position(items.First(l => l.StartsWith("  player ")));
		Assert.Equal(place[0], player.GetProperty("currentPosition").GetProperty("x").GetSingle(), 0.3f);
		Assert.Equal(place[1], player.GetProperty("currentPosition").GetProperty("y").GetSingle(), 0.3f);
		Assert.Contains(items, l => l.StartsWith("  coconut ") && l.EndsWith(" in inventory_light"));
		Assert.Contains("\"name\":\"coconut\"", Assert.Single(player.GetProperty("inventoryItems").EnumerateArray()).GetProperty("itemSerialized").GetString());
		Assert.True(player.GetProperty("time").GetSingle() > 0f);
		Assert.Contains(player.GetProperty("playerProperties").EnumerateArray(), p => p.GetProperty("$type").GetString() == "ItemPropertyHunger");

		// Each entry of the level file's "items" array is itself a JSON string, so it is parsed a
		// second time to reach the name and properties.
		JsonElement[] saved = JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, "housing-050-005.txt"))).RootElement.GetProperty("items")
			.EnumerateArray().Select(s => JsonDocument.Parse(s.GetString()).RootElement).ToArray();
		// The level file holds two entries fewer than the frame-360 dump lists.
		Assert.Equal(items.Length - 2, saved.Length);
		JsonElement forge = saved.Single(i => i.GetProperty("name").GetString() == "forge1");
		Assert.Contains(forge.GetProperty("properties").EnumerateArray(), p => p.GetProperty("$type").GetString() == "ItemPropertyForge");
	}

	// After a quit (Alt+F4), the same card's start button resumes: the level, the player's place, the
	// backpack, each item of the level from its file, and the time and weather go on from the saved ones.
	[Fact]
	public void StartButtonResumesWhereThePlayerQuit()
	{
		GameRun game = new GameRun();
		// The quit's own files are read next and used as the expected state for the resumed run.
		game.Play(pickUp + "370 key LeftAlt down\n371 tap F4\n", 400);
		string playerFile = Path.Combine(game.saveFolder, "housing", "player.txt");
		JsonElement before = JsonDocument.Parse(File.ReadAllText(playerFile)).RootElement;
		JsonElement[] level = JsonDocument.Parse(File.ReadAllText(Path.Combine(game.saveFolder, "housing", "housing-050-005.txt"))).RootElement
			.GetProperty("items").EnumerateArray().Select(s => JsonDocument.Parse(s.GetString()).RootElement).ToArray();

		// The same start keys and card click as pickUp, but with no item made, so every item must
		// come from the saved files.
		string output = game.Play("5 key LeftShift down\n6 tap F9\n8 key LeftShift up\n30 clicktext OK\n61 clicktext 开始\n100 click 715 181\n"
			+ "202 items\n210 items\n250 tap F8\n", 251);
		Assert.DoesNotContain("Exception", output);
		Assert.DoesNotContain("开始新游戏", output);
		Assert.Contains("切换到关卡：housing-050-005(", output);
		string[] items = Items(output, 202);
		float[] place = Position(items.First(l => l.StartsWith("  player ")));
		Assert.Equal(before.GetProperty("currentPosition").GetProperty("x").GetSingle(), place[0], 0.01f);
		Assert.Equal(before.GetProperty("currentPosition").GetProperty("y").GetSingle(), place[1], 0.01f);
		// Restored items are named with a "(Clone)" suffix, which is stripped so they can be
		// matched against the names saved in the level file.
		string[] loose = items.Where(l => !l.StartsWith("  player ")).Select(l => l.Replace("(Clone)", "")).ToArray();
		Assert.Equal(level.Length, loose.Length);
		// Each saved item is matched on its name and on an x position within 0.01.
		foreach (JsonElement item in level)
			Assert.Contains(loose, l => l.StartsWith("  " + item.GetProperty("name").GetString() + " ")
				&& System.Math.Abs(Position(l)[0] - item.GetProperty("position").GetProperty("x").GetSingle()) < 0.01f);
		Assert.Contains(Items(output, 210), l => l.StartsWith("  coconut(Clone) ") && l.EndsWith(" in inventory_light"));

		JsonElement after = JsonDocument.Parse(File.ReadAllText(playerFile)).RootElement;
		// The resumed run saves with F8 at frame 250, and time differs from the quit's save by
		// only a small amount, so it continued rather than restarting. The weather tick count
		// grows by 40 to 55, about the frames since loading, and the weather itself is unchanged.
		Assert.InRange(after.GetProperty("time").GetSingle() - before.GetProperty("time").GetSingle(), 0.0001f, 0.01f);
		Assert.InRange(after.GetProperty("weatherTicks").GetInt32() - before.GetProperty("weatherTicks").GetInt32(), 40, 55);
		Assert.Equal(before.GetProperty("weather").GetString(), after.GetProperty("weather").GetString());
	}

}
