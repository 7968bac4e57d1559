using Xunit;

public class MenuTests
{
	// Job 1: the menu level loads behind the menu, the Start button and the sliders are shown, and the
	// welcome popup closes on its OK.
	[Fact]
	public void MenuShowsStartAndSlidersAndThePopupClosesOnOk()
	{
		GameRun game = new GameRun();
		string output = game.Play("29 screen\n30 clicktext OK\n120 screen\n", 121);
		string before = output.Substring(output.IndexOf("[frame 29] screen:"), output.IndexOf("[frame 120] screen:") - output.IndexOf("[frame 29] screen:"));
		string after = output.Substring(output.IndexOf("[frame 120] screen:"));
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
