using System.IO;
using System.Threading.Tasks;
using Xunit;
using static GameRun;

public class PlayerMovementTests
{
	const string oldLevels = "30 clicktext OK\n61 clicktext 开始\n100 click 1119 175\n";
	const string freeBuild = "30 clicktext OK\n61 clicktext 开始\n100 click 715 181\n";

	// On the old levels (the developer console takes the player to islanda-050-005 first), A walks
	// the player through the levelswitch at the left edge back into islanda-049-005, at its right side,
	// saving the player and the screen left.
	[Fact]
	public void WalkingOffAnEdgeChangesTheScreenAndSaves()
	{
		GameRun game = new GameRun();
		string console = "5 key LeftShift down\n6 tap F9\n8 key LeftShift up\n300 tap F10\n302 type " + Erase + "islanda-050-005\\n\n304 tap F10\n";
		string output = game.Play(console + oldLevels + "340 key A down\n500 key A up\n500 items\n", 501);
		Assert.DoesNotContain("Exception", output);
		string walked = output.Substring(output.IndexOf("切换到关卡：islanda-050-005(islanda-050-005)"));
		Assert.Contains("切换到关卡：islanda-049-005(islanda-049-005)", walked);
		Assert.Contains("保存中：" + Path.Combine(game.saveFolder, "islanda", "islanda-050-005.txt"), walked);
		Assert.InRange(PlayerPosition(output, 500)[0], 60f, 95f);
		Assert.True(File.Exists(Path.Combine(game.saveFolder, "islanda", "player.txt")));
	}

	// In the free build level A walks the player left, W jumps and the floor stops the fall; on the
	// old levels the player wades left into the pool, S dives below the surface and W swims back up.
	[Fact]
	public async Task WalkJumpAndSwim()
	{
		Task<string> dry = Task.Run(() => new GameRun().Play(freeBuild + "300 items\n301 key A down\n400 key A up\n420 items\n"
			+ "430 tap W\n450 items\n580 items\n", 581));
		Task<string> wet = Task.Run(() => new GameRun().Play(oldLevels + "250 key A down\n330 key A up\n349 items\n350 key S down\n"
			+ "450 key S up\n451 items\n460 key W down\n510 key W up\n511 items\n", 512));

		string output = await dry;
		Assert.DoesNotContain("Exception", output);
		float[] start = PlayerPosition(output, 300), walked = PlayerPosition(output, 420), jumped = PlayerPosition(output, 450), landed = PlayerPosition(output, 580);
		Assert.True(walked[0] < start[0] - 5f);
		Assert.Equal(start[1], walked[1], 1);
		Assert.True(jumped[1] > start[1] + 3f);
		Assert.Equal(start[1], landed[1], 1);

		output = await wet;
		Assert.DoesNotContain("Exception", output);
		float[] floating = PlayerPosition(output, 349), dived = PlayerPosition(output, 451), surfaced = PlayerPosition(output, 511);
		Assert.True(dived[1] < floating[1] - 3f);
		Assert.True(surfaced[1] > dived[1] + 2f);
	}
}
