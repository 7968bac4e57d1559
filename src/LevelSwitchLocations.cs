/*
 * For the current level of a random island, places a level-switch item at each end and at each
 * midpoint of the map path belonging to this level. init finds that path, stores it and the
 * initial flag in static fields, then calls addLocation per point, so addLocation and
 * addLocationToPath depend on init having run first. Each switch is linked to another path that
 * shares its point. Its item name encodes whether it blocks, faces the front, or leads to or sits
 * in a cave. On the initial call it may also get a door blocker.
 */
using System;
using UnityEngine;

public class LevelSwitchLocations : MonoBehaviour {
	private static bool initial;
	static IslandMapPathDefinition currentPath = null;
	public static void init(bool _initial = false) {
		initial = _initial;
		if (MainMenu.gameContext != "random") {
			return;
		}
		currentPath = null;
		// When several paths name this level, the last match wins.
		foreach (IslandMapPathDefinition pd in RandomIsland.current.map.paths) {
			if (pd.level == Level.current.name) {
				currentPath = pd;
			}
		}
		if (currentPath == null) {
			Logging.logError("为空的无效道路小物件：" + Level.current.name);
			return;
		}
		addLocation(currentPath.startPoint, 0);
		addLocation(currentPath.endPoint, 1);
		foreach (IslandMapPointDefinition pd in currentPath.midPoints) {
			float dFromStart = Vector2.Distance(currentPath.startPoint.position, pd.position);
			float dFromEnd = Vector2.Distance(currentPath.endPoint.position, pd.position);
			// Midpoints sit by their share of distance along the path; 3 from start and 1 from end
			// gives 3/(3+1) = 0.75 of the level width.
			addLocation(pd, dFromStart / (dFromStart + dFromEnd));
		}
	}
	
	public static float atan2(IslandMapPointDefinition end, IslandMapPointDefinition start) {
		// Gives the direction from start to end in degrees.
		return Mathf.Atan2(end.position.y - start.position.y, end.position.x - start.position.x) * 180 / 3.1415927f;
	}
	
	
	public static void addLocation(IslandMapPointDefinition pd, float position) {
		//find a path that isn't us
		foreach (IslandMapPathDefinition path in RandomIsland.current.map.paths) {
			if (path.hasPoint(pd) && (object)path != (object)currentPath) {
				addLocationToPath(pd, path, position);
				return;
			}
		}
		// With no other path, only end points (positions 0 and 1) still get an unlinked switch; a
		// midpoint is logged and skipped.
		if (position < 0.01f || position > 0.99f) {
			addLocationToPath(pd, null, position);
		} else {
			Logging.logError("地图位置为空！");
		}
	}
	public static void addLocationToPath(IslandMapPointDefinition pd, IslandMapPathDefinition path, float position) {
		//check angle
		bool front = false;
		if (path != null) {
			// The current path's own direction is the reference angle.
			float plusangle = LevelSwitchLocations.atan2 (currentPath.endPoint, currentPath.startPoint);
			float thisangle = 0;
			// thisangle points from the other path's far end toward this path's end point. The
			// switch counts as front when Tools.fixAngle of the difference is below 180.
			if (pd == path.startPoint) {
				thisangle = LevelSwitchLocations.atan2 (currentPath.endPoint, path.endPoint);
			} else {
				thisangle = LevelSwitchLocations.atan2 (currentPath.endPoint, path.startPoint);
			}
			float myangle = Tools.fixAngle (thisangle - plusangle);
			if (myangle < 180) {
				front = true;
			} else {
				front = false;
			}
		}
		
		string levelSwitchItemName = string.Empty;
		bool block = false;
		if (pd == currentPath.startPoint || pd == currentPath.endPoint) {
			block = true;
			levelSwitchItemName = "levelswitch|block";
		} else {
			levelSwitchItemName = "levelswitch|";
			if (front == true) {
				levelSwitchItemName += "front";
			}
		}
		// Outside a cave, a front switch into a cave screen becomes "levelswitchcavefront". Inside
		// a cave every "|" becomes "cave". Otherwise "|" is dropped, so an end point gives
		// "levelswitchblock".
		if (path != null && RandomIsland.current.getScreen(path.level).overrideName.Contains("cave") && levelSwitchItemName.Contains("front")) {
			levelSwitchItemName = levelSwitchItemName.Replace("|","cave");
		}
		if (Level.current.inCave()) {
			levelSwitchItemName = levelSwitchItemName.Replace("|","cave");
		} else {
			levelSwitchItemName = levelSwitchItemName.Replace("|", string.Empty);
		}
		Item levelSwitch = Item.CreateItem(levelSwitchItemName, 0, 0);
		// x is the fractional position across the level; with minX 0, maxX 100 and position 0.25,
		// x is 25.
		Vector3 pos = new Vector3(Level.current.levelMinX + (Level.current.levelMaxX - Level.current.levelMinX) * position, Level.current.levelMinY * 20, 10);
		pos.y = Level.current.levelMinX;
		bool found = false;
		// Walks up the column one unit at a time and takes the first empty cell above an occupied
		// one. If no such cell exists, y keeps its earlier value.
		for (float y = Level.current.levelMinY; y < Level.current.levelMaxY; y ++) {
			if (Level.current.blockMap.anythingAtWorldSpace(pos.x, y) == false) {
				if (found == true) {
					pos.y = y;
					break;
				}
			} else {
				found = true;
			}
		}
		if (levelSwitch == null) {
			Logging.logError("无法创建：" + levelSwitchItemName);
			return;
		}
		levelSwitch.transform.position = pos;
		ItemPropertyLevelSwitch lss = (levelSwitch.getProperty("LevelSwitch") as ItemPropertyLevelSwitch);
		lss.destPath = path;
		lss.startPosition = pos;
		// Range(0, 100) yields 0..99, so this passes 10% of the time unless showStone forces it.
		if (UnityEngine.Random.Range(0, 100) < 10 || GameConfig.showStone) {
			if (initial == true && block == false) {
				string b = "doorblocker_stone";
				// Half of the random blockers are wood; showStone always gives stone.
				if (UnityEngine.Random.Range(0, 100) < 50 && GameConfig.showStone == false) {
					b = "doorblocker_wood";
				}
				Item doorblocker = Item.CreateItem(b, levelSwitch.transform.position.x, levelSwitch.transform.position.y);
				doorblocker.addProperty(new ItemPropertyChildLock());
			}
		}
	}
}
