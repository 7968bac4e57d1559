/*
 * Blends several weather presets into the scene's lighting whenever setTime runs. Night, morning
 * and afternoon amounts come from piecewise functions of the day fraction, whose boundaries
 * resetDayConstants adjusts per island. Cave and additional weather join the list when present.
 * Each lighting value is a weighted average of the weathers' outputs, which is then written to
 * lights, fog, skybox, bloom, god rays, colour correction, ocean materials and rain.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelLighting
{
	public static float brightness;

	public static Color fogColor;

	public static Color waterColor;

	public static float levelBrightness = 1f;

	public static float weatherBrightness = 1f;

	/// <summary>
	/// Phase boundaries as fractions of a day; night wraps past midnight, from nightStart to 1 and
	/// from 0 to nightEnd. resetDayConstants rewrites all but morningEnd and afternoonStart.
	/// </summary>
	public static float morningStart = 0.2f;

	public static float morningEnd = 0.35f;

	public static float afternoonStart = 0.83f;

	public static float afternoonEnd = 0.89f;

	public static float nightStart = 0.95f;

	public static float nightEnd = 0.1f;

	public static float bookLightIntensity;

	public static float caveLightIntensity;

	public static void update()
	{
		LevelWeatherController.update();
	}

	public static void setTime(float time)
	{
		// Only the morning weather is tested; night and afternoon are used whenever it exists.
		if (Level.current.morningWeather != null)
		{
			Level.current.nightWeather.amount = LevelLighting.getNightWeather(time);
			Level.current.morningWeather.amount = LevelLighting.getMorningWeather(time);
			Level.current.afternoonWeather.amount = LevelLighting.getAfternoonWeather(time);
		}
		// The order here matters: night is always weathers[0] when the day weathers exist, and the
		// skybox blend below reads weathers[0].
		List<LevelWeather> weatherList = new List<LevelWeather>();
		if (Level.current.morningWeather != null)
		{
			weatherList.Add(Level.current.nightWeather);
			weatherList.Add(Level.current.morningWeather);
			weatherList.Add(Level.current.afternoonWeather);
		}
		if (Level.current.caveWeather != null)
		{
			// A cave weather always enters the blend at full amount.
			Level.current.caveWeather.amount = 1f;
			weatherList.Add(Level.current.caveWeather);
		}
		if (Level.additionalWeather != null)
		{
			weatherList.Add(Level.additionalWeather);
		}
		LevelWeather[] weathers = weatherList.ToArray();
		LevelLighting.fogColor = new Color(0f, 0f, 0f, 1f);
		float frontlightIntensity = 0f;
		float backlightIntensity = 0f;
		float backlightY = 0f;
		float fogNear = 0f;
		float fogFar = 0f;
		float godRayAlpha = 0f;
		float tintR = 0f;
		float tintG = 0f;
		float bloomSpread = 0f;
		float bloomIntensity = 0f;
		float tintB = 0f;
		float playerLightIntensity = 0f;
		float windSpeed = 0f;
		float caveLight = 0f;
		bool lightningEnabled = false;
		float lightningIntensity = 0f;
		Color skyboxTint = Color.black;
		LevelLighting.waterColor = new Color(0f, 0f, 0f, 1f);
		// The phase functions never return less than 0.01, so with the day weathers present the
		// total stays above zero. With none of the weathers present the array is empty and
		// weathers[0] below throws.
		float totalAmount = 0f;
		for (int i = 0; i < weathers.Length; i++)
		{
			totalAmount += weathers[i].getAmount();
		}
		LevelLighting.bookLightIntensity = 0f;
		for (int i = 0; i < weathers.Length; i++)
		{
			weathers[i].update();
			// A weather's share is its getAmount over the first loop's total, e.g. night 0.01,
			// morning 1 and afternoon 0.01 give morning about 0.98 of every blended value.
			float weight = weathers[i].getAmount() / totalAmount;
			LevelWeather levelWeather = weathers[i];
			LevelLighting.fogColor += weathers[i].finalFog() * weight;
			LevelLighting.waterColor += weathers[i].finalWaterColor() * weight;
			skyboxTint += weathers[i].skyboxColor() * weight;
			frontlightIntensity += weathers[i].finalFrontlightIntensity() * weight;
			backlightIntensity += weathers[i].finalBacklightIntensity() * weight;
			backlightY += weathers[i].finalBacklightY() * weight;
			LevelLighting.bookLightIntensity += weathers[i].bookLightIntensity() * weight;
			fogNear += weathers[i].finalFogNear() * weight;
			fogFar += weathers[i].finalFogFar() * weight;
			godRayAlpha += weathers[i].godRayAlpha() * weight;
			bloomSpread += levelWeather.finalBloomSpread() * weight;
			bloomIntensity += levelWeather.finalBloomIntensity() * weight;
			playerLightIntensity += levelWeather.playerLightIntensity() * weight;
			windSpeed += levelWeather.windSpeed() * weight;
			tintR += levelWeather.finalTintr() * weight;
			tintG += levelWeather.finalTintg() * weight;
			tintB += levelWeather.finalTintb() * weight;
			caveLight += weathers[i].caveLightIntensity() * weight;
			// When several weathers enable lightning, the last one in list order sets the
			// intensity; intensity is not blended.
			if (weathers[i].lightningEnabled())
			{
				lightningEnabled = true;
				lightningIntensity = weathers[i].lightningIntensity();
			}
		}
		if (RenderSettings.skybox != null)
		{
			Material skybox = RenderSettings.skybox;
			skybox.SetColor("_Tint", skyboxTint);
			// Squaring weathers[0]'s amount gives, e.g., 0.5 -> 0.25, so the skybox only moves fully
			// to its second texture near full night (or whichever weather is first).
			skybox.SetFloat("_Blend", weathers[0].amount * weathers[0].amount);
			RenderSettings.skybox = skybox;
		}
		// A cave weather's own fog distances replace the blended ones.
		for (int i = 0; i < weathers.Length; i++)
		{
			if (weathers[i] is LevelWeatherCave)
			{
				fogNear = weathers[i].finalFogNear();
				fogFar = weathers[i].finalFogFar();
			}
		}
		GameObject backingLight = GameObjectTools.Find("BackingLight");
		GameObject forwardLight = GameObjectTools.Find("ForwardLight");
		// Without both lights, nothing below is applied, though the static fog and water colours
		// were already updated.
		if (backingLight == null || forwardLight == null)
		{
			return;
		}
		backingLight.light.intensity = backlightIntensity;
		forwardLight.light.intensity = frontlightIntensity;
		// A light at or below 0.05 intensity is switched off.
		backingLight.light.enabled = ((backlightIntensity > 0.05f) ? true : false);
		forwardLight.light.enabled = ((frontlightIntensity > 0.05f) ? true : false);
		Vector3 position = forwardLight.light.transform.position;
		// The forward light's height takes the blended backlight Y value.
		position.y = backlightY;
		forwardLight.light.transform.position = position;
		RenderSettings.fogColor = LevelLighting.fogColor;
		// Ambient light reuses the blended fog colour.
		RenderSettings.ambientLight = LevelLighting.fogColor;
		RenderSettings.fogStartDistance = fogNear;
		RenderSettings.fogEndDistance = fogFar;
		Player.current.lightLevel = playerLightIntensity;
		Level.current.windSpeed = windSpeed;
		if (RandomIsland.current != null)
		{
			// On a random island, blended wind is scaled by the island weather property's wind
			// factor.
			Level.current.windSpeed *= (RandomIsland.current.getProperty("Weather") as IslandPropertyWeather).wind;
		}
		BloomAndLensFlares bloomAndLensFlares = CachedAccess.inventoryCamera.GetComponent("BloomAndLensFlares") as BloomAndLensFlares;
		GameObject.Find("LightningLight").light.enabled = lightningEnabled;
		GameObject.Find("LightningLight").light.intensity = lightningIntensity;
		if (bloomAndLensFlares != null)
		{
			bloomAndLensFlares.bloomIntensity = bloomIntensity + CameraControl.current.extraBloomIntensity();
			bloomAndLensFlares.sepBlurSpread = bloomSpread;
		}
		foreach (GameObject godRay in Level.current.godRays)
		{
			Color color = godRay.renderer.material.GetColor("_TintColor");
			// Each god ray gets a gray tint with equal channels scaled from the blended alpha; its
			// own alpha channel is kept.
			color.r = godRayAlpha * 0.1764706f;
			color.g = color.r;
			color.b = color.g;
			godRay.renderer.material.SetColor("_TintColor", color);
		}
		ColorCorrection.current.setTint(tintR, tintG, tintB);
		for (int i = 1; i <= 3; i++)
		{
			// Up to three ocean objects, suffixed 1 to 3, are looked up by path; missing ones are
			// skipped.
			GameObject oceanWater = GameObjectTools.Find("OceanClose-water" + i + "/oceanclosewater");
			if (!(oceanWater == null))
			{
				Color oceanColor = LevelLighting.waterColor;
				if (Player.current.underWater() && GameConfig.reducedDetail)
				{
					// Underwater with reduced detail, the water colour's alpha is forced to 0.8.
					oceanColor.a = 0.8f;
				}
				oceanWater.renderer.sharedMaterial.color = oceanColor;
			}
		}
		if (Level.additionalWeather != null)
		{
			// Raindrops come only from the additional weather; with none, the cap is 0.
			RainDrop.maxDrops = Level.additionalWeather.getMaxRaindrops();
		}
		else
		{
			RainDrop.maxDrops = 0;
		}
	}

	public static void resetDayConstants()
	{
		// Without an island, the previous boundaries stay in effect.
		if (Island.current == null)
		{
			return;
		}
		LevelLighting.nightStart = 0.95f + Island.current.nightLengthShorten;
		// Caps nightStart at 1, e.g. a shortening of 0.1 gives 1.05 -> 1.
		while (LevelLighting.nightStart > 1f)
		{
			LevelLighting.nightStart = 1f;
		}
		// E.g. a shortening of 0.05 gives nightStart 1, nightEnd 0.05, afternoonEnd 0.94 and
		// morningStart 0.15.
		LevelLighting.nightEnd = 0.1f - Island.current.nightLengthShorten;
		LevelLighting.afternoonEnd = 0.89f + Island.current.nightLengthShorten;
		LevelLighting.morningStart = 0.2f - Island.current.nightLengthShorten;
	}

	public static float getMorningWeather(float time)
	{
		// Boundaries are refreshed on every call, so they follow the current island.
		LevelLighting.resetDayConstants();
		// Morning is full between morningStart and morningEnd, rises from nightEnd, and falls
		// toward afternoonStart.
		if (time >= LevelLighting.morningStart && time <= LevelLighting.morningEnd)
		{
			return 1f;
		}
		if (time > LevelLighting.nightEnd && time < LevelLighting.morningStart)
		{
			return Interpolation.fromToLock(LevelLighting.nightEnd, LevelLighting.morningStart, time);
		}
		if (time > LevelLighting.morningEnd && time < LevelLighting.afternoonStart)
		{
			return 1f - Interpolation.fromToLock(LevelLighting.morningEnd, LevelLighting.afternoonStart, time);
		}
		return 0.01f;
	}

	public static float getAfternoonWeather(float time)
	{
		LevelLighting.resetDayConstants();
		if (time >= LevelLighting.afternoonStart && time <= LevelLighting.afternoonEnd)
		{
			return 1f;
		}
		if (time > LevelLighting.morningEnd && time < LevelLighting.afternoonStart)
		{
			return Interpolation.fromToLock(LevelLighting.morningEnd, LevelLighting.afternoonStart, time);
		}
		if (time > LevelLighting.afternoonEnd && time < LevelLighting.nightStart)
		{
			return 1f - Interpolation.fromToLock(LevelLighting.afternoonEnd, LevelLighting.nightStart, time);
		}
		return 0.01f;
	}

	public static float getNightWeather(float time)
	{
		LevelLighting.resetDayConstants();
		// An OR is needed because full night wraps past midnight; with defaults, 0.97 and 0.05
		// both give 1.
		if (time >= LevelLighting.nightStart || time <= LevelLighting.nightEnd)
		{
			return 1f;
		}
		if (time > LevelLighting.afternoonEnd && time < LevelLighting.nightStart)
		{
			return Interpolation.fromToLock(LevelLighting.afternoonEnd, LevelLighting.nightStart, time);
		}
		if (time > LevelLighting.nightEnd && time < LevelLighting.morningStart)
		{
			return 1f - Interpolation.fromToLock(LevelLighting.nightEnd, LevelLighting.morningStart, time);
		}
		return 0.01f;
	}

	public static float getWeatherAmount(float time, float offset)
	{
		// The shifted time is wrapped into 0 to 1. The first third falls from 1 and the last third
		// rises to 1; e.g. time 0.2 with offset 0.1 gives 0.7, and time 0.95 with offset 0 gives
		// 0.85.
		time -= offset;
		while (time < 0f)
		{
			time += 1f;
		}
		while (time > 1f)
		{
			time -= 1f;
		}
		if (time < 1f / 3f)
		{
			return 1f - time * 3f;
		}
		if (time > 0.6666666f)
		{
			float distanceFromOffset = 1f - time;
			return 1f - distanceFromOffset * 3f;
		}
		return 0f;
	}

	public static void updateWeather()
	{
	}

	public static float inter(float a, float b, float prog)
	{
		// prog 1 returns a and prog 0 returns b; e.g. prog 0.25 gives 0.25a + 0.75b.
		return a * prog + b * (1f - prog);
	}

	public static void setWeather(string weather)
	{
	}
}
