using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

// On the free build level, with items spawned from the developer console at the mouse.
public class BuildingTests
{

	// A right click turns the construction bench on (its layer panel opens); in its zone the bed
	// dragged against the floor locks, and a plank dragged onto the locked bed's corner locks to it in
	// the air. Turned off, the bench leaves both locked: the plank stays up and the bed takes no
	// tooltip. The mouse held on the locked bed, with the player standing, is sleep: level time
	// runs 25 times as fast (a day is 20000 frames awake, from 0.2 at a new game), seen in the time F8 saves.
	// Tooltips fade in a while after the mouse rests, so the bench's is read 30 frames after the mouse
	// reaches it, and the bed's absence 70 frames after.
	[Fact]
	public void BenchLocksPiecesAndTheLockedBedSleeps()
	{
		GameRun game = new GameRun();
		string output = game.Play("5 key LeftShift down\n6 tap F9\n8 key LeftShift up\n30 clicktext OK\n61 clicktext 开始\n100 click 715 181\n204 tap Y\n"
			+ Spawn(300, 450, 160, "constructionbench2") + Spawn(303, 300, 400, "bed") + Spawn(306, 200, 400, "plank_4")
			+ "380 mouseitem constructionbench2\n381 button 1 down\n383 button 1 up\n390 mouseitem bed\n392 button 0 down\n400 mouseitem bed 0 -4\n415 button 0 up\n"
			+ "430 mouseitem plank_4\n432 button 0 down\n440 mouseitem bed 20 20\n450 mouseitem bed 40 35\n460 button 0 up\n470 items\n471 screen\n"
			+ "480 mouseitem constructionbench2\n481 button 1 down\n483 button 1 up\n510 screen\n520 mouseitem bed\n521 button 0 down\n590 screen\n670 button 0 up\n680 tap F8\n681 items\n", 682);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("\"Front ", Screen(output, 471));
		string off = Screen(output, 510);
		Assert.Contains("\"右击激活！ ", off);
		Assert.DoesNotContain("\"Front ", off);
		Assert.DoesNotContain("床 ", Screen(output, 590));
		float[] plank = Position(Line(output, 470, "plank_4"));
		Assert.True(plank[1] > Position(Line(output, 470, "bed"))[1] + 0.5f);
		Assert.Equal(plank, Position(Line(output, 681, "plank_4")));
		float time = float.Parse(Regex.Match(File.ReadAllText(Path.Combine(game.saveFolder, "housing", "player.txt")), "\"time\":([\\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
		Assert.True(time - 0.2f > 3 * 681 / 20000f);
	}

	// Five sharpened sticks dragged into a workbench offer the spike trap, whose sticks fill the
	// trap's five slots and give it their stacked damage (logged as low,high); dragged out onto the
	// floor, it wounds the boar that falls on it, and the wound's damage is shown above the boar.
	[Fact]
	public void SpikeTrapFromTheWorkbenchWoundsABoarFallingOnIt()
	{
		string script = "5 key LeftShift down\n6 tap F9\n8 key LeftShift up\n30 clicktext OK\n61 clicktext 开始\n100 click 715 181\n204 tap Y\n"
			+ Spawn(320, 800, 170, "workbench1") + "360 click 800 250\n";
		int[][] slots = { new[] { 720, 450 }, new[] { 800, 450 }, new[] { 760, 490 }, new[] { 760, 520 }, new[] { 840, 520 } };
		for (int i = 0; i < 5; i++)
			script += Spawn(300 + i * 3, 300 + i * 60, 160, "stick_short_sharp") + Drag(380 + i * 40, 300 + i * 60, 137, slots[i][0], slots[i][1]);
		string output = new GameRun().Play(script + "590 mouse 1000 650\n600 clicktext 尖刺陷阱\n610 mouseitem spikes\n612 button 0 down\n620 mouse 700 350\n"
			+ "630 mouse 550 200\n640 mouse 450 150\n660 button 0 up\n670 mouseitem spikes 0 80\n671 type " + Erase + "boar\\n\n710 screen\n", 711);
		Assert.DoesNotContain("Exception", output);
		Match range = Regex.Match(output, "\\[frame \\d+\\] (\\d+),(\\d+)\n");
		Assert.True(range.Success);
		Match wound = Regex.Match(Screen(output, 710), "\"(\\d+) \" at");
		Assert.True(wound.Success);
		Assert.InRange(int.Parse(wound.Groups[1].Value), int.Parse(range.Groups[1].Value), int.Parse(range.Groups[2].Value));
	}

	// A drag with the left button from a point to another in four steps.
	static string Drag(int frame, int x0, int y0, int x1, int y1)
	{
		string s = frame + " mouse " + x0 + " " + y0 + "\n" + (frame + 2) + " button 0 down\n";
		for (int i = 1; i <= 4; i++)
			s += (frame + 2 + i * 6) + " mouse " + (x0 + (x1 - x0) * i / 4) + " " + (y0 + (y1 - y0) * i / 4) + "\n";
		return s + (frame + 36) + " button 0 up\n";
	}
}
