/*
 * Climbable ladder whose hang distance is a fixed 5 units.
 */
using UnityEngine;

public class ItemPropertyLadder : ItemPropertyClimbable {

	public ItemPropertyLadder()
	{
	}

	public override void update ()
	{
		base.update();
	}

	public override float hangDistance()
	{
		return 5;
	}
}
