/*
 * Chooses the item's animation each update: a side-specific disturb clip while the player's feet
 * touch it, a windy clip above 0.05 wind speed, otherwise idle.
 */
using UnityEngine;

public class ItemPropertyAmbientWorld : ItemProperty
{
	public int playerCollided;

	public int playerCollidedDirection;

	public ItemPropertyAmbientWorld()
	{
		
	}
	
	public override void update()
	{
		if (collidingWithPlayerFeet())
		{
			if (playerCollidedDirection == -1)
			{
				item.gameObject.animation.CrossFade("disturbleft");
			}
			else
			{
				item.gameObject.animation.CrossFade("disturbright");
			}
		}
		else if (Level.current.windSpeed > 0.05f)
		{
			item.gameObject.animation.CrossFade("windy");
		}
		else
		{
			item.gameObject.animation.CrossFade("idle");
		}
		// Sampled only while not touching, so the disturb clip keeps the side the player
		// approached from: -1 when the player was to the left of the item.
		if (!collidingWithPlayerFeet())
		{
			playerCollidedDirection = Player.current.transform.position.x < item.transform.position.x ? -1 : 1;
		}
	}
}
