/*
 * Logs text to the journal on every update while the player is within distanceToPlayer.
 */
using UnityEngine;

public class ItemPropertyProgressText : ItemProperty {

	public string text;
	public float distanceToPlayer = 5.0f;

	public override void update(){
		if (item.distanceToPlayer() < distanceToPlayer){
			JournalTabLog.log(text, false);
		}
	}

}
