using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

public class WorldPanelsTests
{
	const string freeBuild = "30 clicktext OK\n61 clicktext 开始\n100 click 715 181\n";

	// In free build with the developer keys, a storm is logged and its drops fall from the
	// RainDrop object; the camera follows the player; with time fast-forwarded (T) the tide moves the
	// water and the day count, saved with F8, rises to day 2, which starts one new journal page.
	[Fact]
	public void StormDropsTideAndTheDayCountRise()
	{
		GameRun game = new GameRun();
		string output = game.Play(freeBuild + "205 key LeftShift down\n206 tap F9\n208 key LeftShift up\n210 find water\n212 tap I\n214 screen\n"
			+ "260 find RainDrop\n260 find Main Camera\n260 items\n262 key T down\n1042 key T up\n1045 find water\n1046 tap F8\n"
			+ "1950 tap L\n1970 clicktext Log\n1990 screen\n", 1991);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("\"暴风雨要来了 ", Screen(output, 214));
		Assert.True(int.Parse(Regex.Match(output, "find RainDrop: (\\d+)").Groups[1].Value) > 1);
		float camera = Position(Items(output, 260, "find Main Camera")[0])[0];
		float player = PlayerPosition(output, 260)[0];
		Assert.InRange(camera, player - 3f, player + 3f);
		Assert.NotEqual(Position(Items(output, 210, "find water")[0])[1], Position(Items(output, 1045, "find water")[0])[1]);
		float time = Numbers(File.ReadAllText(Path.Combine(game.saveFolder, "housing", "player.txt")), "\"time\":([\\d.]+)")[0];
		Assert.Equal(2, (int)(time - 0.15f) + 1);
		// Day 2 starts one page, the second, which the log's "天2" heads once the log may write again.
		Assert.True(Numbers(Screen(output, 1990), "\"\\s*天2 \" at (\\d+)").Max() > 640);
	}

	// The Inventory (X), Toolbelt (H) and Journal (L) inputs open and close their panels (a
	// panel's tooltip shows only while it is closed), the inventory is dragged by its handle, and a boulder
	// under the mouse shows its tooltip.
	[Fact]
	public void PanelsOpenCloseAndDrag()
	{
		// The mouse rests on the inventory panel from frame 190, long enough for its tooltip to fade in by 260.
		string output = new GameRun().Play(freeBuild + "190 mouse 128 40\n260 screen\n261 tap X\n280 screen\n281 tap X\n300 screen\n"
			+ "301 mouse 208 40\n311 tap H\n330 screen\n331 tap H\n350 screen\n"
			+ "351 tap L\n375 screen\n376 tap L\n395 screen\n400 mouse 128 40\n401 button 0 down\n403 mouse 300 200\n406 mouse 500 400\n410 button 0 up\n"
			+ "420 mouse 1252 127\n435 screen\n436 mouse 500 400\n450 screen\n", 451);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("\"物品栏 ", Screen(output, 260));
		Assert.DoesNotContain("\"物品栏 ", Screen(output, 280));
		Assert.Contains("\"物品栏 ", Screen(output, 300));
		Assert.DoesNotContain("\"工具栏 ", Screen(output, 330));
		Assert.Contains("\"工具栏 ", Screen(output, 350));
		Assert.Contains("satchelopen_**", output);
		Assert.Contains("\"Recipes ", Screen(output, 375));
		Assert.DoesNotContain("\"Recipes ", Screen(output, 395));
		Assert.Contains("\"石头 卵石 ", Screen(output, 435));
		float x = Numbers(Screen(output, 450), "\"物品栏 \" at (\\d+)")[0];
		Assert.InRange(x, 450f, 650f);
	}

	// Esc opens the journal; the log tab shows its first page, the recipes tab two recipes a
	// spread and turns the page; the settings tab's tickboxes change Config and save it.
	[Fact]
	public void JournalLogRecipesAndSettings()
	{
		GameRun game = new GameRun();
		string output = game.Play(freeBuild + "250 tap Escape\n280 click 692 439\n290 click 721 411\n300 screen\n301 clicktext Log\n320 screen\n"
			+ "321 clicktext Recipes\n340 screen\n341 click 871 223\n360 screen\n", 361);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("\"全屏地图（标签） ", Screen(output, 300));
		Assert.Contains("\"第一天 ", Screen(output, 320));
		string first = Screen(output, 340), second = Screen(output, 360);
		Assert.Equal(2, Regex.Matches(first, "\"= ").Count);
		Assert.Equal(2, Regex.Matches(second, "\"= ").Count);
		Assert.NotEqual(Regex.Matches(first, "\"[^\"]+\" at").Select(m => m.Value), Regex.Matches(second, "\"[^\"]+\" at").Select(m => m.Value));
		string config = File.ReadAllText(Path.Combine(game.saveFolder, "config.txt"));
		Assert.Contains("\"visibleLogs\":false", config);
		Assert.Contains("\"authenticMode\":true", config);
	}

	// On the random island the map panel (V) opens and closes and shows the paths, points and the player's place;
	// Tab turns on the full-screen map and saves it; the keypad pans the map.
	[Fact]
	public void IslandMapShowsPathsAndTabSavesFullScreen()
	{
		GameRun game = new GameRun();
		string output = game.Play("30 clicktext OK\n61 clicktext 开始\n100 click 319 188\n250 tap V\n280 image path\n280 image point\n"
			+ "280 image map-icon-player\n281 tap Tab\n282 key Keypad8 down\n300 key Keypad8 up\n301 image point\n302 tap V\n", 305);
		Assert.DoesNotContain("Exception", output);
		Assert.Matches("\\[frame 280\\] image path:\n  at ", output);
		Assert.Matches("\\[frame 280\\] image point:\n  at ", output);
		Assert.Matches("\\[frame 280\\] image map-icon-player:\n  at ", output);
		Assert.Contains("mapopen_**", output);
		Assert.Contains("mapclose_**", output);
		Assert.NotEqual(Items(output, 280, "image point"), Items(output, 301, "image point"));
		Assert.Contains("\"fullScreenMap\":true", File.ReadAllText(Path.Combine(game.saveFolder, "config.txt")));
	}

	// The journal's menu button saves the level, fades, and the main menu is back with its
	// Start buttons.
	[Fact]
	public void JournalMenuButtonReturnsToTheMenu()
	{
		GameRun game = new GameRun();
		string output = game.Play(freeBuild + "250 tap Escape\n280 clicktext 菜单\n500 screen\n", 501);
		Assert.DoesNotContain("Exception", output);
		Assert.True(File.Exists(Path.Combine(game.saveFolder, "housing", "housing-050-005.txt")));
		Assert.Matches("切换到关卡：mainmenu\\(mainmenu\\)[\\s\\S]*切换到关卡：housing[\\s\\S]*切换到关卡：mainmenu\\(mainmenu\\)", output);
		Assert.Contains("\"开始 ", Screen(output, 500));
	}

	static float[] Numbers(string text, string pattern)
	{
		return Regex.Matches(text, pattern).Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
	}
}
