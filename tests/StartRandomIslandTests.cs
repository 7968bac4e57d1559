using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

public class StartRandomIslandTests
{
	// Start, then the random card's start button. The island is made from a map image (one screen a
	// path), the crash story puts the player on its start screen (with the raft when the story says so) and
	// goes into the journal, and the starting equipment comes at Mod tick 20 (frame 222). The code puts it
	// into the backpack only while the open backpack is under the mouse, so the script holds it there; an
	// item that does not fit is moved to the player's start by the off-map check. The screen's theme starts
	// get the generated items, the same for the same seed; grass, with its definition, and a tree are among
	// them.
	[Fact]
	public void RandomIslandStartsWithStoryRaftAndEquipment()
	{
		string script = "30 clicktext OK\n61 clicktext 开始\n100 click 319 188\n205 tap X\n206 mouse 632 394\n"
			+ "230 tap X\n240 tap L\n270 clicktext Log\n300 screen\n300 items\n";
		string output = new GameRun().Play(script, 301);
		Assert.DoesNotContain("Exception", output);
		int width = int.Parse(Regex.Match(output, "创建岛屿，使用：(\\d+),1").Groups[1].Value);
		Assert.True(width >= 3);
		int lowx = 50 - width / 2, highx = lowx + width;
		int start = int.Parse(Regex.Match(output, "切换到关卡：random-(\\d{3})-005\\(").Groups[1].Value);
		Assert.Contains(start, new[] { lowx, lowx + 2, highx - 1, highx - 3 });

		string screen = Screen(output, 300);
		Assert.Contains("\"第一天 ", screen);
		Assert.Contains("\"你的", screen);
		bool raft = screen.Contains("有救生筏");
		Match named = Regex.Match(screen, "(into|on) (\\S+)\\.");
		if (named.Success && named.Groups[2].Value != "一座岛")
			Assert.Contains(named.Groups[2].Value, RandomIslandName.islandNames);

		string[] items = Items(output, 300);
		float[] player = Position(items.First(l => l.StartsWith("  player ")));
		Assert.Equal(raft ? 2 : 0, items.Count(l => l.StartsWith("  plank_4 ")));
		Assert.Equal(raft ? 1 : 0, items.Count(l => l.StartsWith("  anchor_link ")));
		string[] equipment = items.Where(l => Regex.IsMatch(l, "^  (rifle|ammo|bandages) ")).ToArray();
		Assert.True(equipment.Length == 0 || equipment.Any(l => l.EndsWith(" in inventory_light")));
		foreach (string item in equipment.Where(l => !l.EndsWith(" in inventory_light")))
			Assert.InRange(Position(item)[0], player[0] - 3f, player[0] + 3f);

		// The generator's items stand on the start screen, with grass from the grass sets among them.
		Assert.DoesNotContain("错误:无物品", output);
		Assert.DoesNotContain("默认定义为空：grass", output);
		Assert.Contains(items, l => l.StartsWith("  grass"));
		Assert.Contains(items, l => l.StartsWith("  树 ") || l.StartsWith("  tree-big "));
		Assert.True(items.Count(l => !Regex.IsMatch(l, "^  (player|fish-|levelswitch|rifle|ammo|bandages|plank_4|anchor_link) ")) >= 5);
		// A second game with the same seed gets the same items in the same places.
		Assert.Equal(items, Items(new GameRun().Play(script, 301), 300));
	}

}
