/*
 * Defines weather presets as subclasses that override LevelWeather or LevelWeatherAdditional
 * getters with fixed fog, light, tint, bloom, brightness, sky, water and background values.
 * Several getters branch on GameConfig.newLevels() and return another value in that mode. Rain,
 * stormy and hail report raining, set a rain amount and an object frequency read from GameConfig,
 * and extend update to spawn precipitation after base.update(); stormy also updates lightning.
 * Morning, afternoon and cave derive directly from LevelWeather and do not override update.
 */
using System;
using UnityEngine;

/// <summary>
/// Under newLevels, morning fog starts at -500 and the backlight outweighs the frontlight (0.8
/// against 0.3), which reverses the 0.3 / 0.5 split used otherwise.
/// </summary>
public class LevelWeatherMorning:LevelWeather {
    public override float fogNear() {
        if(GameConfig.newLevels()) {
            return -500;
        }
        return 0;
    }

    public override float getBloomIntensity() {
        return 1f;
    }

    public override Color skyboxColor() {
        return new Color(0.45f,0.65f,1f);
    }

    public override Color getWaterColor() {
        return new Color(0.65f,0.89f,0.95f);
    }

    public override float fogFar() {
        if(GameConfig.newLevels()) {
            return 1200;
        }
        return 1250;
    }

    public override float backlightIntensity() {
        if(GameConfig.newLevels()) {
            return 0.8f;
        }
        return 0.3f;
    }

    public override float frontlightIntensity() {
        if(GameConfig.newLevels()) {
            return 0.3f;
        }
        return 0.5f;
    }

    public override float backlightY() {
        return 170;
    }

    public override Color getFog() {
        return new Color(0.2f,0.6f,0.8f);
    }

    public override float getBrightness() {
        return 1f;
    }

    public override float playerLightIntensity() {
        return 1.1f;
    }

    public override string getBackground() {
        return "BackgroundMorning";
    }
}

/// <summary>
/// Afternoon has an orange sky, low brightness 0.2 and the nearest fog far distance of the three
/// LevelWeather presets here. newLevels changes only fogNear, backlight, fog colour and bloom.
/// </summary>
public class LevelWeatherAfternoon:LevelWeather {
    public override float fogNear() {
        if(GameConfig.newLevels()) {
            return -550;
        }
        return 55;
    }

    public override float fogFar() {
        return 900f;
    }

    public override float backlightIntensity() {
        if(GameConfig.newLevels()) {
            return 0.9f;
        }
        return 1f;
    }

    public override float frontlightIntensity() {
        // Both branches return 0.1, so frontlight is the same in either mode.
        if(GameConfig.newLevels()) {
            return 0.1f;
        }
        return 0.1f;
    }

    public override float backlightY() {
        return 108;
    }

    public override Color skyboxColor() {
        return new Color(0.9f,0.6f,0.35f);
    }

    public override Color getFog() {
        if(GameConfig.newLevels()) {
            return new Color(0.7f,0.53f,0.2f);
        }
        return new Color(0.9f,0.53f,0f);
    }

    public override Color getWaterColor() {
        return new Color(0.82f,0.72f,0.58f);
    }

    public override float getBrightness() {
        return 0.2f;
    }

    public override string getBackground() {
        return "BackgroundAfternoon";
    }

    public override float getBloomIntensity() {
        if(GameConfig.newLevels()) {
            return 1f;
        }
        return 1.5f;
    }

    /// <summary>
    /// Only the red tint is raised, to 1.2; green and blue keep the LevelWeather values.
    /// </summary>
    public override float tintr() {
        return 1.2f;
    }
}

/// <summary>
/// Rain uses dark grey fog, zero red and blue tint with green at 0.2, wind 1 and a rain amount of
/// 0.5. Its object frequency comes from the rain setting, while stormy and hail use the storm
/// setting.
/// </summary>
public class LevelWeatherRain:LevelWeatherAdditional {
    public override Color getFog() {
        return new Color(0.1f,0.1f,0.1f);
    }

    public override float windSpeed() {
        return 1f;
    }

    public override float tintg() {
        return 0.2f;
    }

    public override float tintb() {
        return 0;
    }

    public override float tintr() {
        return 0;
    }

    public override float fogNear() {
        if(GameConfig.newLevels()) {
            return -400;
        }
        return 0;
    }

    public override float getBloomIntensity() {
        return 2.3f;
    }

    public override float fogFar() {
        return 150;
    }

    public override float getBrightness() {
        return 1f;
    }

    public override float frontlightIntensity() {
        return 0.7f;
    }

    public override float backlightIntensity() {
        return 0.3f;
    }

    public override string getBackground() {
        return "BackgroundRain";
    }

    public override bool raining() {
        return true;
    }

    public override float stormObjectFrequency() {
        // The frequency is read from GameConfig on each call, so changing that setting takes
        // effect without recreating the weather.
        return GameConfig.detailRainObjectFrequency;
    }

    public override float getRainAmount() {
        return 0.5f;
    }

    /// <summary>
    /// base.update() runs first, then the rain ambience and a rain spawn happen on every update.
    /// </summary>
    public override void update() {
        base.update();
        createAmbiences("rain");
        spawnRain();
    }
}

/// <summary>
/// Stormy keeps fogNear -500 and fogFar 10 in both modes. It has the darkest brightness of the
/// precipitation presets, 0.25, and double wind at 2.
/// </summary>
public class LevelWeatherStormy:LevelWeatherAdditional {
    public override Color getFog() {
        return new Color(0.1f,0.1f,0.1f);
    }

    public override float windSpeed() {
        return 2f;
    }

    public override float tintg() {
        return 0.2f;
    }

    public override float tintb() {
        return 0.1f;
    }

    public override float tintr() {
        return 0;
    }

    public override float getBloomIntensity() {
        return 2.3f;
    }

    public override float getBrightness() {
        return 0.25f;
    }

    public override string getBackground() {
        return "BackgroundStorm";
    }

    public override bool raining() {
        return true;
    }

    public override float getRainAmount() {
        return 0.8f;
    }

    public override float fogNear() {
        return -500f;
    }

    public override float fogFar() {
        return 10f;
    }

    public override float stormObjectFrequency() {
        return GameConfig.detailStormObjectFrequency;
    }

    /// <summary>
    /// Stormy is the only preset here that calls updateLightning, and it does so before the
    /// ambience and rain spawn.
    /// </summary>
    public override void update() {
        base.update();
        updateLightning();
        createAmbiences("storm");
        spawnRain();
    }

    public override string progressText() {
        return "暴风雨要来了";
    }
}

/// <summary>
/// Cave lighting uses negative front and back light of -10, black fog, brightness 0 and cave light
/// 0, leaving player light 1 and book light 3. It reuses the morning background and water colour.
/// </summary>
public class LevelWeatherCave:LevelWeather {
    public override float fogNear() {
        if(GameConfig.newLevels()) {
            return -950;
        }
        return 15;
    }

    public override Color getWaterColor() {
        return new Color(0.65f,0.89f,0.95f);
    }

    public override float fogFar() {
        return 820;
    }

    public override float bookLightIntensity() {
        return 3f;
    }

    public override float backlightIntensity() {
        return -10;
    }

    public override float tintg() {
        return 1.3f;
    }

    public override float tintr() {
        return 1f;
    }

    public override float tintb() {
        return 1.4f;
    }

    public override float frontlightIntensity() {
        return -10;
    }

    public override float backlightY() {
        return 170;
    }

    public override Color getFog() {
        return new Color(0,0,0);
    }

    public override float getBrightness() {
        return 0;
    }

    public override float playerLightIntensity() {
        return 1;
    }

    public override float caveLightIntensity() {
        return 0;
    }

    public override string getBackground() {
        return "BackgroundMorning";
    }

    public override float getGodrayBrightness() {
        return 1;
    }
}

/// <summary>
/// Hail shares rain's fog colour, tint, wind, bloom and light values. It differs with fogNear -600
/// under newLevels, fogFar 50, rain amount 1, the storm background, the storm object frequency and
/// a hail ambience.
/// </summary>
public class LevelWeatherHail:LevelWeatherAdditional {
    public override Color getFog() {
        return new Color(0.1f,0.1f,0.1f);
    }

    public override float windSpeed() {
        return 1f;
    }

    public override float tintg() {
        return 0.2f;
    }

    public override float tintb() {
        return 0;
    }

    public override float tintr() {
        return 0;
    }

    public override float fogNear() {
        if(GameConfig.newLevels()) {
            return -600;
        }
        return 0;
    }

    public override float getBloomIntensity() {
        return 2.3f;
    }

    public override float fogFar() {
        return 50;
    }

    public override float getBrightness() {
        return 1f;
    }

    public override float frontlightIntensity() {
        return 0.7f;
    }

    public override float backlightIntensity() {
        return 0.3f;
    }

    public override string getBackground() {
        return "BackgroundStorm";
    }

    public override bool raining() {
        return true;
    }

    public override float getRainAmount() {
        return 1f;
    }

    public override float stormObjectFrequency() {
        return GameConfig.detailStormObjectFrequency;
    }

    public override void update() {
        base.update();
        createAmbiences("hail");
        // Random.Range with ints excludes the maximum, so values 0..2 out of 0..9 spawn hail in
        // about 3 of 10 updates and rain in the rest.
        if(UnityEngine.Random.Range(0,10) < 3) {
            spawnHail();
        } else {
            spawnRain();
        }
    }

    public override string progressText() {
        return "开始下冰雹";
    }
}
