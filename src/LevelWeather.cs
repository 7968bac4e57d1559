/*
 * Base weather state whose virtual methods supply default lighting, fog, bloom, tint, water colour
 * and background, which subclasses override. Each final method takes such a value and, when a
 * lighting profile exists, scales or offsets it by that profile. A profile exists only for a
 * random island in the "random" game context, and it is looked up by the class name with
 * "LevelWeather" removed. update advances ticks and sets the background materials' alpha to
 * amount. updateLightning runs a countdown that schedules a sound and a flash. The spawn methods
 * copy rain, hail and debris objects, and getAmount gates how often they spawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelWeather
{
    public bool current = true;

    public bool fadingAway;

    /// <summary>
    /// Written as the alpha of the background materials in update, and multiplied by constAmount in
    /// getAmount.
    /// </summary>
    public float amount = 1f;

    public float constAmount = 1f;

    public float maxAmount = 0.8f;

    public int ticks;

    /// <summary>
    /// When GameConfig.shootingVideo is set, ticks stop advancing once they reach half of this
    /// value.
    /// </summary>
    public int switchTime;

    /// <summary>
    /// Counts down once per updateLightning call; the sound, the flash, lightningEnabled and
    /// lightningIntensity all key off its value.
    /// </summary>
    public int lightningTicks;

    /// <summary>
    /// Filled from the background object on the first update and reused on every later frame.
    /// </summary>
    public List<Material> alphaMaterials;

    public virtual float windSpeed()
    {
        return 0f;
    }

    public virtual float godRayAlpha()
    {
        return 0.5f;
    }

    public virtual Color getWaterColor()
    {
        return Color.red;
    }

    public virtual Color finalFog()
    {
        var fogColor = getFog();
        if (getLightingProfile() != null)
        {
            fogColor = Tools.multiplyColors2x(fogColor, getLightingProfile().fogMultiplier);
        }
        return fogColor;
    }

    public virtual Color skyboxColor()
    {
        return Color.white;
    }

    public virtual Color getFog()
    {
        return new Color(1f, 1f, 1f, 1f);
    }

    public virtual float fogNear()
    {
        return 55f;
    }

    public virtual float fogFar()
    {
        return 550f;
    }

    public virtual float backlightIntensity()
    {
        return 1f;
    }

    public virtual float playerLightIntensity()
    {
        return 0f;
    }

    public virtual float frontlightIntensity()
    {
        return 1f;
    }

    public virtual float caveLightIntensity()
    {
        // A cave is lit at 30 times the backlight, so a backlight of 1 gives 30.
        return backlightIntensity() * 30f;
    }

    public virtual float bookLightIntensity()
    {
        return 0f;
    }

    public virtual float backlightY()
    {
        return 100f;
    }

    public virtual bool lightningEnabled()
    {
        if (CameraControl.current.disableFlashing)
        {
            return false;
        }

        if (Level.current.inCave())
        {
            return false;
        }

        // True for lightningTicks from 31 to 49, the window around 40.
        return Mathf.Abs(lightningTicks - 40) < 10;
    }

    public virtual float lightningIntensity()
    {
        if (CameraControl.current.disableFlashing)
        {
            return 0f;
        }

        if (Level.current.inCave())
        {
            return 0f;
        }

        if (lightningTicks == 0)
        {
            return 0f;
        }

        // Peaks at 8 when lightningTicks is 40 and falls off linearly, reaching 0 at 30 and at 50;
        // for example 45 gives 4.
        return 8 * (1 - (Mathf.Abs(lightningTicks - 40) / 10f));
    }

    public virtual float getBrightness()
    {
        return 1f;
    }

    public virtual string getBackground()
    {
        return string.Empty;
    }

    public virtual float getGodrayBrightness()
    {
        return getBrightness();
    }

    public virtual bool raining()
    {
        return false;
    }

    public virtual float getRainAmount()
    {
        return 0f;
    }

    public virtual float getAmount()
    {
        return amount * constAmount;
    }

    public virtual float getBloomIntensity()
    {
        return 0.8f;
    }

    public virtual float getBloomSpread()
    {
        return 1.5f;
    }

    public void updateLightning()
    {
        // With fewer than 20 maximum raindrops the countdown is held at 0, so lightningIntensity
        // returns 0.
        if (RainDrop.maxDrops < 20)
        {
            lightningTicks = 0;
            return;
        }

        lightningTicks--;
        if (lightningTicks < 0)
        {
            // Restarts at a random value from 150 to 499, since the integer Range excludes its
            // maximum; the sound then comes at 70 and the flash 20 calls later at 50.
            lightningTicks = Random.Range(150, 500);
        }

        if (lightningTicks == 70)
        {
            Audio.playSound("lightning_**", Player.current.gameObject);
        }

        // The flash is skipped while in the main menu.
        if (((lightningTicks == 50) ? (!MainMenu.inMainMenu) : (false)))
        {
            CameraControl.current.flash("lightning", Color.white, 0.5f);
        }
    }

    public virtual void update()
    {
        // Ticks advance by the level's update speed, rounded.
        if (!GameConfig.shootingVideo || ticks < switchTime / 2f)
        {
            ticks += (int)Mathf.Round(Level.current.currentUpdatingSpeed);
        }

        // enableBackground refreshes the rain object's material and visibility each frame.
        enableBackground(getBackground());
        var backgroundGo = GameObjectTools.Find(getBackground());
        if (alphaMaterials == null)
        {
            alphaMaterials = GameObjectTools.getAllMaterials(backgroundGo);
        }

        GameObjectTools.setMaterialAlpha(alphaMaterials, amount);
    }

    /// <summary>
    /// Checks the shared material for a _Color property but writes through renderer.material, which
    /// gives the object its own material instance; then recurses into every child.
    /// </summary>
    public void setAlphaRec(GameObject go, float amount)
    {
        if ((go.renderer != null) ? (go.renderer.sharedMaterial != null) : false)
        {
            if (go.renderer.sharedMaterial.HasProperty("_Color"))
            {
                var color = go.renderer.material.color;
                color.a = amount;
                go.renderer.material.color = color;
            }
        }

        for (int childIndex = 0; childIndex < go.transform.childCount; childIndex++)
        {
            setAlphaRec(go.transform.GetChild(childIndex).gameObject, amount);
        }
    }

    /// <summary>
    /// Picks the rain particle material by tileset unless GameConfig.reducedDetail is set. The rain
    /// is shown only when Level.additionalWeather exists and the cave material was not chosen, with
    /// alpha equal to that weather's rain amount times its amount.
    /// </summary>
    public static void enableBackground(string background)
    {
        if (GameObjectTools.Find("雨粒子") != null)
        {
            var go = GameObjectTools.Find("雨粒子");
            if (go != null)
            {
                bool changedTexture = false;
                if (!GameConfig.reducedDetail)
                {
                    if (Level.current.tileset == "JungleCaverns")
                    {
                        go.particleEmitter.renderer.material = Resources.Load("Materials/RainParticlesCave") as Material;
                        changedTexture = true;
                    }
                    else
                    {
                        go.particleEmitter.renderer.material = Resources.Load("Materials/RainParticlesNormal") as Material;
                    }
                }

                if (Level.additionalWeather != null && !changedTexture)
                {
                    GameObjectTools.setAlpha(go, Level.additionalWeather.getRainAmount() * Level.additionalWeather.getAmount());
                    go.renderer.enabled = true;
                }
                else
                {
                    go.renderer.enabled = false;
                }
            }
        }
    }

    public virtual float tintr()
    {
        return 1f;
    }

    public virtual float tintg()
    {
        return 1f;
    }

    public virtual float tintb()
    {
        return 1f;
    }

    public virtual void spawnHail()
    {
        if (Level.current.inCave())
        {
            return;
        }

        // The spawn chance per call equals getAmount; at 0.3, about 70% of calls return here.
        if (Random.Range(0f, 1f) > getAmount())
        {
            return;
        }

        if (RainDrop.tooMany())
        {
            return;
        }

        // Copies the scene object named "Hail" and attaches a RainDrop flagged as hail.
        var newDrop = Object.Instantiate(GameObject.Find("Hail")) as GameObject;
        var rainDrop = newDrop.AddComponent("RainDrop") as RainDrop;
        rainDrop.hail = true;
    }

    public int getMaxRaindrops()
    {
        // For example an amount of 1, constAmount 0.5, GameConfig.maxRaindrops 200 and rain amount
        // 1 give 100, truncated toward zero.
        return (int)(getAmount() * GameConfig.maxRaindrops * getRainAmount());
    }

    public virtual void spawnDebris()
    {
        if (Random.Range(0f, 1f) > getAmount())
        {
            return;
        }

        var newDrop = Object.Instantiate(GameObject.Find("StormDebris")) as GameObject;
        newDrop.transform.position = Player.current.transform.position;
        // Debris starts 25 to 30 units right of the player and up to 10 units above or below.
        newDrop.transform.position += Vector3.up * Random.Range(-10f, 10);
        newDrop.transform.position += Vector3.right * Random.Range(25f, 30f);
        newDrop.AddComponent("StormDebris");
    }

    public virtual float stormObjectFrequency()
    {
        return 0.0f;
    }

    public virtual void spawnRain()
    {
        if (Level.current.inCave())
        {
            return;
        }

        if (Random.Range(0f, 1f) > getAmount())
        {
            return;
        }

        // stormObjectFrequency acts as a percentage against an integer from 0 to 99; the base
        // returns 0, so no debris spawns. Debris is tried before the raindrop cap check, so that
        // cap does not block it.
        if (Random.Range(0, 100) < stormObjectFrequency())
        {
            spawnDebris();
        }

        if (RainDrop.tooMany())
        {
            return;
        }

        var newDrop = Object.Instantiate(GameObject.Find("RainDrop")) as GameObject;
        var rainDrop = newDrop.AddComponent("RainDrop") as RainDrop;
    }

    public float finalBacklightIntensity()
    {
        var modifier = backlightIntensity();
        if (getLightingProfile() != null)
        {
            modifier *= getLightingProfile().backlightIntensityMultiplier;
        }

        return modifier;
    }

    public float finalFrontlightIntensity()
    {
        var modifier = frontlightIntensity();
        if (getLightingProfile() != null)
        {
            modifier *= getLightingProfile().frontlightIntensityMultiplier;
        }

        return modifier;
    }

    public float finalBacklightY()
    {
        var modifier = backlightY();
        if (getLightingProfile() != null)
        {
            modifier += getLightingProfile().backlightOffsetY;
        }

        return modifier;
    }

    public float finalFogNear()
    {
        var modifier = fogNear();
        if (getLightingProfile() != null)
        {
            modifier *= getLightingProfile().fogNearMultiplier;
        }

        return modifier;
    }

    public float finalFogFar()
    {
        var modifier = fogFar();
        if (getLightingProfile() != null)
        {
            modifier *= getLightingProfile().fogFarMutliplier;
        }

        return modifier;
    }

    public float finalBloomIntensity()
    {
        var modifier = getBloomIntensity();
        if (getLightingProfile() != null)
        {
            modifier *= getLightingProfile().bloomMultiplier;
        }

        return modifier;
    }

    public float finalBloomSpread()
    {
        var modifier = getBloomSpread();
        if (getLightingProfile() != null)
        {
            modifier *= getLightingProfile().bloomSpreadMultiplier;
        }

        return modifier;
    }

    /// <summary>
    /// In a cave the distance from 1 is halved, so 2 becomes 1.5 and 0.5 becomes 0.75.
    /// </summary>
    public float caveLightingModifier(float val)
    {
        if (Level.current.inCave())
        {
            return (val - 1f) / 2f + 1f;
        }

        return val;
    }

    public float finalTintr()
    {
        var modifier = tintr();
        if (getLightingProfile() != null)
        {
            // The profile channel is doubled, so 0.5 is neutral; for example r 0.75 gives 1.5, or
            // 1.25 in a cave.
            modifier *= caveLightingModifier(getLightingProfile().tintMultiplier.r * 2);
        }

        return modifier;
    }

    public float finalTintg()
    {
        var modifier = tintg();
        if (getLightingProfile() != null)
        {
            modifier *= caveLightingModifier(getLightingProfile().tintMultiplier.g * 2);
        }

        return modifier;
    }

    public float finalTintb()
    {
        var modifier = tintb();
        if (getLightingProfile() != null)
        {
            modifier *= caveLightingModifier(getLightingProfile().tintMultiplier.b * 2);
        }

        return modifier;
    }

    public Color finalWaterColor()
    {
        var modifier = getWaterColor();
        if (getLightingProfile() != null)
        {
            modifier = Tools.multiplyColors2x(modifier, getLightingProfile().waterColorMultiplier);
        }

        return modifier;
    }

    public IslandPropertyLightingProfile getLightingProfile()
    {
        if (RandomIsland.current == null)
        {
            return null;
        }

        if (MainMenu.gameContext != "random")
        {
            return null;
        }

        // For example LevelWeatherNight gives the key "Night".
        var name = GetType().Name.Replace("LevelWeather", string.Empty);
        return RandomIsland.current.lighting.getProfile(name);
    }

    public virtual string progressText()
    {
        return string.Empty;
    }
}
