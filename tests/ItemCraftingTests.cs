using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static GameRun;

public class ItemCraftingTests
{
	// The free build level with the developer keys unlocked (Shift+F9), clear weather (Y) as soon as
	// the level is there (the stand-in has no friction, so wind would move the player and the items),
	// and the item typed into the console (the field holds the level's name first) spawned at the
	// mouse, left of the player, where it falls onto the floor at 450,137.
	static string FreeBuildWith(string item)
	{
		return "5 key LeftShift down\n6 tap F9\n8 key LeftShift up\n30 clicktext OK\n61 clicktext 开始\n100 click 715 181\n204 tap Y\n"
			+ "310 mouse 450 160\n312 type " + Erase + item + "\\n\n";
	}

	// A drag with the left button from one screen point to another, released at the frame given.
	static string Drag(int frame, int x0, int y0, int x1, int y1, int release)
	{
		string s = frame + " mouse " + x0 + " " + y0 + "\n" + (frame + 2) + " button 0 down\n";
		for (int i = 1; i <= 4; i++)
			s += (frame + 2 + i * 10) + " mouse " + (x0 + (x1 - x0) * i / 4) + " " + (y0 + (y1 - y0) * i / 4) + "\n";
		return s + release + " button 0 up\n";
	}

	// The axe is dragged from the floor into the open backpack (X), turned 20 degrees
	// by a step of the wheel on the way, while Z steps the depth layer up (items take it only while a
	// construction bench's layer panel is open); the crude pick goes onto the quick slots below (the
	// placeholder's three slots overlap, so it lands in the front one, slot 3). A click on the axe in
	// the backpack selects it; swung at a boulder it does nothing, as only a pick breaks stone. Key 3
	// selects the pick, whose swing hits the boulder.
	[Fact]
	public void ItemsGoIntoBackpackAndQuickSlotAndOnlyThePickHitsStone()
	{
		string output = new GameRun().Play(FreeBuildWith("斧子") + "315 mouse 360 160\n317 type " + Erase + "crude_pick\\n\n320 mouse 760 170\n322 type "
			+ Erase + "stone_boulder\\n\n390 tap X\n430 wheel 1\n435 tap Z\n" + Drag(410, 450, 137, 600, 400, 470) + Drag(480, 360, 137, 640, 240, 540) + "550 items\n"
			+ "560 click 600 400\n590 screen\n600 click 760 123\n650 tap Alpha3\n650 find player\n670 click 760 123\n", 720);
		Assert.DoesNotContain("Exception", output);
		string[] items = Items(output, 550);
		Assert.Single(items, l => l.StartsWith("  斧子 ") && l.EndsWith(" turned 20 in inventory_light"));
		Assert.Contains("[frame 435] 空音频片段：layer_switch", output);
		Assert.Single(items, l => l.StartsWith("  crude_pick ") && l.EndsWith(" in quickslot_light"));
		Assert.Contains("\"左击取消选定 \"", Screen(output, 590));
		Assert.Contains("[frame 601] 空音频片段：swing_item_**", output);
		Assert.DoesNotContain("impact", output.Substring(0, output.IndexOf("[frame 650]")));
		Assert.Contains("pick_impact_**", output.Substring(output.IndexOf("[frame 650]")));
	}

	// The rifle goes into the backpack and a stick onto the quick slots; a right click on the
	// ammo takes it in use mode and shows the rifle's "Reload" target, whose click loads the rifle and
	// uses the ammo up; a click on the rifle in the backpack selects it, and with the backpack shut a
	// left click fires a bullet. Key 3 then selects the stick, which a left click throws.
	[Fact]
	public void AmmoReloadsTheRifleThatShootsAndTheStickIsThrown()
	{
		string output = new GameRun().Play(FreeBuildWith("rifle") + "315 mouse 360 160\n317 type " + Erase + "stick_short1\\n\n320 mouse 800 170\n322 type "
			+ Erase + "ammo\\n\n390 tap X\n" + Drag(410, 450, 137, 640, 400, 470) + Drag(472, 360, 137, 640, 240, 530) + "535 items\n540 click 800 137 1\n"
			+ "550 mouse 780 200\n575 screen\n585 clicktext Reload\n595 items\n605 click 640 400\n635 screen\n645 tap X\n665 click 900 300\n685 tap Alpha3\n"
			+ "695 click 900 300\n735 items\n", 736);
		Assert.DoesNotContain("Exception", output);
		Assert.Single(Items(output, 535), l => l.StartsWith("  rifle ") && l.EndsWith(" in inventory_light"));
		Assert.Contains("\"左击枪支填装 \"", Screen(output, 575));
		Assert.DoesNotContain(Items(output, 595), l => l.StartsWith("  ammo "));
		string selected = Screen(output, 635);
		Assert.Contains("\"6/6剩余子弹 \"", selected);
		Assert.Contains("\"左击取消选定 \"", selected);
		Assert.Contains("[frame 668] 空音频片段：rifle_fire_**", output);
		string[] after = Items(output, 735);
		Assert.Single(after, l => l.StartsWith("  bullet "));
		Assert.Single(after, l => l.StartsWith("  stick_short") && !l.Contains(" in ") && Position(l)[0] > Position(after[0])[0] + 5f);
	}

	// A short stick dragged onto the open toolbelt (H) offers its recipe's button; a click on
	// it crafts the sharpened stick in its place.
	[Fact]
	public void ToolbeltCraftsTheSharpStick()
	{
		string output = new GameRun().Play(FreeBuildWith("stick_short1") + "390 tap H\n" + Drag(410, 450, 137, 640, 400, 470) + "480 items\n490 screen\n"
			+ "495 clicktext 削尖的树枝\n520 items\n", 521);
		Assert.DoesNotContain("Exception", output);
		Assert.Single(Items(output, 480), l => l.StartsWith("  stick_short") && l.EndsWith(" in crafting-hands"));
		Assert.Contains("\"削尖的树枝 \"", Screen(output, 490));
		string[] after = Items(output, 520);
		Assert.Single(after, l => l.StartsWith("  stick_short_sharp ") && l.EndsWith(" in crafting-hands"));
		Assert.DoesNotContain(after, l => Regex.IsMatch(l, "^  stick_short\\d "));
	}

	// A workbench spawned beside the player shows its panel above it; a click opens it and the
	// item is dragged in from the floor; then the rest of the script. The mouse rests on the panel from
	// frame 400, so that its tooltip has faded in by the screen at 428.
	static string AtWorkbench(string item, string then, int frames)
	{
		return new GameRun().Play(FreeBuildWith(item) + "320 mouse 800 170\n322 type " + Erase + "workbench1\\n\n400 mouse 800 250\n428 screen\n"
			+ "430 click 800 250\n" + Drag(480, 450, 132, 800, 480, 545) + "550 mouse 1000 650\n555 items\n556 screen\n" + then, frames);
	}

	// The boulder in the workbench offers the stone block, and a click on that button makes it.
	[Fact]
	public void WorkbenchCraftsTheStoneBlock()
	{
		string output = AtWorkbench("stone_boulder", "560 clicktext 石砌块\n570 items\n", 571);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("\"工作台 \"", Screen(output, 428));
		Assert.Single(Items(output, 555), l => l.StartsWith("  stone_boulder ") && l.EndsWith(" in crafting-workbench1"));
		Assert.Contains("\"石砌块 \"", Screen(output, 556));
		string[] after = Items(output, 570);
		Assert.Single(after, l => l.StartsWith("  stoneblock ") && l.EndsWith(" in crafting-workbench1"));
		Assert.Equal(5, after.Count(l => l.StartsWith("  stone_boulder ")));
	}

	// A piece of tree ("树", two trunk segments) in the workbench offers the planks and the wood
	// blocks, the recipes that ask for the tree property.
	[Fact]
	public void TreePieceOffersPlanksAtTheWorkbench()
	{
		string output = AtWorkbench("树", "", 557);
		Assert.DoesNotContain("Exception", output);
		Assert.Single(Items(output, 555), l => l.StartsWith("  树 ") && l.EndsWith(" in crafting-workbench1"));
		string screen = Screen(output, 556);
		Assert.Contains("\"木板 \"", screen);
		Assert.Contains("\"木块 \"", screen);
	}

	// A tin box spawned beside the player is opened by a click on its panel and holds the
	// stick dragged into it.
	[Fact]
	public void TinBoxHoldsAnItem()
	{
		string output = new GameRun().Play(FreeBuildWith("stick_short1") + "320 mouse 800 170\n322 type " + Erase
			+ "tinbox\\n\n430 click 800 250\n" + Drag(480, 450, 137, 800, 480, 545) + "555 items\n", 556);
		Assert.DoesNotContain("Exception", output);
		Assert.Single(Items(output, 555), l => l.StartsWith("  stick_short") && l.EndsWith(" in tinbox"));
	}

	static Item Ingredient(string name, params ItemProperty[] properties)
	{
		Item item = new GameObject(name).AddComponent<Item>();
		item.definition.name = name;
		foreach (ItemProperty p in properties)
			item._addPropertySilently(p);
		return item;
	}

	// The rule under job 17: each ingredient takes the first unused item it accepts, with no going
	// back, and the recipes come in their table's order, limited by the place they are made at.
	[Fact]
	public void RecipesMatchGreedilyInTableOrder()
	{
		Item rock = Ingredient("smallrock_sharp", new ItemPropertySharp());
		Item stick = Ingredient("stick_short1");
		Assert.Equal(new[] { "crudesharpstick", "crudeknife" }, Names(new List<Item> { stick, rock }, Recipe.contextHands));
		Assert.Equal(new[] { "crudesharpstick", "knife" }, Names(new List<Item> { stick, rock }, Recipe.contextWorkbench));
		// A sharp long stick listed first is taken by the axe's sharp ingredient, and the stick it
		// also needs is then missing; listed after the rock, it is left for the stick.
		Item sharpStick = Ingredient("stick_long1", new ItemPropertySharp());
		Assert.Equal(new[] { "stick_long_sharp" }, Names(new List<Item> { sharpStick, rock }, Recipe.contextHands));
		Assert.Equal(new[] { "stick_long_sharp", "crudeaxe" }, Names(new List<Item> { rock, sharpStick }, Recipe.contextHands));
	}

	static string[] Names(List<Item> items, string context)
	{
		return Recipe.detectRecipes(items, context).Select(r => r.name).ToArray();
	}
}
