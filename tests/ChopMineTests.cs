using System.Linq;
using Xunit;
using static GameRun;

public class ChopMineTests
{

	// The free build level, developer keys and clear weather, then items typed into the console at
	// the mouse ("x y name"), each falling onto the floor.
	static string Start(params string[] spawns)
	{
		string s = "5 key LeftShift down\n6 tap F9\n8 key LeftShift up\n30 clicktext OK\n61 clicktext 开始\n100 click 715 181\n204 tap Y\n";
		for (int i = 0; i < spawns.Length; i++)
		{
			string[] p = spawns[i].Split(' ');
			s += (310 + i * 5) + " mouse " + p[0] + " " + p[1] + "\n" + (312 + i * 5) + " type " + Erase + p[2] + "\\n\n";
		}
		return s;
	}

	// A drag with the left button from the floor to a point of a panel.
	static string Drag(int frame, int x0, int x1, int y1)
	{
		string s = frame + " mouse " + x0 + " 137\n" + (frame + 2) + " button 0 down\n";
		for (int i = 1; i <= 4; i++)
			s += (frame + 2 + i * 6) + " mouse " + (x0 + (x1 - x0) * i / 4) + " " + (137 + (y1 - 137) * i / 4) + "\n";
		return s + (frame + 32) + " button 0 up\n";
	}

	static string Clicks(int frame, int count, string at)
	{
		string s = "";
		for (int i = 0; i < count; i++)
			s += (frame + i * 22) + " click " + at + "\n";
		return s;
	}

	// The lines that the script's "items" (or "screen") printed at a frame.

	// The pick and the axe left of the player, a tree (its two trunk pieces) right
	// of him and a boulder at his left. With the backpack open (X) the pick goes to quick slot 1 and
	// the axe to slot 2, side by side. Key 2 takes the axe, whose swings at the lower trunk piece
	// chop the tree in two; key 1 takes the pick, whose swings break the boulder into small and
	// mineral rocks (only an axe cuts a tree, only a pick breaks stone).
	[Fact]
	public void AxeChopsTheTreeAndPickBreaksTheBoulderFromTheQuickSlots()
	{
		string output = new GameRun().Play(Start("450 160 pick", "360 160 斧子", "760 170 树", "560 170 stone_boulder") + "390 tap X\n"
			+ Drag(400, 450, 558, 240) + Drag(436, 360, 599, 240) + "470 items\n472 tap X\n480 tap Alpha2\n"
			+ Clicks(490, 6, "760 135") + "625 items\n630 tap Alpha1\n" + Clicks(640, 18, "560 125") + "1040 items\n", 1041);
		Assert.DoesNotContain("Exception", output);
		string[] slots = Items(output, 470).Where(l => l.EndsWith(" in quickslot_light")).ToArray();
		Assert.Equal(2, slots.Length);
		Assert.NotEqual(slots[0].Split(' ')[4], slots[1].Split(' ')[4]);
		Assert.Equal(2, Items(output, 625).Count(l => l.StartsWith("  树 ")));
		string[] after = Items(output, 1040);
		Assert.Equal(5, after.Count(l => l.StartsWith("  stone_boulder ")));
		Assert.Equal(12, after.Count(l => l.StartsWith("  smallrock") || l.StartsWith("  mineralrock")));
	}

	// The crude axe, which the toolbelt crafts, is an axe too: from quick slot 1 its swings
	// at the lower trunk piece chop the tree in two.
	[Fact]
	public void CrudeAxeChopsTheTree()
	{
		string output = new GameRun().Play(Start("360 160 crude_axe", "760 170 树") + "390 tap X\n" + Drag(400, 360, 558, 240)
			+ "472 tap X\n480 tap Alpha1\n" + Clicks(490, 8, "760 135") + "680 items\n", 681);
		Assert.DoesNotContain("Exception", output);
		Assert.Equal(2, Items(output, 680).Count(l => l.StartsWith("  树 ")));
	}

	// Meat lies on the floor beside a fireplace, raw. A click opens the fireplace, and a tree
	// dragged into it lights it; the fire's heat cooks the meat within a few seconds. The meat's tooltip
	// is read 30 frames after the mouse reaches the meat, once it has faded in.
	[Fact]
	public void LitFireplaceCooksTheMeatBesideIt()
	{
		string output = new GameRun().Play(Start("450 160 树", "800 170 fireplace", "700 170 animal_meat") + "390 mouseitem animal_meat\n420 screen\n"
			+ "430 click 800 250\n" + Drag(480, 450, 800, 480) + "560 mouse 1000 650\n840 mouseitem animal_meat\n860 items\n870 screen\n", 871);
		Assert.DoesNotContain("Exception", output);
		string[] raw = Items(output, 420, "screen");
		Assert.Contains(raw, l => l.StartsWith("  \"肉 \""));
		Assert.DoesNotContain(raw, l => l.StartsWith("  \"Cooked \""));
		Assert.Single(Items(output, 860), l => l.StartsWith("  树 ") && l.EndsWith(" in fireplace"));
		Assert.Contains(Items(output, 870, "screen"), l => l.StartsWith("  \"Cooked \""));
	}
}
