/*
 * Counts weather ticks each update and, once they pass the switch time, picks new weather by
 * weights. It uses the island's weather weights when an island is loaded and fixed defaults
 * otherwise. An additional weather, when set, supplies both the tick count and the switch time.
 */
using System;
using UnityEngine;

public class LevelWeatherController {
	public static int ticks;
	public static int nextSwitch = 500;
	public static void update() {
		if (GameConfig.shootingVideo) {
			return;
		}
		if (GameConfig.pauseTimeWeather) {
			return;
		}
		// Ticks advance by the rounded updating speed, so a speed of 1.6 adds 2.
		ticks += (int)Mathf.Round(Level.current.currentUpdatingSpeed);
		if (Level.additionalWeather != null) {
			nextSwitch = Level.additionalWeather.switchTime;
			ticks = Level.additionalWeather.ticks;
		}
		if (ticks > nextSwitch) {
			doSwitch();
		}
	}
	public static void doSwitch() {
		ticks = 0;
		// The int overload excludes its upper bound, so the next switch falls in 1500..24999
		// ticks, and that length also goes to the new weather.
		nextSwitch = UnityEngine.Random.Range(1500, 25000);
		float[] probas = new float[] { 7, 2, 1, 0.5f };
		if (RandomIsland.current != null) {
			probas = (RandomIsland.current.getProperty("Weather") as IslandPropertyWeather).getWeatherProbabilities();
		}
		// Index 0 clears the weather, and indexes 1 to 3 start rain, stormy weather or hail.
		int picked = Probability.pickStackedProbability(probas);
		switch (picked) {
		case 0:
			Level.current.setWeather(null, 0);
			break;
		case 1:
			Level.current.setWeather(new LevelWeatherRain(), nextSwitch);
			break;
		case 2:
			Level.current.setWeather(new LevelWeatherStormy(), nextSwitch);
			break;
		case 3:
			Level.current.setWeather(new LevelWeatherHail(), nextSwitch);
			break;
		}
	}
}
