using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

public class StartFixedLevelTests
{
	// Job 8: Start, then the free build card's start button. The housing level loads and the items of
	// Player.showHousing fall onto its floor.
	[Fact]
	public void FreeBuildStartsInTheHousingLevelWithItsItems()
	{
		string output = new GameRun().Play("30 clicktext OK\n61 clicktext 开始\n100 click 715 181\n400 items\n", 401);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("切换到关卡：housing-050-005(", output);
		string[] items = Items(output, 400);
		foreach (string name in new[] { "forge1", "forge2", "constructionbench2", "tinbox", "fireplace", "workbench1", "workbench2" })
			Assert.Single(items, l => l.StartsWith("  " + name + " "));
		Assert.Equal(5, items.Count(l => l.StartsWith("  stone_boulder ")));
		foreach (string item in items.Where(l => !l.StartsWith("  fish-")))
			Assert.InRange(Position(item)[1], 60f, 63f);
	}

	// Job 9: Start, then the old levels card's start button. islanda-049-005 loads with the raft (two
	// planks and the link) at the player, and the inventory and toolbelt panels show their tooltips.
	[Fact]
	public void OldLevelsStartOnTheRaftWithThePanels()
	{
		string output = new GameRun().Play("30 clicktext OK\n61 clicktext 开始\n100 click 1119 175\n260 mouse 128 40\n270 screen\n"
			+ "280 mouse 208 40\n290 screen\n300 items\n", 301);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("切换到关卡：islanda-049-005(", output);
		Assert.Contains("\"物品栏 ", output.Substring(output.IndexOf("[frame 270] screen:"), output.IndexOf("[frame 290] screen:") - output.IndexOf("[frame 270] screen:")));
		Assert.Contains("\"工具栏 ", output.Substring(output.IndexOf("[frame 290] screen:"), output.IndexOf("[frame 300] items:") - output.IndexOf("[frame 290] screen:")));
		string[] items = Items(output, 300);
		float[] player = Position(items.First(l => l.StartsWith("  player ")));
		string[] raft = items.Where(l => l.StartsWith("  plank_4 ") || l.StartsWith("  anchor_link ")).ToArray();
		Assert.Equal(3, raft.Length);
		foreach (string piece in raft)
			Assert.InRange(Position(piece)[0], player[0] - 4f, player[0] + 4f);
	}

}
