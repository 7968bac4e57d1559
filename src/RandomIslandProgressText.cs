/*
 * Writes a journal line when the boar theme strength, summed over the current screen and its eight
 * neighbours, exceeds 2. Missing neighbours add nothing, and with no current screen the strength
 * is 0.
 */
using UnityEngine;

public class RandomIslandProgressText  {

	public void update () {
		if (surroundingThemeStrength ("boar") > 2) {
			txt ("远处动物微弱的叫声");
		}
	}

	public void txt (string logText) {
		JournalTabLog.log (logText, false);
	}

	public float surroundingThemeStrength (string theme) {
		RandomScreen screen = RandomIsland.current.getCurrentScreen ();
		if (screen == null) {
			return 0;
		}
		float strength = 0;
		for (int x = -1; x <= 1; x ++) {
			for (int y = -1; y <= 1; y ++) {
				RandomScreen s = RandomIsland.current.getScreen (
					screen.getX () + x, 
					screen.getY () + y);
				if (s != null) {
					strength += s.themeStrength (theme);
				}
			}
		}
		return strength;
	}
}
