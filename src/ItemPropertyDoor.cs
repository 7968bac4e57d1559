/*
 * Swings a door by moving openProgress 0.05 per tick toward open or shut, clamped to 0..1, and
 * scrubbing the open animation to that time, so a full swing takes 20 ticks.
 */
using UnityEngine;

public class ItemPropertyDoor : ItemProperty
{
	public float openProgress;
	public bool openFromClick;
	
	public int openDirection = -1;
	
	public ItemPropertyDoor()
	{
	}
	
	public override void update()
	{
		if (shouldBeOpen())
			openProgress += 0.05f;
		else
			openProgress -= 0.05f;
		
		openProgress = Mathf.Clamp(openProgress, 0, 1);
		
		// The side is picked only when fully shut, so it stays fixed mid-swing; a player right of
		// the door gives -1 and "open-left".
		if (openProgress == 0)
			openDirection = Player.current.transform.position.x > item.transform.position.x ? -1 : 1;
		
		string animationName = "open-right";
		if (openDirection == -1)
			animationName = "open-left";
		
		item.gameObject.animation[animationName].time = openProgress;
		item.gameObject.animation.Play(animationName);
	}
	
	public bool shouldBeOpen ()
	{
		if (item.inInventory())
			return false;
		
		if (item.definition.kinematic == false)
			return false;
		
		if (item.distanceToPlayer() < 5)
			return true;
		
		return openFromClick;
	}
}
