/*
 * Plays the rustle sound when the player crosses the 2-unit radius in either direction, at most
 * once per 50 updates; a crossing during that cooldown is still recorded, without sound.
 */
using UnityEngine;

public class ItemPropertyRustle : ItemProperty
{
	public bool lastClose;

	public int lastRustle = 0;

	public string rustleSound = "leaves_rustle_**";

	public ItemPropertyRustle()
	{

	}

	public override void update()
	{
		lastRustle++;
		bool close = item.distanceToPlayer() < 2f;
		if (lastClose != close)
		{
			if (lastRustle > 50)
			{
				Audio.playSound(rustleSound, item.gameObject);
				lastRustle = 0;
			}
			lastClose = close;
		}
	}
}
