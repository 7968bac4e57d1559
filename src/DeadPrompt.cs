/*
 * Runs the death sequence one tick per update call. While the player is dead, or a sequence is
 * already counting, deadTicks rises and drives a ping-pong fade over 0 to 200. At tick 100 the
 * death is logged. The player is then either respawned at the stored campfire or, with no campfire
 * or in authentic mode, all saved level state is cleared and a new game starts. After tick 200 the
 * counter returns to 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeadPrompt
{
	public int deadTicks;
	
	public void update()
	{
		// Death
		if (Player.current.state == Player.stateDead || deadTicks > 0) {
			deadTicks++;
			CameraControl.current.setFade("deathfade", Interpolation.pingPong((float)deadTicks, 0.0f, 200.0f));
			if (deadTicks == 100) {
				Dictionary<string, string> d = new Dictionary<string, string>();
				
				PlayerState.miscMilestone("death");
				
				d.Add("gameEvent", "death");
				d.Add("permanent", (!Player.current.campfireInformation.exists).ToString());
				Logging.logSpecific(d);
				if (Player.current.campfireInformation.exists && !Config.config.authenticMode) {
					Player.current.state = Player.stateNormal;
					Player.current.temperature.reset();
					Player.current.wetness.reset();
					// Repeated passes scale every damage property's severity by 0.9 until
					// getDamage reports 60 or less.
					while (Player.current.getDamage() > 60f) {
						foreach (ItemProperty itemProperty in Player.current.item.properties) {
							if (itemProperty is ItemPropertyDamage) {
								ItemPropertyDamage itemPropertyDamage = itemProperty as ItemPropertyDamage;
								itemPropertyDamage.severity *= 0.9f;
							}
						}
					}
					GameDebug.ghettoStackPush("CampfireDeath");
					Player.current.SwitchToLevel(Player.current.campfireInformation.level, false);
					GameDebug.ghettoStackPop();
					Player player = Player.current;
					CampfireInformation campfireInformation = Player.current.campfireInformation;
					Vector3 position = player.transform.position;
					// A recorded player location takes precedence over the campfire's own
					// coordinates. z keeps its current value.
					if (campfireInformation.gotPlayerLocation) {
						position.x = campfireInformation.playerLocationX;
						position.y = campfireInformation.playerLocationY;
					} else {
						position.x = campfireInformation.x;
						position.y = campfireInformation.y;
					}
					Player.current.transform.position = position;
				} else {
					LevelHibernate.clearItems();
					LevelHibernate.clearState(string.Empty);
					Player.current.reset();
					MainMenu.startNewGame();
					LevelHibernate.clearState(string.Empty);
					PlayerState.playerState.currentMod.killingText = true;
				}
			}
			if (deadTicks > 200) {
				deadTicks = 0;
			}
		} else {
			deadTicks = 0;
		}
	}
}
