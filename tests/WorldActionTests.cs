using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

// On the free build level: items come from the developer console (Shift+F9, then a name and
// Enter spawns it at the mouse), and the mouse is put on them where they are on screen.
public class WorldActionTests
{
	const string start = "5 key LeftShift down\n6 tap F9\n8 key LeftShift up\n30 clicktext OK\n61 clicktext 开始\n100 click 715 181\n";

	// The flint in use mode (right click) offers to light the smoke bomb's fuse, which burns down
	// and sets it off. A seed dropped on farming dirt becomes its plant; with fast time (T) the plant grows
	// its fruit on a slot, and a right click on the plant picks the fruit up.
	[Fact]
	public void FlintLightsAFuseAndASeedGrowsAPlantWhoseFruitIsPicked()
	{
		string output = new GameRun().Play(start + SpawnAt(380, "player 300 60", "farming_dirt") + SpawnAt(383, "player 300 100", "seed_tomato")
			+ SpawnAt(386, "player 150 0", "smoke_bomb") + SpawnAt(389, "player -100 0", "flint")
			+ "420 mouseitem flint\n421 button 1 down\n423 button 1 up\n430 mouseitem smoke_bomb\n440 screen\n441 clicktext 灯用保险丝\n460 screen\n470 items\n471 button 1 down\n473 button 1 up\n"
			+ "480 key T down\n1380 key T up\n1381 items\n1382 mouseitem tomatobush\n1383 button 1 down\n1385 button 1 up\n1410 items\n", 1411);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("\"灯用保险丝 ", Screen(output, 440));
		Assert.DoesNotContain("\"灯用保险丝 ", output.Substring(output.IndexOf("[frame 460] screen:"), output.IndexOf("[frame 470] items:") - output.IndexOf("[frame 460] screen:")));
		Assert.Single(Items(output, 470), l => l.StartsWith("  smoke_bomb "));
		string[] grown = Items(output, 1381);
		Assert.DoesNotContain(grown, l => l.StartsWith("  smoke_bomb "));
		Assert.DoesNotContain(grown, l => l.StartsWith("  seed_tomato "));
		float[] bush = Position(grown.Single(l => l.StartsWith("  tomatobush ")));
		float[] fruit = Position(grown.Single(l => l.StartsWith("  tomato ")));
		Assert.Equal(bush, fruit);
		Assert.Contains("强制使用条件", output.Substring(output.IndexOf("[frame 1381] items:")));
		Assert.NotEqual(bush, Position(Items(output, 1410).Single(l => l.StartsWith("  tomato "))));
	}

	// A mine (trip plate, smoke bomb and explosive) lit with a right click goes off and kills the
	// boar beside it; a rocket lit the same way flies up.
	[Fact]
	public void MineKillsABoarAndARocketFliesUp()
	{
		string output = new GameRun().Play(start + SpawnAt(380, "player -100 0", "rocket") + SpawnAt(383, "player 250 0", "boar") + SpawnAt(400, "boar 0 30", "mine")
			+ "420 items\n421 mouseitem mine\n422 button 1 down\n424 button 1 up\n440 items\n441 mouseitem rocket\n442 button 1 down\n444 button 1 up\n490 items\n", 491);
		Assert.DoesNotContain("Exception", output);
		Assert.Single(Items(output, 420), l => l.StartsWith("  mine "));
		Assert.DoesNotContain(Items(output, 440), l => l.StartsWith("  mine "));
		Assert.Contains("boar_die_", output.Substring(output.IndexOf("[frame 420] items:"), output.IndexOf("[frame 440] items:") - output.IndexOf("[frame 420] items:")));
		float[] before = Position(Items(output, 440).Single(l => l.StartsWith("  rocket ")));
		float[] after = Position(Items(output, 490).Single(l => l.StartsWith("  rocket ")));
		Assert.True(after[1] > before[1] + 10f);
	}

	// The level's fish swim; a boar dropped on another boar kills it, and the sword (a knife)
	// in use mode offers "Butcher" on the dead boar, which gives the carcass and its parts.
	[Fact]
	public void FishSwimAndAKilledBoarIsButcheredWithTheSword()
	{
		string output = new GameRun().Play(start + "379 items\n" + SpawnAt(380, "player 220 0", "boar") + SpawnAt(383, "player -120 0", "sword")
			+ SpawnAt(400, "boar 0 150", "boar") + "440 items\n500 mouseitem sword\n501 button 1 down\n503 button 1 up\n510 mouseitem boar 30 0\n520 screen\n530 clicktext Butcher\n550 items\n", 551);
		Assert.DoesNotContain("Exception", output);
		string[] fishBefore = Items(output, 379).Where(l => l.StartsWith("  fish-")).ToArray();
		string[] fishAfter = Items(output, 440).Where(l => l.StartsWith("  fish-")).ToArray();
		Assert.Contains(fishBefore.Zip(fishAfter), p => p.First != p.Second);
		string screen = Screen(output, 520);
		Assert.Contains("\"200 ", screen);
		Assert.Contains("\"Butcher ", screen);
		string[] items = Items(output, 550);
		Assert.Single(items, l => l.StartsWith("  boar "));
		foreach (string part in new[] { "boar_carcass", "animal_meat", "animal_pelt", "animal_head", "animal_legs" })
			Assert.Single(items, l => l.StartsWith("  " + part + " "));
	}

}
