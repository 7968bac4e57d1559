using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

public class StartFixedLevelTests
{
	// Start, then the free build card's start button. The housing level loads and the items of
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

	// Start, then the old levels card's start button. islanda-049-005 loads with the raft (two
	// planks and the link) at the player, loose rocks lie under the water, and the inventory and toolbelt
	// panels show their tooltips.
	[Fact]
	public void OldLevelsStartOnTheRaftWithThePanels()
	{
		// A tooltip fades in once the mouse has rested on its panel for about 55 frames; the mouse rests 70.
		string output = new GameRun().Play("30 clicktext OK\n61 clicktext 开始\n100 click 1119 175\n260 mouse 128 40\n330 screen\n"
			+ "340 mouse 208 40\n410 screen\n420 items\n", 421);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("切换到关卡：islanda-049-005(", output);
		Assert.Contains("\"物品栏 ", Screen(output, 330));
		Assert.Contains("\"工具栏 ", Screen(output, 410));
		string[] items = Items(output, 420);
		float[] player = Position(items.First(l => l.StartsWith("  player ")));
		string[] raft = items.Where(l => l.StartsWith("  plank_4 ") || l.StartsWith("  anchor_link ")).ToArray();
		Assert.Equal(3, raft.Length);
		foreach (string piece in raft)
			Assert.InRange(Position(piece)[0], player[0] - 4f, player[0] + 4f);
		Assert.Contains(items, l => l.StartsWith("  smallrock") || l.StartsWith("  rock_destroyable_small"));
	}

	// On the old levels: the raft floats in the sea, below the beach at high tide too; a jump from
	// the raft to the right lands on the dry beach, where W jumps again.
	[Fact]
	public void PlayerJumpsOnTheOldLevelsBeach()
	{
		string output = new GameRun().Play("30 clicktext OK\n61 clicktext 开始\n100 click 1119 175\n301 key D down\n302 tap W\n360 key D up\n"
			+ "430 items\n431 tap W\n445 items\n", 446);
		float[] before = PlayerPosition(output, 430);
		Assert.True(before[0] > 82f);
		Assert.True(PlayerPosition(output, 445)[1] - before[1] > 1f);
	}
}
