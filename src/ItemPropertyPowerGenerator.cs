using UnityEngine;

/// <summary>
/// Power is the absolute z spin, capped at 4, and counts only with a ConstructionJoint.
/// currentPower returns a smoothed average.
/// </summary>
public class ItemPropertyPowerGenerator : ItemProperty {

	public	float averagePower;
	public	float _currentPower;

	public ItemPropertyPowerGenerator()
	{
		
	}

	public override void update ()
	{
		if (item.rigidbody == null) {
			averagePower = 0;
			return;
		}

		// Angular velocity is centered at (0,0), except for when we are rotating.
		float p = item.rigidbody.angularVelocity.z;

		// Drop negatives.
		float power = Mathf.Abs(p);

		// Not connected to cog wheel or windmill.
		if (item.hasProperty("ConstructionJoint") == false) {
			power = 0;
		}

		// Max of four.
		if (power > 4) {
			power = 4;
		}

		_currentPower = power;

		Audio.setSoundPlaying("generator_hum_**", item.gameObject, true, _currentPower / 4);

		// Exponential average with about a 100-tick time constant. Spinning steadily at 4 from
		// rest gives about 2.5 after 100 ticks.
		averagePower = averagePower * 0.99f + power * 0.01f;
	}

	public float currentPower()
	{
		return averagePower;
	}

}
