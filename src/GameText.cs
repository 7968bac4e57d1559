/*
 * Static holders for fixed message strings: hint messages plus one line per damage type. They are
 * public, non-readonly fields, so any code can read or reassign them.
 */
using UnityEngine;

public class GameText	{
	public static string glowWorm = "萤火虫照亮道路。";
	public static string shipwreckedGoods = "海难后冲上来的物品。";
	public static string nightfallSeekShelter = "夜幕降临；寻找藏身处。";
	public static string humansWereHere = "这座岛曾经有人居住。";
	public static string beehive = "在蜂巢附近小心点。";
	public static string waterfall = "瀑布是淡水。";
	public static string stoneBlock = "这些岩石似乎很不稳。";
	public static string damageAsphyxia = "你要沉下去了。";
	public static string damageBleeding = "你在流血。";
	public static string damageBreak = "你的";
	public static string damageBurned = "你烧伤了。";
	public static string damageCold = "你要冻死了。";
	public static string damagePhobia = "我怕得逃跑。";
	public static string damageShot = "有人射中你。我不确定怎么做到的。但有人射中了你。";
	public static string damageSick = "你生病倒下。";
	public static string damageSting = "你被蜇了。";
}
