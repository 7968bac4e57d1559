using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static lighting state for the current level. Time of day is a fraction of a day in 0..1, and the
/// phase boundaries below are reset from the island's night-length shortening on every weather
/// query.
/// </summary>
public class LevelLighting
{
	public static float brightness;

	public static Color fogColor;

	public static Color waterColor;

	public static float levelBrightness = 1f;

	public static float weatherBrightness = 1f;

	public static float morningStart = 0.2f;

	public static float morningEnd = 0.35f;

	public static float afternoonStart = 0.83f;

	public static float afternoonEnd = 0.89f;

	public static float nightStart = 0.95f;

	/// <summary>
	/// nightEnd is smaller than nightStart because night wraps past 1 back to 0, so night covers
	/// time &gt;= nightStart or time &lt;= nightEnd.
	/// </summary>
	public static float nightEnd = 0.1f;

	public static float bookLightIntensity;

	public static float caveLightIntensity;

	public static void update()
	{
		LevelWeatherController.update();
	}

	/// <summary>
	/// Blends every active weather by its share of the total amount. Morning, afternoon and night
	/// are only weighted when morningWeather exists, the cave weather always weighs 1, and
	/// additional weather is added on top.
	/// </summary>
	public static void setTime(float time)
	{
		// Only morningWeather is null-checked, so a level that has it must also have nightWeather
		// and afternoonWeather.
		if (Level.current.morningWeather != null)
		{
			float time2 = time;
			Level.current.nightWeather.amount = LevelLighting.getNightWeather(time2);
			Level.current.morningWeather.amount = LevelLighting.getMorningWeather(time2);
			Level.current.afternoonWeather.amount = LevelLighting.getAfternoonWeather(time2);
		}
		// The order here matters: night is always array[0] when the day weathers exist, and the
		// skybox blend below reads array[0].
		List<LevelWeather> list = new List<LevelWeather>();
		if (Level.current.morningWeather != null)
		{
			list.Add(Level.current.nightWeather);
			list.Add(Level.current.morningWeather);
			list.Add(Level.current.afternoonWeather);
		}
		if (Level.current.caveWeather != null)
		{
			Level.current.caveWeather.amount = 1f;
			list.Add(Level.current.caveWeather);
		}
		if (Level.additionalWeather != null)
		{
			list.Add(Level.additionalWeather);
		}
		LevelWeather[] array = list.ToArray();
		LevelLighting.fogColor = new Color(0f, 0f, 0f, 1f);
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		float num9 = 0f;
		float num10 = 0f;
		float num11 = 0f;
		float num12 = 0f;
		float num13 = 0f;
		float num14 = 0f;
		bool flag = false;
		float num16 = 0f;
		Color black = Color.black;
		LevelLighting.waterColor = new Color(0f, 0f, 0f, 1f);
		// The phase functions never return less than 0.01, so with the day weathers present the
		// total stays above zero. With none of the weathers present the array is empty and
		// array[0] below throws.
		float num17 = 0f;
		for (int i = 0; i < array.Length; i++)
		{
			num17 += array[i].getAmount();
		}
		LevelLighting.bookLightIntensity = 0f;
		for (int i = 0; i < array.Length; i++)
		{
			array[i].update();
			// Normalised weight, e.g. night 1, morning 0.01, afternoon 0.01 and cave 1 give a
			// total of 2.02, so night and cave weigh about 0.495 each.
			float num18 = array[i].getAmount() / num17;
			LevelWeather levelWeather = array[i];
			LevelLighting.fogColor += array[i].finalFog() * num18;
			LevelLighting.waterColor += array[i].finalWaterColor() * num18;
			black += array[i].skyboxColor() * num18;
			num += array[i].finalFrontlightIntensity() * num18;
			num2 += array[i].finalBacklightIntensity() * num18;
			num3 += array[i].finalBacklightY() * num18;
			LevelLighting.bookLightIntensity += array[i].bookLightIntensity() * num18;
			num4 += array[i].finalFogNear() * num18;
			num5 += array[i].finalFogFar() * num18;
			num6 += array[i].godRayAlpha() * num18;
			num9 += levelWeather.finalBloomSpread() * num18;
			num10 += levelWeather.finalBloomIntensity() * num18;
			num12 += levelWeather.playerLightIntensity() * num18;
			num13 += levelWeather.windSpeed() * num18;
			num7 += levelWeather.finalTintr() * num18;
			num8 += levelWeather.finalTintg() * num18;
			num11 += levelWeather.finalTintb() * num18;
			num14 += array[i].caveLightIntensity() * num18;
			// If several weathers have lightning, the last one in the list sets the intensity, and
			// it is not scaled by its weight.
			if (array[i].lightningEnabled())
			{
				flag = true;
				num16 = array[i].lightningIntensity();
			}
		}
		if (RenderSettings.skybox != null)
		{
			Material skybox = RenderSettings.skybox;
			skybox.SetColor("_Tint", black);
			// Squaring array[0]'s amount gives, e.g., 0.5 -> 0.25, so the skybox only moves fully
			// to its second texture near full night (or whichever weather is first).
			skybox.SetFloat("_Blend", array[0].amount * array[0].amount);
			RenderSettings.skybox = skybox;
		}
		// Cave fog distances replace the blended values outright, so entering a cave does not fade
		// the fog range.
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] is LevelWeatherCave)
			{
				num4 = array[i].finalFogNear();
				num5 = array[i].finalFogFar();
			}
		}
		GameObject gameObject = GameObjectTools.Find("BackingLight");
		GameObject gameObject2 = GameObjectTools.Find("ForwardLight");
		// Without both directional lights nothing after this point is applied: not fog, wind,
		// bloom, water or rain.
		if (gameObject == null || gameObject2 == null)
		{
			return;
		}
		gameObject.light.intensity = num2;
		gameObject2.light.intensity = num;
		// Lights below 0.05 are switched off rather than left at a near-zero intensity.
		gameObject.light.enabled = ((num2 > 0.05f) ? true : false);
		gameObject2.light.enabled = ((num > 0.05f) ? true : false);
		Vector3 position = gameObject2.light.transform.position;
		position.y = num3;
		gameObject2.light.transform.position = position;
		RenderSettings.fogColor = LevelLighting.fogColor;
		RenderSettings.ambientLight = LevelLighting.fogColor;
		RenderSettings.fogStartDistance = num4;
		RenderSettings.fogEndDistance = num5;
		Player.current.lightLevel = num12;
		Level.current.windSpeed = num13;
		if (RandomIsland.current != null)
		{
			// On random islands the blended wind is scaled by the island's weather property. This
			// assumes the "Weather" property exists and is an IslandPropertyWeather.
			Level.current.windSpeed *= (RandomIsland.current.getProperty("Weather") as IslandPropertyWeather).wind;
		}
		BloomAndLensFlares bloomAndLensFlares = CachedAccess.inventoryCamera.GetComponent("BloomAndLensFlares") as BloomAndLensFlares;
		GameObject.Find("LightningLight").light.enabled = flag;
		GameObject.Find("LightningLight").light.intensity = num16;
		if (bloomAndLensFlares != null)
		{
			bloomAndLensFlares.bloomIntensity = num10 + CameraControl.current.extraBloomIntensity();
			bloomAndLensFlares.sepBlurSpread = num9;
		}
		foreach (GameObject current in Level.current.godRays)
		{
			Color color = current.renderer.material.GetColor("_TintColor");
			// God ray tint is grey, with the blended alpha scaled by 0.1764706 into r, g and b.
			color.r = num6 * 0.1764706f;
			color.g = color.r;
			color.b = color.g;
			current.renderer.material.SetColor("_TintColor", color);
		}
		ColorCorrection.current.setTint(num7, num8, num11);
		for (int i = 1; i <= 3; i++)
		{
			GameObject gameObject3 = GameObjectTools.Find("OceanClose-water" + i + "/oceanclosewater");
			if (!(gameObject3 == null))
			{
				Color color2 = LevelLighting.waterColor;
				if (Player.current.underWater() && GameConfig.reducedDetail)
				{
					color2.a = 0.8f;
				}
				gameObject3.renderer.sharedMaterial.color = color2;
			}
		}
		if (Level.additionalWeather != null)
		{
			RainDrop.maxDrops = Level.additionalWeather.getMaxRaindrops();
		}
		else
		{
			RainDrop.maxDrops = 0;
		}
	}

	/// <summary>
	/// Recomputes the boundaries from fixed defaults each call, so the shortening never
	/// accumulates. A larger shortening widens night at both ends and lengthens afternoon, but it
	/// does not move morningEnd or afternoonStart.
	/// </summary>
	public static void resetDayConstants()
	{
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
		LevelLighting.nightEnd = 0.1f - Island.current.nightLengthShorten;
		LevelLighting.afternoonEnd = 0.89f + Island.current.nightLengthShorten;
		LevelLighting.morningStart = 0.2f - Island.current.nightLengthShorten;
	}

	public static float getMorningWeather(float time)
	{
		LevelLighting.resetDayConstants();
		if (time >= LevelLighting.morningStart && time <= LevelLighting.morningEnd)
		{
			return 1f;
		}
		if (time > LevelLighting.nightEnd && time < LevelLighting.morningStart)
		{
			// Ramps from 0 at nightEnd to 1 at morningStart, e.g. time 0.15 with defaults gives
			// (0.15-0.1)/0.1 = 0.5.
			return Interpolation.fromToLock(LevelLighting.nightEnd, LevelLighting.morningStart, time);
		}
		if (time > LevelLighting.morningEnd && time < LevelLighting.afternoonStart)
		{
			return 1f - Interpolation.fromToLock(LevelLighting.morningEnd, LevelLighting.afternoonStart, time);
		}
		// Outside its phase a weather keeps 0.01 instead of 0, which keeps the total weight in
		// setTime above zero.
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

	/// <summary>
	/// Triangle weight around an offset on the day circle: 1 at the offset, falling linearly to 0 a
	/// third of a day either side. E.g. time 0.1 with offset 0 gives 0.7, and time 0.9 gives 0.7.
	/// </summary>
	public static float getWeatherAmount(float time, float offset)
	{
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
			float num = 1f - time;
			return 1f - num * 3f;
		}
		return 0f;
	}

	public static void updateWeather()
	{
	}

	/// <summary>
	/// prog 1 returns a and prog 0 returns b, which is the reverse of the usual lerp argument
	/// order.
	/// </summary>
	public static float inter(float a, float b, float prog)
	{
		return a * prog + b * (1f - prog);
	}

	public static void setWeather(string weather)
	{
	}
}
