using Xunit;
using static GameRun;

public class MenuTests
{
	// The menu level loads behind the menu, the Start button and the sliders are shown, and the
	// welcome popup closes on its OK.
	[Fact]
	public void MenuShowsStartAndSlidersAndThePopupClosesOnOk()
	{
		GameRun game = new GameRun();
		// The popup's texts have all faded in by frame 45; the sliders fade in from the menu's tick 140 and 150.
		string output = game.Play("45 screen\n46 clicktext OK\n200 screen\n", 201);
		string before = Screen(output, 45);
		string after = output.Substring(output.IndexOf("[frame 200] screen:"));
		Assert.Contains("切换到关卡：mainmenu", output);
		Assert.Contains("\"OK ", before);
		Assert.DoesNotContain("未找到关卡文件", output);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("\"开始 ", after);
		Assert.Contains("\"声音 ", after);
		Assert.Contains("\"音乐 ", after);
		Assert.DoesNotContain("\"OK ", after);
	}
}
