/*
 * Handles the player's moves between levels. doLevelSwitch and randomSwitch put the player into
 * the swapping-level state and set the static target level and entry side. randomSwitch also wraps
 * horizontally across the random island's screens. finishRandomSwitch loads Player.targetLevel,
 * places the player at the start location, stops its motion and updates each level-switch item's
 * property twice. The other helpers find a free y inside a level object and label the player's or
 * a switch's position among a side's level switches as T, B or M.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerLevelSwitching
{
	public string lastLevel = string.Empty;

	public Player player;

	public void finishRandomSwitch()
	{
		GameDebug.ghettoStackPush("FishRandomSwitch");
		Player.current.SwitchToLevel(Player.targetLevel, false);
		GameDebug.ghettoStackPop();
		Player.current.transform.position = Player.startLocation;
		GameObjectTools.setVelocity(Player.current.rigidbody, Vector3.zero);
		foreach (Item i in Item.allItems) {
			if (i.hasProperty("LevelSwitch")) {
				i.getProperty("LevelSwitch").update();
				i.getProperty("LevelSwitch").update();
			}
		}
	}
	
	public float getDefaultY(float curx, LevelObject lobj)
	{
		// Searches outward from the object's vertical centre in 1-unit steps up to half its
		// height, testing above before below, and returns the first empty point. A height of 4
		// tests offsets 0, 1 and 2. If no point is free it logs and returns the centre.
		for (float i = 0; i <= lobj.height / 2f; i++) {
			float y = lobj.y + (lobj.height / 2f);
			if (!BlockMap.current.anythingAtWorldSpace(curx, y + i)) {
				return y + i;
			}
			if (!BlockMap.current.anythingAtWorldSpace(curx, y - i)) {
				return y - i;
			}
		}
		Debug.Log("无法分配默认y" + curx);
		return lobj.y + (lobj.height / 2f);
	}
	
	public void updateRandomLevelSwitching()
	{
		if (RandomIsland.current == null) {
			return;
		}
		int switchDirection = 0;
		RandomScreen currentScreen = RandomIsland.current.getCurrentScreen();
		bool pastEdge = false;
		
		if (Player.current.transform.position.x > Level.current.levelMaxX - 1) {
			switchDirection = 1;
			if (Player.current.transform.position.x > Level.current.levelMaxX + 1) {
				pastEdge = true;
			}
		}
		
		if (Player.current.transform.position.x < Level.current.levelMinX + 1) {
			switchDirection = -1;
			if (Player.current.transform.position.x < Level.current.levelMinX - 1) {
				pastEdge = true;
			}
		}
	}
	
	public void doLevelSwitch(string newLevel, int side)
	{
		if (Player.current.state == Player.stateSwappingLevel) {
			return;
		}
		lastLevel = Level.current.name;
		player.changeState(Player.stateSwappingLevel, false);
		player.fromLevel = Level.current.name;
		player.fromPosition = string.Empty;
		// A side of -1 enters on L and any other value on R. randomSwitch maps its sx the other
		// way, with -1 giving R.
		Player.targetLevelSide = ((side != -1) ? "R" : "L");
		Player.targetLevel = newLevel;
	}
	
	public void randomSwitch(int sx, int sy)
	{
		player.changeState(Player.stateSwappingLevel, false);
		player.fromLevel = Level.current.name;
		player.fromPosition = string.Empty;
		player.fromBelowWater = Player.current.underWater();
		player.fromBelowWaterHeight = Player.current.transform.position.y - WaterController.current.levelFor(Player.current.transform.position.x);
		Player.targetLevelSide = ((sx != -1) ? "L" : "R");
		RandomIsland island = RandomIsland.current;
		int targetX = island.getCurrentScreen().getX() + sx;
		int targetY = island.getCurrentScreen().getY() + sy;
		// x wraps around the island: past highx - 1 it lands on lowx, and below lowx it lands on
		// highx - 1.
		if (targetX >= island.highx) {
			targetX = island.lowx;
		}
		if (targetX < island.lowx) {
			targetX = island.highx - 1;
		}
		Player.targetLevel = island.getScreen(targetX, targetY).name;
	}

	public string levelSwitchPosition(LevelObject sw)
	{
		foreach (LevelObject lobj in Level.current.objectMap["levelswitch"]) {
			// Uses the first other switch on sw's half of the level. If that switch has the larger
			// y, sw is B, otherwise T. With no other switch on that half, the result is M.
			if (lobj.x < Level.current.levelMiddleX == sw.x < Level.current.levelMiddleX && lobj != sw) {
				if (lobj.y > sw.y) {
					return "B";
				}
				return "T";
			}
		}
		return "M";
	}

	public string levelSwitchPosition()
	{
		List<LevelObject> sameSideSwitches = new List<LevelObject>();
		foreach (LevelObject lobj in Level.current.objectMap["levelswitch"]) {
			if (lobj.x < Level.current.levelMiddleX == Player.current.transform.position.x < Level.current.levelMiddleX) {
				sameSideSwitches.Add(lobj);
			}
		}
		if (sameSideSwitches.Count <= 1) {
			return "M";
		}
		LevelObject topSwitch = null;
		LevelObject bottomSwitch = null;
		// Orders the first two same-side switches so index 0 has the larger y. Only those two are
		// compared, and ties go to B.
		if (sameSideSwitches[0].y < sameSideSwitches[1].y) {
			sameSideSwitches.Reverse();
		}
		topSwitch = sameSideSwitches[0];
		bottomSwitch = sameSideSwitches[1];
		if (distToSwitch(topSwitch) < distToSwitch(bottomSwitch)) {
			return "T";
		}
		return "B";
	}
	
	public float distToSwitch(LevelObject lo)
	{
		float y = Player.current.transform.position.y;
		float distToBottom = Mathf.Abs(lo.y - y);
		// Distance to whichever vertical edge of the object, lo.y or lo.y + height, is nearer the
		// player.
		float distToTop = Mathf.Abs(lo.y + lo.height - y);
		return Mathf.Min(distToBottom, distToTop);
	}
}
