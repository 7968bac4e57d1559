using System.Collections.Generic;

/// <summary>
/// The names a random island can be given (RandomIsland.generateName).
/// </summary>
public class RandomIslandName
{
	public static List<string> islandNames = new List<string> {
		"青石岛", "白沙岛", "落日岛", "雾岭岛", "海鸥岛", "椰林岛",
		"珊瑚岛", "孤松岛", "北风岛", "月湾岛", "黑岩岛", "翡翠岛"
	};
}
