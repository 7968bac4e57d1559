/*
 * Keeps a static registry of island themes, each pairing a seed-keyed island distribution with a
 * level-keyed per-level distribution. init fills the registry once and then calls finalize, which
 * builds the pick weights and the name map. getTheme and pickThemes call init first, while
 * pickTheme and getThemeStrength depend on it having run already. A theme's strength is its island
 * value multiplied by its level value, and small factory helpers build the constant, chance,
 * linear and compound distributions.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomIslandTheme {

	/// <summary>
	/// Key in allThemesMap and the duplicate test in pickThemes; if two themes share a name, the
	/// later one wins in the map.
	/// </summary>
	public string name;
	/// <summary>
	/// Names of other themes, added through addMultiplicationFactor; it stays null until the first
	/// add.
	/// </summary>
	public List<string> multiplicationFactors;

	/// <summary>
	/// Null until init runs; its order sets the index that each stackedPossibilities entry refers
	/// to.
	/// </summary>
	public static List<RandomIslandTheme> allThemes;
	public static Dictionary<string, RandomIslandTheme> allThemesMap;

	/// <summary>
	/// Both default to constant 1, so a theme that sets neither, like islandcenter, resolves to 1
	/// at both levels.
	/// </summary>
	public Distribution distribution = full();
	public Distribution perLevelDistribution = full();
	public static float[] stackedPossibilities;

	/// <summary>
	/// Copied into stackedPossibilities by finalize, so changes made after finalize are not seen by
	/// pickTheme; every theme created in init keeps 1.0, which gives equal weights.
	/// </summary>
	public float inclusionChance = 1.0f;

	public static RandomIslandTheme getTheme (string theme) {
		init ();
		// Unknown names return null instead of throwing.
		if (allThemesMap.ContainsKey (theme)) {
			return allThemesMap[theme];
		}
		return null;
	}

	/// <summary>
	/// Makes count * 100 weighted draws and skips duplicates by name. The size check runs before
	/// the add, so up to count themes can be returned, or fewer if draws keep repeating.
	/// </summary>
	public static List<RandomIslandTheme> pickThemes(int count = 3) {
		init ();
		List<RandomIslandTheme> themes = new List<RandomIslandTheme> ();
		for (int i = 0; i < count * 100; i++) {
			RandomIslandTheme theme = pickTheme();
			if (anyThemesEquivalent(themes, theme)) {
				continue;
			}

			if (themes.Count >= count) {
				continue;
			}

			themes.Add(theme);
		}
		return themes;
	}

	public static bool anyThemesEquivalent(List<RandomIslandTheme> list, RandomIslandTheme item) {
		foreach (RandomIslandTheme t in list) {
			if (t.name == item.name) {
				return true;
			}
		}
		return false;
	}

	public static RandomIslandTheme pickTheme() {
		// The returned index is used directly on allThemes, which works because finalize fills the
		// weights in allThemes order.
		int i = Probability.pickStackedProbability (stackedPossibilities);
		return allThemes [i];
	}

	/// <summary>
	/// Appends to the list that CompoundDistribution already holds, unlike compound, which assigns
	/// a new two-item list.
	/// </summary>
	public static Distribution compoundChance (float smallChance, float bigChance) {
		CompoundDistribution c = new CompoundDistribution ();
		c.distributions.Add (chance (smallChance));
		c.distributions.Add (linear (0f, bigChance));
		return c;
	}

	public static void init () {
		// Setting allThemes makes every later call return here, so the registry is built exactly
		// once.
		if (allThemes != null) {
			return;
		}
		allThemes = new List<RandomIslandTheme>();

		RandomIslandTheme t = null;

		// wildlife

		t = create ("beehive");
		t.distribution = chance (0.5f);
		t.distribution = chance (0.2f);

		t = create ("surf");
		t.distribution = linear (0.2f, 1f);

		t = create ("human");
		t.distribution = chance (0.5f);
		t.perLevelDistribution = compoundChance (0.1f, 0.2f);
		// Overrides are applied after the defaults and only for positive values, so they replace
		// the island distribution entirely.
		if (RandomIslandOverride.enabled && RandomIslandOverride.human > 0) {
			Debug.Log ("Setting override human");
			t.distribution = constant (RandomIslandOverride.human);
		}

		t = create ("animals_aggressive");
		t.distribution = chance (0.9f);

		t = create ("chicken");
		t.distribution = compound (constant (0.8f), chance (0.1f));
		t.perLevelDistribution = compoundChance (0.1f, 0.2f);
		t.addMultiplicationFactor ("animals_passive");

		t = create ("boar");
		t.distribution = compound (constant (0.5f), chance (0.05f));
		t.perLevelDistribution = compoundChance (0.04f, 0.08f);
		t.addMultiplicationFactor ("animals_aggressive");
		t.addMultiplicationFactor ("flatness");

		t = create ("crab");
		t.distribution = compound (constant (0.8f), chance (0.1f));
		t.perLevelDistribution = compoundChance (0.1f, 0.2f);
		t.addMultiplicationFactor ("animals_aggressive");

		t = create ("shark");
		t.distribution = compound (constant (0.8f), chance (0.05f));
		t.perLevelDistribution = compoundChance (0.1f, 0.2f);
		t.addMultiplicationFactor ("animals_aggressive");

		t = create ("jellyfish");
		t.distribution = constant (0.8f);
		t.perLevelDistribution = chance (0.2f);

		t = create ("animals_passive");
		t.distribution = chance (1f);

		t = create ("fish");
		t.distribution = chance (1f);
		t.perLevelDistribution = chance (0.8f);

		t = create ("glowworm");
		t.distribution = full ();
		t.perLevelDistribution = chance (0.5f);

		t = create ("birds");
		t.distribution = chance (1f);
		t.perLevelDistribution = chance (0.8f);

		t = create ("tools");
		t.distribution = chance (0.9f);
		t.perLevelDistribution = compoundChance (0.1f, 0.2f);

		t = create ("explosives");
		t.distribution = chance (0.5f);
		t.perLevelDistribution = compoundChance (0.2f, 0.2f);

		t = create ("naturaltools");
		t.distribution = full ();
		t.perLevelDistribution = compoundChance (0.3f, 0.8f);

		t = create ("rifle");
		t.distribution = constant (0.2f);
		t.addMultiplicationFactor ("tools");

		t = create ("vegetation");
		t.distribution = linear (0.5f, 1f);
		t.perLevelDistribution = linear (0.5f, 1.5f);

		t = create ("树");
		t.distribution = full ();
		t.perLevelDistribution = compoundChance (0.5f, 0.8f);

		t = create ("开始");
		t.distribution = empty ();

		t = create ("shrubbery");
		t.distribution = linear (0.5f, 1f);
		t.perLevelDistribution = linear (0f, 2f);

		t = create ("roughness");
		t.distribution = linear (1f, 1f);

		t = create ("danger");
		t.distribution = linear (0f, 1f);

		t = create ("shipwreck");
		t.distribution = chance (0.2f);

		t = create ("waves");
		t.distribution = compound (linear (0.8f, 1f), chance (0.05f));
		if (RandomIslandOverride.enabled && RandomIslandOverride.waveHeight > 0) {
			Debug.Log ("Setting wave height");
			t.distribution = constant (RandomIslandOverride.waveHeight);
		}

		GameConfig.uglyHackAlert ();

		t = create ("wave_ambience");
		t.distribution = empty ();
		t.perLevelDistribution = empty ();
		// These two keep the default full distributions at both levels.
		t = create ("islandcenter");
		t = create ("islandcenterinv");


		t = create ("insects");
		t.distribution = linear (0f, 1f);
		t.perLevelDistribution = linear (-0.2f, 0.2f);

		// The island value is constant 0 while the per-level value stays full, so finalize's
		// warning does not fire for these.
		createEmpty ("ship");
		createEmpty ("plane");
		createEmpty ("flatness");
		createEmpty ("beach");
		createEmpty ("wind");


		finalize ();
	}

	public static Distribution compound (Distribution a, Distribution b) {
		CompoundDistribution c = new CompoundDistribution ();
		List<Distribution> list = new List<Distribution> ();
		list.Add (a);
		list.Add (b);
		c.distributions = list;
		return c;
	}

	public static void createEmpty (string name) {
		RandomIslandTheme t = create (name);
		t.distribution = empty ();
	}

	public static void finalize () {
		// set up inclusion possibilities
		stackedPossibilities = new float[allThemes.Count];
		int i = 0;
		// Themes created after this point get no weight and cannot be picked.
		foreach (RandomIslandTheme t in allThemes) {
			stackedPossibilities [i] = t.inclusionChance;
			i ++;
		}

		// set up map
		allThemesMap = new Dictionary<string, RandomIslandTheme>();
		foreach (RandomIslandTheme t in allThemes) {
			allThemesMap[t.name] = t;
		}

		foreach (RandomIslandTheme t in allThemes) {
			// Flags a theme whose island value is fixed at 0 while its per-level value is not
			// fixed at 1. wave_ambience has both values empty, so it is logged; 开始 keeps a full
			// per-level value and is not. Only DistributionConstant counts, with exact float
			// equality, so chance(1f) is never seen as constant.
			if (distributionIsConstant (t.distribution, 0f) && !distributionIsConstant (t.perLevelDistribution, 1f)) {
				Debug.Log ("WARNING!! per distribution elvel " + t.name);
			}
		}

	}

	public static bool distributionIsConstant (Distribution dist, float val) {
		if (dist is DistributionConstant) {
			DistributionConstant c = dist as DistributionConstant;
			if (c.val == val) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The island value is keyed by the seed alone, and the factor is keyed by the level string. An
	/// empty level uses factor 1, and a name that is not in the list gives 0.
	/// </summary>
	public static float getThemeStrength (List<RandomIslandTheme> themes, string themeName, string level = "") {
		float total = 0;
		foreach (RandomIslandTheme theme in themes) {
			if (theme.name == themeName) {
				float number = theme.distribution.resolveWithKey (
					RandomIsland.current.jenkinsSeed);
				float levelNumber = 1;
				if (level != string.Empty) {
					levelNumber = theme.perLevelDistribution.resolveWithKey (level);
				}
				// Each match overwrites total, so with duplicate names only the last match counts.
				total = levelNumber * number;
			}
		}
		return total;
	}

	/// <summary>
	/// Appends without checking names and needs allThemes to exist, so it can only be used once
	/// init has started.
	/// </summary>
	public static RandomIslandTheme create (string name) {
		RandomIslandTheme theme = new RandomIslandTheme ();
		theme.name = name;
		allThemes.Add (theme);
		return theme;
	}

	public static Distribution normal (float center = 0.5f) {
		DistributionNormal t = new DistributionNormal ();
		t.center = center;
		return t;
	}

	public static Distribution chance (float chance) {
		DistributionChance t = new DistributionChance ();
		t.chance = chance;
		return t;
	}

	public static Distribution linear (float low, float high) {
		DistributionLinear t = new DistributionLinear ();
		t.min = low;
		t.max = high;
		return t;
	}

	public static Distribution squareSquare (float min, float max) {
		DistributionSquareSquare t = new DistributionSquareSquare ();
		t.min = min;
		t.max = max;
		return t;
	}

	public static Distribution full () {
		DistributionConstant c = new DistributionConstant ();
		c.val = 1f;
		return c;
	}

	public static Distribution empty () {
		DistributionConstant sample = new DistributionConstant ();
		sample.val = 0f;
		return sample;
	}

	public static Distribution constant (float val) {
		DistributionConstant c = new DistributionConstant ();
		c.val = val;
		return c;
	}

	/// <summary>
	/// Creates the list on first use, and duplicate factors are kept.
	/// </summary>
	public void addMultiplicationFactor (string factor) {
		if (multiplicationFactors == null) {
			multiplicationFactors = new List<string> ();
		}
		multiplicationFactors.Add (factor);
	}
}
