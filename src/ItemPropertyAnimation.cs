/*
 * While the player is not running, returns "fire" if an item is in use and "aim" if not; otherwise
 * it returns an empty string.
 */
using UnityEngine;

public class ItemPropertyAnimation : ItemProperty {
	

	public string overrideAnim(){
		
		if (Player.current.playerMovement.runProgress == 0){
			if (Player.current.state == Player.stateUsingItem){
				return "fire";
			}
			else return "aim";
		}

		return string.Empty;
	}

}
