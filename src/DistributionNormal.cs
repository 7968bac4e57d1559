/*
 * Turns a uniform fraction into a bell-shaped value near center by numerically inverting a normal
 * CDF.
 */
using UnityEngine;

public class DistributionNormal : Distribution {

	public float center = 0.5f;
	
	public static void test () {
		float test = 0;
		for (int i = 0; i < 10000; i ++) {
			DistributionNormal dist = new DistributionNormal ();
			dist.center = 1;
			test += dist.resolve (Random.Range (0f, 1f));
		}
		Debug.Log (test);
	}

	public override float resolve (float input) {
		// base 0.5
		// 0.5 = 0
		// 0.2 = -0.3
		input += center - 0.5f;
		float step = 0.05f;
		float step_step = 0.001f;
		// A coarse pass in 0.05 steps finds the first f where phi(f) exceeds the target, then the
		// previous step is rescanned in 0.001 steps; a target of 0.5 with center 0.5 gives about
		// 0.501.
		for (float f = 0; f <= 1; f += step) {
			if (phi (f) > input) {
				for (float q = 0; q <= step; q += step_step) {
					if (phi (f - step + q) > input) {
						return (f - step + q);
					}
				}
			}
		}
		// Reached when no phi value exceeds the target, for example any input above 0.5 once
		// center 1 has added 0.5.
		return 1;
	}

	public static float phi (float x)
	{
		// Maps 0..1 onto -4..4, so phi is the standard normal CDF over four deviations either side
		// of 0.5.
		x = (x - 0.5f) * 8f;
		// constants
	    float a1 =  0.254829592f; 
	    float a2 = -0.284496736f; 
	    float a3 =  1.421413741f; 
	    float a4 = -1.453152027f; 
	    float a5 =  1.061405429f; 
	    float p  =  0.3275911f;

	    // Save the sign of x
	    int sign = 1;
	    if (x < 0)
	        sign = -1;
	    x = Mathf.Abs (x) / Mathf.Sqrt (2);

	    // A&S formula 7.1.26
	    float t = 1.0f / (1.0f + p * x);
	    float y = 1.0f - (((((a5 * t + a4) * t) + a3) * t + a2) * t + a1) * t * Mathf.Exp (-x * x);

	    return 0.5f * (1.0f + sign * y);
	}
}
