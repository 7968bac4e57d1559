using System.IO;
using System.Linq;
using Xunit;
using static GameRun;

public class PathsTests
{
	// Seed 59 starts on random-051-005. A walks the player off the left edge into
	// random-049-005, where W, tapped again and again, keeps him in the air above the items that the
	// generator placed until he lands at the fork, which opens the map with its paths and the tooltip; W there
	// takes the branch, random-050-005.
	[Fact]
	public void RandomIslandWalkOffAndForkTakeTheBranch()
	{
		GameRun game = new GameRun { seed = 59 };
		string output = game.Play("30 clicktext OK\n61 clicktext 开始\n100 click 319 188\n230 key A down\n"
			+ string.Concat(Enumerable.Range(0, 28).Select(i => (441 + i * 4) + " tap W\n")) + "552 key A up\n600 image path\n"
			+ "727 screen\n727 image path\n728 tap W\n787 items\n", 788);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("[frame 202] 切换到关卡：random-051-005(", output);
		string walked = output.Substring(output.IndexOf("切换到关卡：random-049-005("));
		Assert.Contains("保存中：" + Path.Combine(game.saveFolder, "random_new", "random-051-005.txt"), walked);
		Assert.Matches("\\[frame 600\\] image path:\n\\[", walked);
		Assert.Contains("空音频片段：mapopen_**", walked.Substring(walked.IndexOf("[frame 600]"), walked.IndexOf("[frame 727]") - walked.IndexOf("[frame 600]")));
		Assert.Matches("\\[frame 727\\] image path:\n  at ", walked);
		Assert.Contains("\"地图叉 \"", walked);
		string branch = walked.Substring(walked.IndexOf("[frame 727] image path"));
		Assert.Contains("切换到关卡：random-050-005(", branch);
		Assert.InRange(PlayerPosition(output, 787)[0], 5f, 12f);
	}

	// On the free build level, with the construction bench switched on (right click), a ladder from
	// the console is dragged, turned upright with the wheel and set on the floor, where it locks; W beside it
	// climbs it, and the player stays up on it after W is let go.
	[Fact]
	public void UprightLadderIsClimbedWithW()
	{
		GameRun game = new GameRun();
		string output = game.Play("5 key LeftShift down\n6 tap F9\n8 key LeftShift up\n30 clicktext OK\n61 clicktext 开始\n100 click 715 181\n"
			+ "204 tap Y\n210 key D down\n380 key D up\n382 mouseitem constructionbench2\n386 button 1 down\n388 button 1 up\n447 screen\n450 mouseitem player 0 60\n"
			+ "451 type " + Erase + "ladder_6\\n\n470 mouseitem ladder_6\n472 button 0 down\n505 wheel 4.5\n"
			+ "510 mouseitem player 0 -30\n525 button 0 up\n535 items\n545 key W down\n615 key W up\n655 items\n656 tap F8\n", 658);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("\"右击取消激活！ \"", output);
		Assert.EndsWith(" turned 90", Line(output, 535, "ladder_6"));
		float[] before = PlayerPosition(output, 535), after = PlayerPosition(output, 655);
		Assert.InRange(after[0], before[0] - 0.5f, before[0] + 0.5f);
		Assert.True(after[1] > before[1] + 1f);
		string level = File.ReadAllText(Path.Combine(game.saveFolder, "housing", "housing-050-005.txt"));
		Assert.Matches("ladder_6(?:(?!ItemDefinition).)*?ItemPropertyConstruction.{0,200}attached\\\\u0022:true", level);
	}
}
