/*
 * Adds wind force scaled by the sine of the sail's z rotation, only when that sine is positive,
 * and sets the blowing sound volume from speed.
 */
using UnityEngine;

public class ItemPropertySail : ItemProperty {

	public ItemPropertySail()
	{

	}

	public override void update ()
	{
		float z = item.transform.eulerAngles.z;
		float modifier = Mathf.Sin(z / 180 * (float)Mathf.PI);

		if (GameConfig.shootingVideo) {
			Level.current.windSpeed = 2f;
		}

		if (modifier > 0) {
			Level.current.addWindForce(item._rigidbody, item.definition.windModifier * modifier * 6, 1);
		}

		float v = item.lastVelocity.magnitude;
		// Speed 2.5 gives volume 0.5; 5 or more gives full volume.
		v = Interpolation.clamp(v / 5, 0, 1);
		Audio.setSoundPlaying("sail_blow_**", item.gameObject, true, v);
	}
}
