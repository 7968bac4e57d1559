/*
 * Makes an item edible by combining it with the player. Eating plays a random eating sound,
 * subtracts the hunger capacity from hunger, raises the player's weight target and can spawn a
 * remains item. Applied heat builds up a cooked value, which adds a tooltip line once it is high
 * enough.
 */
using UnityEngine;
using System;

public class ItemPropertyEdible : ItemProperty {

	public string[] objects;
	public int heal;
	public float cooked;
	public string remains = string.Empty;

	public override void added(){}
	public override void removed(){}

	public override void update(){

		if (cooked > 0){
		}

	}

	public override void applyHeat(float severity){
		// Severity is scaled by 1/1000 and clamped to 0..1. For example, two heats of 150 reach
		// 0.3, which passes the 0.2 tooltip threshold.
		cooked += severity / 1000.0f;
		cooked = Mathf.Clamp(cooked, 0.0f, 1.0f);
	}

	public override string simpleEditorCombines(Item i){

		if (i.hasProperty("Player")){
			GameObject neckJoint = GameObject.Find("C:Jnt_Neck");
			simpleEditorCombineTarget = neckJoint;
			return "Eat";
		}

		return string.Empty;

	}

	public override void simpleEditorCombine(Item i){
		if (i.hasProperty("Player")){

			PlayerState.miscMilestone("eat");

			// The banana sound plays about 10% of the time; the rest splits evenly between closed
			// and open, roughly 45% each.
			if (UnityEngine.Random.Range(0, 100) < 10){
				Audio.playSound( "player_bananaeat_**", item.gameObject );
			}
			else if (UnityEngine.Random.Range(0, 100) < 50){
				Audio.playSound( "player_eat_closed_**", item.gameObject );
			}
			else {
				Audio.playSound( "player_eat_open_**", item.gameObject );
			}

			(Player.current.hunger.hunger) -= Player.current.hunger.capacity;

			item.destroy();

			if (PlayerState.playerState != null){
				PlayerState.playerState.weightTarget += 0.05f;
			}

			if (remains != string.Empty){
				// The remains item is placed two units to the right of the eaten item.
				Item result = Item.CreateItem(remains, 0.0f, 0.0f);
				if (result != null){
					result.transform.position = item.transform.position + Vector3.right*2.0f;
				}
			}

		}
	}

	public override bool canUse(){
		return true;
	}

	public override ToolTipLine tooltipLine(){
		if (cooked > 0.2f){
			return createToolTipLine("Cooked");
		}
		return null;
	}

	public override string useText(){
		if (! beingUsed()){
			return "右击使用";
		}
		else return "左击玩家进食";

	}

}
