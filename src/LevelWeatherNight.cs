/*
 * Night weather overrides the base lighting with a dark blue fog, dim back and front lights, a
 * negative god-ray alpha, a tint of 0.6 red and 1.1 blue, and the "BackgroundNight" background.
 * Cave light is 0 instead of 30 times the backlight, and the book and player lights are turned on.
 * Where GameConfig.newLevels() is checked, it picks the brighter back and front lights. Its
 * lighting profile key is "Night".
 */
using UnityEngine;

public class LevelWeatherNight : LevelWeather
{
    public override float godRayAlpha()
    {
        return -4f;
    }

    public override float fogNear()
    {
        if (GameConfig.newLevels())
        {
            return -800f;
        }

        return -800f;
    }

    public override float fogFar()
    {
        if (GameConfig.newLevels())
        {
            return 350f;
        }

        return 350f;
    }

    public override Color getWaterColor()
    {
        return new Color(0.65f, 0.89f, 0.95f, 1f);
    }

    /// <summary>
    /// For example, with newLevels the backlight is 0.5, and a profile multiplier of 2 in
    /// finalBacklightIntensity gives 1.
    /// </summary>
    public override float backlightIntensity()
    {
        if (GameConfig.newLevels())
        {
            return 0.5f;
        }

        return 0.3f;
    }

    public override float bookLightIntensity()
    {
        return 1f;
    }

    public override float frontlightIntensity()
    {
        if (GameConfig.newLevels())
        {
            return 0.3f;
        }

        return 0.1f;
    }

    public override float backlightY()
    {
        return 91f;
    }

    public override float getBloomIntensity()
    {
        return 0.8f;
    }

    public override Color getFog()
    {
        return new Color(0f, 0f, 0.05f, 1f);
    }

    public override float getBrightness()
    {
        return 0.1f;
    }

    public override float caveLightIntensity()
    {
        return 0f;
    }

    public override string getBackground()
    {
        return "BackgroundNight";
    }

    public override Color skyboxColor()
    {
        return new Color(0.5f, 0.55f, 0.63f, 1f);
    }

    public override float playerLightIntensity()
    {
        return 0.5f;
    }

    public override float tintb()
    {
        return 1.1f;
    }

    public override float tintr()
    {
        return 0.6f;
    }
}
