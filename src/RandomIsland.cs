/*
 * Builds a seeded random island: its map, themes, properties, name and a row of screens with one
 * screen per map path. init is the entry point. It sets up the map and properties first, and then
 * fixes the grid bounds around column 50 on row 5. Next it generates the screens, and the
 * backstory adds themes to each screen. Screens are found by names of the form "random-XXX-YYY",
 * with X and Y padded to three digits, using a linear search. jenkinsFloat and jenkinsInt prefix
 * each key with the island's jenkinsSeed, so every draw is repeatable per island and independent
 * per key.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomIsland : Island
{
	public bool nameKnown = false;
	public string name = string.Empty;
	public RandomIslandProgressText progressText = new RandomIslandProgressText();
	public List<RandomIslandTheme> themes = new List<RandomIslandTheme>();
	public int middlex = 50;
	public int oceanWidth = 2;
	public int startX = 50;
	public int startY = 5;
	public int islandWidth;
	public int islandHeight;
	public IslandPropertyLighting lighting;
	public IslandPropertyWeather weather;
	public IslandPropertyBackstory backstory;
	public IslandPropertySize size;
	public IslandPropertyItemFrequency itemFreq;
	public float startTime;

	public IslandMapDefinition map;
	public List<RandomScreen> screens = new List<RandomScreen>();
	public List<IslandProperty> properties = new List<IslandProperty>();

	public int lowx;
	public int highx;
	public int lowy;
	public int highy;
	public int basey;

	public int superSectionCount = 0;

	public RandomIsland()
	{
		nightLengthShorten = jenkinsFloat ("nightlight", 0f, 0.05f);
	}

	public float jenkinsFloat (string ns, float low, float high)
	{
		return Tools.jenkinsFloat (jenkinsSeed + "_" + ns, low, high);
	}

	public int jenkinsInt (string ns, int low, int high)
	{
		return Tools.jenkinsRange (jenkinsSeed + "_" + ns, low, high);
	}

	/// <summary>
	/// The current island comes from the player's current mod, and it is null when there is no
	/// player state or no mod.
	/// </summary>
	public static RandomIsland current {
		get {
			if (PlayerState.playerState == null) {
				return null;
			}
			if (PlayerState.playerState.currentMod == null) {
				return null;
			}
			return PlayerState.playerState.currentMod.randomIsland;
		}
	}

	public List<string> getLines ()
	{
		return backstory.getStory ();
	}

	public string prettyPrintTheme (string theme)
	{
		// Strength falls into bands 0.2 wide, and each band adds a prefix. For example, 0.45 gets
		// the third prefix.
		float str = themeStrength (theme);
		if (str < 0.2f) {
			return "否" + theme;
		}
		if (str < 0.4f) {
			return "微" + theme;
		}
		if (str < 0.6f) {
			return "中" + theme;
		}
		if (str < 0.8f) {
			return "强" + theme;
		}
		return "巨" + theme;
	}

	public RandomIslandTheme getTheme (string name)
	{
		foreach (RandomIslandTheme d in themes) {
			if (d.name == name) {
				return d;
			}
		}
		return null;
	}

	public float themeStrength (string name)
	{
		// The definition comes from the static theme registry, not from this island's list.
		// Unknown themes count as 0.
		RandomIslandTheme t = RandomIslandTheme.getTheme (name);
		if (t == null) {
			return 0f;
		}
		float str = RandomIslandTheme.getThemeStrength (themes, name, string.Empty);
		if (t.multiplicationFactors != null) {
			foreach (string s in t.multiplicationFactors) {
				// Each listed factor's own strength, itself computed recursively, scales this one.
				// A strength of 0.8 with one factor at 0.5 gives 0.4.
				str *= themeStrength (s);
			}
		}
		return str;
	}
	
	public bool shouldFlipCurrent ()
	{
		// The draw is keyed on the current level's seed, so a given level always gets the same
		// flip answer.
		int roll = Tools.jenkinsRange (Level.current.jenkinsSeed, 0, 100);
		return roll < 50;
	}

	public void resetScreens ()
	{
		screens = new List<RandomScreen> ();
	}

	public void generateScreens ()
	{
		int counter = 0;
		bool firstCompromiseAttempted = false;
		while (true) {
			// The screen list is emptied before every attempt, so a failed pass leaves no screens
			// behind.
			resetScreens ();
			if (firstCompromiseAttempted) {
				Debug.Log ("警告：关卡设置再次尝试");
				_generateScreens ();
				return;
			}
			if (_generateScreens ()) {
				Debug.Log ("成功生成计数屏幕：" + counter);
				return;
			}
			counter++;
			// The loop gives up after 51 failed passes and leaves whatever the last pass built.
			if (counter > 50) {
				Debug.Log ("尝试计算太高，返回");
				return;
			}
		}
	}

	public bool _generateScreens ()
	{
		bool noticedAnError = false;
		int pathIndex = 0;
		for (int x = lowx; x < highx; x++) {
			for (int y = lowy; y < highy; y++) {
				RandomScreen rs = new RandomScreen ();
				rs.name = "random-" + padi (x) + "-" + padi (y);
				screens.Add (rs);
				rs.init ();
				// Screens are matched to paths in x-then-y order, and each path records its
				// screen's name. Any screens beyond the path count are only logged.
				if (pathIndex < map.paths.Count) {
					map.paths [pathIndex].level = rs.name;
					rs.pathNumber = pathIndex;
					pathIndex++;
				} else {
					Debug.Log ("获得额外关卡：" + pathIndex + "," + lowx + "," + lowy);
				}
			}
		}
		basey = 5;
		for (int x = lowx; x < highx; x++) {
			getScreen (x, basey).overrideName = "base";
		}
		for (int x = lowx; x < highx; x++) {
			for (int y = lowy; y < highy; y++) {
				if (!screenExists (x, y)) {
					continue;
				}
				string debug = string.Empty;
				getScreen (x, y).uid = Tools.getRandomString (8);
				debug += getScreen (x, y).uid + "\n";
				// Up to 100 parameter rolls are tried until checkLevelName reports no problem, and
				// each rejected roll is written to the debug text.
				for (int attempt = 0; attempt < 100; attempt++) {
					getScreen (x, y).generateParameters ();
					if (getScreen (x, y).checkLevelName () == string.Empty) {
						break;
					}
					debug += getScreen (x, y).overrideName + ", " + getScreen (x, y).flipped + " " + getScreen (x, y).checkLevelName () + "\n";
				}
				setupCertainThemes (getScreen (x, y));
				Tools.writeStringToDebugFile (debug, "rgen");
			}
		}
		for (int x = lowx; x < highx; x++) {
			for (int y = lowy; y < highy; y++) {
				RandomScreen rs = getScreen (x, y);
				if (rs != null) {
					// This gives 1 at column 50 and 0 at the grid's edge. With lowx 47 and highx
					// 53, column 52 gives 1 − 2/6 × 2 ≈ 0.33.
					float cf = 1 - Mathf.Abs ( (x - 50f) / (highx - lowx)) * 2;
					float cfm = 1 - cf;
					rs.addCertainTheme ("islandcenter", cf);
					rs.addCertainTheme ("islandcenterinv", cfm);
					// Screens above the base row get water level 0. Caves get a seeded random
					// level, and other screens rise toward the edges through cfm.
					if (y > basey) {
						rs.addCertainTheme ("waterlevel", 0);
					} else if (rs.cave (rs.overrideName)) {
						rs.addCertainTheme ("waterlevel", Tools.jenkinsFloat (x + "," + y + "," + rs.overrideName + "," + jenkinsSeed, 0f, 1f));
					} else {
						rs.addCertainTheme ("waterlevel", cfm);
					}
					if (rs.cave (rs.overrideName)) {
						rs.addCertainTheme ("glowworm", 1);
					} else {
						rs.addCertainTheme ("glowworm", 0.2f);
					}
					if (rs.plains (rs.overrideName)) {
						rs.addCertainTheme ("flatness", 1f);
					} else {
						rs.addCertainTheme ("flatness", 0);
					}
					if (rs.cave (rs.overrideName)) {
						rs.addCertainTheme ("daylightbleed", jenkinsFloat ("dlbleed" + x + "," + y, 0.1f, 0.3f));
						rs.addCertainTheme ("fog", jenkinsFloat ("fogx" + x + "," + y, 0.1f, 0.3f));
					}
					if (y == 5) {
						// A base-row screen that lacks a neighbor on either side, such as the end
						// columns, is a beach.
						if (getScreen (x - 1, y) == null || getScreen (x + 1, y) == null) {
							rs.addCertainTheme ("beach", 1f);
						}
					}
				}
			}
		}
		return !noticedAnError;
	}

	public void setupName ()
	{
		name = generateName ();
		// The name counts as known when the seeded value from 0 to 10 is below 3.
		nameKnown = jenkinsFloat ("nameknown", 0, 10) < 3 ? true : false;
	}

	public void update ()
	{
		progressText.update ();
	}

	public override void init ()
	{
		base.init ();
		map = new IslandMapDefinition ();
		map.setup ();
		DistributionNormal dn = new DistributionNormal ();
		dn.center = 0.5f;
		// The start time comes from a normal distribution centered at 0.5, keyed on the island
		// seed.
		startTime = dn.resolveWithKey (jenkinsSeed + "_starttime");
		themes = RandomIslandTheme.pickThemes (100);
		lighting = new IslandPropertyLighting ();
		properties.Add (lighting);
		weather = new IslandPropertyWeather ();
		properties.Add (weather);
		backstory = IslandPropertyBackstory.getRandomBackstory ();
		properties.Add (backstory);
		size = new IslandPropertySize ();
		properties.Add (size);
		itemFreq = new IslandPropertyItemFrequency ();
		properties.Add (itemFreq);
		List<IslandProperty> itemProperties = new List<IslandProperty> ();
		itemProperties.Add (new IslandPropertyStartingInjury ());
		itemProperties.Add (new IslandPropertyStartingEquipment ());
		foreach (IslandProperty ip in itemProperties) {
			// An optional property is added when a seeded 0–99 roll, keyed by its type name, falls
			// below its chance().
			if (jenkinsFloat ("ipchance" + ip.GetType ().ToString (), 0, 99) < ip.chance ()) {
				properties.Add (ip.clone ());
			}
		}
		foreach (IslandProperty property in properties) {
			property.init ();
		}
		setupName ();
		// The grid is one row with a column per path. With 5 paths, lowx is 48 and highx is 53,
		// which gives columns 48 to 52 on row 5.
		islandWidth = map.paths.Count;
		islandHeight = 1;
		Debug.Log ("创建岛屿，使用：" + islandWidth + "," + islandHeight);
		lowx = 50 - islandWidth / 2;
		highx = 50 - islandWidth / 2 + islandWidth;
		lowy = 5;
		highy = 5 + islandHeight;
		generateScreens ();
		// The start position is read after generateScreens, because the backstory chooses among
		// the screens that now exist.
		startX = backstory.getStartX ();
		startY = backstory.getStartY ();
		for (int y = lowy; y < highy; y++) {
			for (int x = lowx; x < highx; x++) {
				backstory.generateThemesForScreen (getScreen (x, y));
			}
		}
		Tools.clearDebugFile ("UTODebug");
		for (int y = highy - 1; y >= lowy; y--) {
			string debugLine = string.Empty;
			// Each row is scanned two columns past both edges, and cells without a screen are
			// skipped.
			for (int x = lowx - 2; x < highx + 2; x++) {
				if (getScreen (x, y) != null) {
					debugLine += getScreen (x, y).getDebugString () + " ";
				}
			}
			Tools.writeStringToDebugFile (debugLine + "\n", "UTODebug");
		}
	}

	public void setupCertainThemes (RandomScreen rs)
	{
		rs.addCertainTheme ("wind", weather.wind);
		float waterInfluence = 0.2f;
		// The cave check comes last, so a name that contains both "beach" and "cave" gets 0.
		if (rs.overrideName.Contains ("beach") || rs.overrideName.Contains ("water")) {
			waterInfluence = 0.5f;
		}
		if (rs.overrideName.Contains ("cave")) {
			waterInfluence = 0;
		}
		IslandMapPathDefinition imp = map.paths [rs.pathNumber];
		Vector2 center = (imp.startPoint.position + imp.endPoint.position) / 2;
		float dist = map.getTile (center).oceanDistance;
		if (dist < 1) {
			dist = 1;
		}
		// Influence falls with the ocean distance of the path's midpoint tile, with a floor of 1.
		// A beach screen at distance 2.5 gets 0.5 / 2.5 = 0.2.
		waterInfluence /= dist;
		rs.addCertainTheme ("wave_ambience", waterInfluence);
	}

	public IslandMapPathDefinition getPath (RandomScreen rs)
	{
		foreach (IslandMapPathDefinition p in map.paths) {
			if (p.level == rs.name) {
				return p;
			}
		}
		return null;
	}

	public string getRandomName (string seed, RandomScreen rs)
	{
		IslandMapPathDefinition path = getPath (rs);
		if (path == null) {
			return "base1";
		}
		string overrideName = map.pathOverride (path);
		List<string> names = new List<string> () { "base1", "base2", "base3", "base4", "base5", "cave1", "cave2", "cave3", "cave4", "cave5", "beach1", "beach2", "beach3", "beach4", "beach5" };
		int indexAttempt = 0;
		string ret;
		while (true) {
			indexAttempt++;
			// Each try appends its counter to the seed. Beach names are dropped unless the path
			// override is "beach". An empty override accepts any remaining name, while any other
			// override needs a name that contains it.
			ret = names [ jenkinsInt (seed + indexAttempt, 0, names.Count)];
			if (overrideName != "beach" && ret.Contains ("beach")) {
				continue;
			}
			if (overrideName == string.Empty) {
				break;
			}
			if (ret.Contains (overrideName)) {
				break;
			}
		}
		return ret;
	}


	public bool screenExists (int x, int y)
	{
		// A screen counts as existing only when it is present and has a non-empty overrideName.
		if (getScreen (x, y) == null) {
			return false;
		}
		if ((getScreen (x, y)).overrideName == string.Empty) {
			return false;
		}
		return true;
	}

	public void createSuperSection ()
	{
		// The counter is part of every key, so each call draws fresh but repeatable values.
		superSectionCount++;
		int towards;
		if (jenkinsFloat ("ss_off" + superSectionCount, 0, 10) < 5) {
			towards = -1;
		} else {
			towards = 1;
		}
		int start = jenkinsInt ("spersecondle" + superSectionCount, lowx + oceanWidth + 1, highx - oceanWidth - 1);
		int end = start + jenkinsInt ("supersecondend" + superSectionCount, 1, 3);
		// A run that would reach the right ocean margin is dropped entirely.
		if (end > highx - oceanWidth - 1) {
			return;
		}
		for (int i = start; i < end; i++) {
			// Columns that already have a screen on the opposite side of row 5 are skipped.
			// Otherwise the neighbor row becomes "base", but only when the base-row screen exists.
			if (screenExists (i, 5 - towards)) {
				continue;
			}
			if (screenExists (i, 5) && getScreen (i, 5 + towards) != null) {
				getScreen (i, 5 + towards).overrideName = "base";
			}
		}

	}

	public bool hasScreen (string name)
	{
		return getScreen (name) != null;
	}

	public RandomScreen getCurrentScreen ()
	{
		return getScreen (Level.current.name);
	}

	public RandomScreen getScreen (int x, int y)
	{
		string xs = x.ToString ();
		string ys = y.ToString ();
		while (xs.Length < 3) {
			xs = "0" + xs;
		}
		while (ys.Length < 3) {
			ys = "0" + ys;
		}
		return getScreen ("random-" + xs + "-" + ys);
	}

	public RandomScreen getScreen (string name)
	{
		foreach (RandomScreen rs in screens) {
			if (rs.name == name) {
				return rs;
			}
		}
		return null;
	}

	public IslandProperty getProperty (string name)
	{
		foreach (IslandProperty ip in properties) {
			// The match uses the class name, so "Weather" finds the IslandPropertyWeather
			// instance.
			if ("IslandProperty" + name == ip.GetType ().Name) {
				return ip;
			}
		}
		return null;
	}

	public string generateName ()
	{
		List<string> names = RandomIslandName.islandNames;
		return names [jenkinsInt ("islandname", 0, names.Count - 1)];
	}

	public string padi (int i, int len = 3)
	{
		string re = i.ToString ();
		while (re.Length < len) {
			re = "0" + re;
		}
		return re;
	}

	public IslandMapPathDefinition getCurrentMapPath ()
	{
		foreach (IslandMapPathDefinition imp in map.paths) {
			if (imp.level == Level.current.name) {
				return imp;
			}
		}
		return null;
	}

	public float pointThemeStrength (Vector2 point, string theme)
	{
		return map.getThemeStrength (point, theme);
	}
}
