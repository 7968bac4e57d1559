/*
 * Rolls an island's wind strength and rain, storm and hail weights from its seed string plus a
 * per-field suffix, hands the weights to the level weather picker, and labels the wind band for
 * text.
 */
using UnityEngine;

public class IslandPropertyWeather : IslandProperty {
	public float wind;
	public float rain;
	public float storm;
	public float hail;
	public override void init() {
		string seed = RandomIsland.current.jenkinsSeed;
		wind = Tools.jenkinsFloat(seed + "_wind", 0, 2);
		// Squaring maps the 0..2 roll onto 0..4 and favours calm; a roll of 1.5 gives 2.25, which
		// text reports in its top band.
		wind = wind * wind;
		if (RandomIslandOverride.enabled == true && RandomIslandOverride.wind > 0) {
			wind = RandomIslandOverride.wind;
		}
		hail = Tools.jenkinsFloat(seed + "_hail", 0, 1);
		// Each weight adds the one below it, so rain >= storm >= hail, while the clear slot stays
		// fixed at 3.
		storm = Tools.jenkinsFloat(seed + "_storm", 0, 1) + hail;
		rain = Tools.jenkinsFloat(seed + "_rain", 0, 1) + storm;
	}
	
	public float[] getWeatherProbabilities() {
		float[] outters = new float[4];
		outters[0] = 3;
		outters[1] = rain;
		outters[2] = storm;
		outters[3] = hail;
		return outters;
	}
	
	public override string text() {
		string b = string.Empty;
		if (wind > 2) {
			b += "巨风";
		} else if (wind > 1) {
			b += "大风";
		} else if (wind > 0.5f) {
			b += "微风";
		}
		return "岛屿有" + b;
	}
	
	public override float chance() {
		return 100;
	}}
