/*
 * Keeps the runtime state of one loaded level: play-area and camera bounds, the tide, weather
 * layers, ambient sound and the objects read from level data, plus a static current instance and a
 * static day clock. addObject is fed each parsed object, lowercasing and indexing it by name and
 * applying water and camera-bound markers at once. setup then walks that name index to spawn
 * items, pick the tileset, fog and weather, place waterfalls and prepare the ocean scenery. update
 * is called repeatedly afterwards to advance the day clock and tide, move the ocean pieces and
 * refresh ambient loops, and destroyCurrent tears down the current level's blocks and decorations.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Level
{
	#region Public Fields
	public List<UnityEngine.GameObject> cleanUp = new List<UnityEngine.GameObject>();
	public static Level current;
	public List<UnityEngine.GameObject> decorations = new List<UnityEngine.GameObject>();
	public string name;

	public List<LevelObject> objects = new List<LevelObject>();
	/// <summary>
	/// Keyed by lowercased object name; each list keeps objects in the order addObject received
	/// them.
	/// </summary>
	public Dictionary<string, List<LevelObject>> objectMap = new Dictionary<string, List<LevelObject>>();

	/// <summary>
	/// waterLevel moves between waterLevelLow and waterLevelHigh in update; all three start at -100
	/// and keep it until a waterlevel object or random-island setup assigns them.
	/// </summary>
	public float waterLevel = -100f;

	public float waterLevelHigh = -100f;

	public float waterLevelLow = -100f;

	/// <summary>
	/// Level bounds are the world edges of the play area; camera bounds limit the camera centre and
	/// are shifted inward by half the view in setMinX and its counterparts. The huge defaults leave
	/// both open until a marker sets them.
	/// </summary>
	public float levelMinX = -99999f;

	public float levelMaxX = 999999f;

	public float cameraMinX = -999999f;

	public float cameraMaxX = 999999f;

	public float levelMinY = -99999f;

	public float levelMaxY = 999999f;

	public float cameraMinY = -999999f;

	public float cameraMaxY = 999999f;

	public List<LevelWeather> weather = new List<LevelWeather>();

	public List<UnityEngine.GameObject> godRays = new List<UnityEngine.GameObject>();

	/// <summary>
	/// Fraction of the current day, wrapped back below 1 in update; totalTicks counts whole days
	/// plus that fraction and never wraps. Both start at 0.2.
	/// </summary>
	public static float ticks = 0.2f;

	public List<LevelThemeStart> themeStarts = new List<LevelThemeStart>();

	public List<float[]> groundStarts = new List<float[]>();

	public List<float[]> airStarts = new List<float[]>();

	public BlockMap blockMap;

	public float waterLevelWaveHeight;

	public float waterDrift;

	public bool waterSwamp;

	public UnityEngine.GameObject extraVerts;

	public float levelMiddleX;

	public float levelMiddleY;

	public float windSpeed;

	public WaterController waterController = new WaterController();

	public static float totalTicks = 0.2f;

	public UnityEngine.GameObject _cachedWater;

	public UnityEngine.GameObject _cachedSparkles;

	public List<UnityEngine.GameObject> ambients = new List<UnityEngine.GameObject>();

	public string jenkinsSeed;
	#endregion Public Fields

	#region Public Methods

	/// <summary>
	/// Scales jenkinsRange over 0 to 10000 into a fraction: a result of 2500 with low 10 and high
	/// 30 gives 10 + 20 * 0.25 = 15. The seed is not changed here, so repeated calls pass identical
	/// inputs.
	/// </summary>
	public float jenkinsFloat(float low, float high)
	{
		float pct = Tools.jenkinsRange(this.jenkinsSeed, 0, 10000) / 10000f;
		return low + (high - low) * pct;
	}

	public int jenkinsInt(int low, int high)
	{
		return Tools.jenkinsRange(this.jenkinsSeed, low, high);
	}

	/// <summary>
	/// Outside the random context no cutaway applies; otherwise the fraction is derived from the
	/// island seed and this level's name, so each screen gets its own value.
	/// </summary>
	public float leftCutaway()
	{
		if(MainMenu.gameContext == "random")
		{
			return Tools.jenkinsFloat(RandomIsland.current.jenkinsSeed + "_" + this.name + "_left_cutaway", 0f, 1f);
		}
		return 0f;
	}

	public float rightCutaway()
	{
		if(MainMenu.gameContext == "random")
		{
			return Tools.jenkinsFloat(RandomIsland.current.jenkinsSeed + "_" + this.name + "_right_cutaway", 0f, 1f);
		}
		return 0f;
	}

	/// <summary>
	/// Only random-island screens can be mirrored; a missing island or screen is logged and treated
	/// as unflipped.
	/// </summary>
	public bool flipped()
	{
		if(MainMenu.gameContext == "random")
		{
			if (RandomIsland.current != null && RandomIsland.current.getCurrentScreen() != null)
			{
                return RandomIsland.current.getCurrentScreen().flipped;
			}
			else
			{
				Debug.Log("随机岛屿为空！");
				return false;
			}
		}
		
		return false;
	}

	public void addObject(LevelObject lobj)
	{
		// Mutates the caller's object so the name matches the keys used in objectMap and in the
		// switch below.
		lobj.name = lobj.name.ToLower();
		if (lobj.name.ToLower() == "waterlevel")
		{
			// The marker's top edge becomes both the starting and the high water level, and its
			// bottom edge the low level, truncated to whole units: y 60.7 with height 10 gives
			// high 70 and low 60.
			float hJump = 0f;
			this.waterLevel = (int)(lobj.y + lobj.height) + hJump;
			this.waterLevelHigh = (int)(lobj.y + lobj.height) + hJump;
			this.waterLevelLow = (int)lobj.y + hJump;
			this.waterLevelWaveHeight = 0f;
			if (lobj.properties.ContainsKey("waveheight"))
			{
				this.waterLevelWaveHeight = Single.Parse(lobj.properties["waveheight"], System.Globalization.CultureInfo.InvariantCulture);
			}
			if (lobj.properties.ContainsKey("drift"))
			{
				this.waterDrift = Single.Parse(lobj.properties["drift"], System.Globalization.CultureInfo.InvariantCulture);
			}
			// Only the presence of a swamp property matters, not its value.
			if (lobj.properties.ContainsKey("swamp"))
			{
				this.waterSwamp = true;
			}
			else
			{
				this.waterSwamp = false;
			}
		}
		switch (lobj.name.ToLower())
		{
		// The marker's horizontal span is trimmed by the cutaway fractions: x 0, width 20 and left
		// cutaway 0.25 give a minimum of 5. A flipped screen instead sets the maximum X from the
		// right trimmed edge, and this marker also sets the maximum Y at its vertical centre.
		case "cameramin":
		{
			float cutoff = lobj.x + Level.current.leftCutaway() * lobj.width;
			float leftMax = lobj.x + lobj.width - Level.current.rightCutaway() * lobj.width;
			if (this.flipped())
			{
				this.setMaxX(leftMax);
			}
			else
			{
				this.setMinX(cutoff);
			}
			this.setMaxY(lobj.y + lobj.height / 2f);
			break;
		}
		// Mirror of cameramin: sets max X, or min X when flipped, and sets the minimum Y at the
		// marker's vertical centre.
		case "cameramax":
		{
			float cutoff = lobj.x + lobj.width - Level.current.rightCutaway() * lobj.width;
			float rightMin = lobj.x + Level.current.leftCutaway() * lobj.width;
			if (this.flipped())
			{
				this.setMinX(rightMin);
			}
			else
			{
				this.setMaxX(cutoff);
			}
			this.setMinY(lobj.y + lobj.height / 2f);
			break;
		}
		// These markers set only the horizontal bound, at the marker's centre.
		case "cameraminx":
			this.setMinX(lobj.x + lobj.width / 2f);
			break;
		case "cameramaxx":
			this.setMaxX(lobj.x + lobj.width / 2f);
			break;
		}
		this.objects.Add(lobj);	
		// Names were lowercased above, so adding under lobj.name and indexing by its lowercase
		// form hit the same key.
		if (!objectMap.ContainsKey(lobj.name.ToLower()))
		{
			this.objectMap.Add(lobj.name, new List<LevelObject>());
		}
		this.objectMap[lobj.name.ToLower()].Add(lobj);
	}

	public bool onBeach()
	{
		if(RandomIsland.current != null)
		{
			return RandomIsland.current.getCurrentScreen().themeStrength("beach") > 0.5f;
		}
		return false;
	}

	public bool inCave()
	{
		if(RandomIsland.current != null && RandomIsland.current.getCurrentScreen().overrideName.Contains("cave"))
		{
			return true;
		}
		return this.tileset == "JungleCaverns";
	}

	/// <summary>
	/// Measures how far the left viewport edge lies from the camera centre at distance 10 - camera
	/// z. With a half-view of 12 the offset is -12, so cameraMinX = x + 12 keeps the camera's left
	/// edge on x. Uses the first camera's position and projection at call time.
	/// </summary>
	public void setMinX(float x)
	{
		UnityEngine.Camera camera = Camera.allCameras[0];
		Vector3 edgePoint = camera.ViewportToWorldPoint(new Vector3(0f, 0f, 10f - camera.transform.position.z));
		float edgeOffset = edgePoint.x - camera.transform.position.x;
		this.cameraMinX = x - edgeOffset;
		this.levelMinX = x;
	}

	/// <summary>
	/// Same measurement at the right edge, where the offset is positive and pulls cameraMaxX inside
	/// x.
	/// </summary>
	public void setMaxX(float x)
	{
		Camera camera = Camera.allCameras[0];
		Vector3 edgePoint = camera.ViewportToWorldPoint(new Vector3(1f, 0f, 10f - camera.transform.position.z));
		float edgeOffset = edgePoint.x - camera.transform.position.x;
		this.cameraMaxX = x - edgeOffset;
		this.levelMaxX = x;
	}

	/// <summary>
	/// Vertical counterpart using the bottom viewport edge; setMaxY uses the top edge.
	/// </summary>
	public void setMinY(float y)
	{
		UnityEngine.Camera camera = Camera.allCameras[0];
		Vector3 edgePoint = camera.ViewportToWorldPoint(new Vector3(0f, 0f, 10f - camera.transform.position.z));
		float edgeOffset = edgePoint.y - camera.transform.position.y;
		this.cameraMinY = y - edgeOffset;
		this.levelMinY = y;
	}

	public void setMaxY(float y)
	{
		Camera camera = Camera.allCameras[0];
		Vector3 edgePoint = camera.ViewportToWorldPoint(new Vector3(0f, 1f, 10f - camera.transform.position.z));
		float edgeOffset = edgePoint.y - camera.transform.position.y;
		this.cameraMaxY = y - edgeOffset;
		this.levelMaxY = y;
	}

	/// <summary>
	/// Scans every item on each call, and updateAmbients calls this on every update.
	/// </summary>
	public int countBirds()
	{
		int count = 0;
		foreach (Item item in Item.allItems)
		{
			if (item.hasProperty("AnimalBird"))
			{
				count++;
			}
		}
		return count;
	}

	public int countWaterfalls()
	{
		int count = 0;
		foreach (Item item in Item.allItems)
		{
			if (item.hasProperty("Waterfall"))
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Called from every update, so each applicable loop is requested again each time through
	/// playAmbient. Night volume grows from 0 at half strength, e.g. amount 0.8 plays at 0.3. Cave
	/// sounds take precedence over the beach, and the far ocean is the fallback.
	/// </summary>
	public void updateAmbients()
	{
		if (this.countBirds() >= 3)
		{
			Level.playAmbient("ambience_birds_**");
		}
		if (this.waterSwamp)
		{
			Level.playAmbient("ambience_swamp_**");
		}
		if (this.nightWeather != null && this.nightWeather.amount > 0.5f)
		{
			Level.playAmbient("ambience_night_**", this.nightWeather.amount - 0.5f);
		}
		if (this.tileset == "Jungle")
		{
			Level.playAmbient("ambience_jungle_**");
		}
		if (this.tileset == "JungleCaverns")
		{
			Level.playAmbient("ambience_cave_**");
		}
		// Without a random island the surf loops play at full volume.
		float surf = 1f;
		if(RandomIsland.current != null)
		{
			surf = RandomIsland.current.themeStrength("surf");
		}
		if (current.inCave())
		{
			Level.playAmbient("ambience_oceansurf_cave_**", surf);
			if (this.countWaterfalls() > 0)
			{
				Level.playAmbient("ambience_caverndrip_**");
				// An integer range excludes 300, so one value in 300 matches: about one drip per
				// 300 updates while a waterfall exists.
				if (UnityEngine.Random.Range(0, 300) == 30)
				{
					AudioChannel audioChannel = Audio.playSound("caverndrip_**", Player.current.gameObject);
					audioChannel.setVolume(0.05f);
				}
			}
		}
		else if (current.onBeach())
		{
			Level.playAmbient("ambience_oceansurf_close_**", surf);
			Level.playAmbient("ambience_sanddune_**");
		}
		else
		{
			Level.playAmbient("ambience_oceansurf_far_**", surf);
		}
		if(RandomIsland.current != null)
		{
			this.updateRandomThemes();
		}
	}

	public void updateRandomThemes()
	{
		// The ambience variant is derived from the island seed rather than Unity's random
		// generator.
		int randomSpot = Tools.jenkinsRange(RandomIsland.current.jenkinsSeed, 0, 10);
		Level.playAmbient("ambience_random_0" + randomSpot.ToString());
		this.playAmbientTheme("insects", string.Empty);
		this.playAmbientTheme("wind", "islandwind");
		this.playAmbientTheme("wave_ambience", "waves");
		float animals = (RandomIsland.current.getCurrentScreen().themeStrength("animals_passive") + RandomIsland.current.getCurrentScreen().themeStrength("animals_aggressive"));
		Level.playAmbient("ambience_animals_**", animals);
		this.playAmbientTheme("human");
	}

	/// <summary>
	/// An empty audio name falls back to the theme name; the volume is the current screen's
	/// strength for that theme.
	/// </summary>
	public void playAmbientTheme(string name, string audioName = "")
	{
		if(audioName == string.Empty)
		{
			audioName = name;
		}
		Level.playAmbient("ambience_" + audioName + "_**", RandomIsland.current.getCurrentScreen().themeStrength(name));
	}

	/// <summary>
	/// panLevel 0 plays the loop as non-positional 2D sound even though it is attached to the
	/// player.
	/// </summary>
	public static void playAmbient(string name, float vol = 1f)
	{
		AudioChannel audioChannel = Audio.setSoundPlaying(name, Player.current.gameObject, true, vol);
		if (audioChannel != null && audioChannel.source != null)
		{
			audioChannel.source.panLevel = 0f;
		}
	}

	/// <summary>
	/// Each call adds speed / 20000 to both clocks, so at speed 1 a full day takes 20000 calls.
	/// </summary>
	public void update(float speed)
	{
		if(RandomIsland.current != null)
		{
			RandomIsland.current.update();
		}
		this.intTicks++;
		this.currentUpdatingSpeed = speed;
		// Day numbers roll over 0.15 before each whole-day mark: totalTicks 0.2 is day 1 and 1.15
		// starts day 2. From day 2 on, the journal gets a new page whenever the day number
		// changes.
		int lastDay = (int)(Level.totalTicks - 0.15f) + 1;
		Level.ticks += speed / 20000f;
		Level.totalTicks += speed / 20000f;
		while (Level.ticks > 1f)
		{
			Level.ticks -= 1f;
		}
		int day = (int)(Level.totalTicks - 0.15f) + 1;
		if (day >= 2)
		{
			if (day != lastDay)
			{
				JournalTabLog.newPage();
			}
			JournalTabLog.log("天" + day, false);
		}
		// The last 30% of each day logs the nightfall warning.
		if (Level.ticks > 0.7f)
		{
			JournalTabLog.log(GameText.nightfallSeekShelter, false);
		}
		// The tide follows a sine of totalTicks: pct runs from 0 to 1, so the water swings fully
		// between low and high over about 6.28 days, with sin 0 giving the midpoint.
		float pct = (1f + Mathf.Sin(Level.totalTicks)) / 2f;
		this.waterLevel = this.waterLevelLow + pct * (this.waterLevelHigh - this.waterLevelLow);
		if (this._cachedWater == null)
		{
			this._cachedWater = GameObject.Find("water");
		}
		// The -100 + 0.8 offset matches the placement in setup.
		this._cachedWater.transform.position = new Vector3(0f, this.waterLevel - 100f + 0.8f, 0f);
		LevelLighting.setTime(Level.ticks);
		LevelLighting.update();
		if (this._cachedSparkles == null)
		{
			this._cachedSparkles = GameObject.Find("OceanClose-watersparkle-particles");
		}
		if (this._cachedSparkles != null)
		{
			Vector3 sparklesPosition = this._cachedSparkles.transform.position;
			sparklesPosition.x = CachedAccess.mainCamera.transform.position.x;
			this._cachedSparkles.transform.position = sparklesPosition;
		}
		// Keeps the three near-ocean strips around the player: with the player at x 0 they sit at
		// -181.5, 0 and 157.5, and the outer two get a fixed x scale of 15.45.
		int i = 1;
		while (i <= 3)
		{
			GameObject waterGo = GameObject.Find("OceanClose-water" + i.ToString());
			Vector3 wpos = waterGo.transform.position;
			float px = Player.current.transform.position.x;
			if (i == 2)
			{
				wpos.x = px;
			}
			else if (i == 1)
			{
				wpos.x = px - 169.5f - 12f;
			}
			else
			{
				wpos.x = px + 169.5f - 12f;
			}
			waterGo.transform.position = wpos;
			if (i != 2)
			{
				wpos = waterGo.transform.localScale;
				wpos.x = 15.45f;
				waterGo.transform.localScale = wpos;
			}
			i++;
		}
		this.updateAmbients();
	}

	/// <summary>
	/// Relies on Level.current and its blockMap being set. Each block is flagged destroyed before
	/// its object and particles are destroyed. The decoration list is then replaced with an empty
	/// one, and unused assets are unloaded last.
	/// </summary>
	public static void destroyCurrent()
	{
		BlockMap blockMap = Level.current.blockMap;
		UnityEngine.Object.Destroy(Level.current.extraVerts);
		foreach (UnityEngine.GameObject blockObj in blockMap.allBlocks)
		{
			Block block = (blockObj.GetComponent("Block") as Block);
			block.destroyed = true;
			if (block.particles != null)
			{
				UnityEngine.Object.Destroy(block.particles);
			}
			UnityEngine.Object.Destroy(blockObj);
		}
		MeshTools.destroyMeshBatching();
		foreach (UnityEngine.GameObject decoration in Level.current.decorations)
		{
			UnityEngine.Object.Destroy(decoration);
		}
		Level.current.decorations = new List<UnityEngine.GameObject>();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// additionalWeather is static, so this reflects whichever weather was last set on any level.
	/// </summary>
	public static bool raining()
	{
		if(additionalWeather == null)
		{
			return false;
		}
		return (Level.additionalWeather is LevelWeatherStormy 
			|| Level.additionalWeather is LevelWeatherRain
			|| Level.additionalWeather is LevelWeatherHail);
	}

	/// <summary>
	/// Returns the last layer in the list, or null when it is empty. After setup that is the
	/// afternoon layer, or the cave layer when no daylight bleed was given.
	/// </summary>
	public LevelWeather getWeather()
	{
		LevelWeather result = null;
		foreach (LevelWeather weather in this.weather)
		{
			result = weather;
		}
		return result;
	}

	/// <summary>
	/// Any current mod is notified first. A length of -1 picks a random duration from 1500 to 2999;
	/// a new weather starts at amount 0.01, and null clears it.
	/// </summary>
	public void setWeather(LevelWeatherAdditional newWeather, int length)
	{
		if(Mod.current != null)
		{
			Mod.current.weatherChanged(newWeather);
		}
		if(length == -1)
		{
			length = UnityEngine.Random.Range(1500, 3000);
		}
		Level.additionalWeather = newWeather;
		if (Level.additionalWeather != null)
		{
			Level.additionalWeather.amount = 0.01f;
			Level.additionalWeather.switchTime = length;
		}
	}

	/// <summary>
	/// Expects addObject to have run for every object first, since it reads objectMap and the
	/// bounds set there. The tileset and daylight bleed are read before ambients, weather and
	/// placement use them.
	/// </summary>
	public void setup()
    {
		GameObjectTools.clearAllGameObjectsCache();
		this.waterController.init();
        this.tileset = string.Empty;
        float offsetX = 0f;
        float offsetY = 0f;
        float daylightBleed = 0f;
        if (this.objectMap.ContainsKey("spawner"))
        {
            foreach (LevelObject obj in this.objectMap["spawner"])
            {
                // Each spawner needs an items property. number defaults to 1, and every item drops
                // at a random x within the marker's width, at its y.
                string items = obj.properties["items"];
                int number = 1;
                if (obj.properties.ContainsKey("number"))
                {
                    number = int.Parse(obj.properties["number"]);
                }
                for (int j = 0; j < number; j++)
                {
                    Item item = Item.CreateItem(items, UnityEngine.Random.Range(obj.x, obj.x + obj.width), obj.y);
					item.gameObject.transform.eulerAngles = item.definition.idleRotation;
                }
            }
        }
        if (this.objectMap.ContainsKey("background"))
        {
            foreach (LevelObject obj in this.objectMap["background"])
            {
                // When several background objects exist, the last one's settings win.
                this.tileset = obj.properties["tileset"];
                if (obj.properties.ContainsKey("offsetx"))
                {
                    // offsety is read only alongside offsetx and must be present whenever offsetx
                    // is.
                    offsetX = Single.Parse(obj.properties["offsetx"], System.Globalization.CultureInfo.InvariantCulture);
                    offsetY = Single.Parse(obj.properties["offsety"], System.Globalization.CultureInfo.InvariantCulture);
                }
                if (obj.properties.ContainsKey("daylightbleed"))
                {
                    daylightBleed = Single.Parse(obj.properties["daylightbleed"], System.Globalization.CultureInfo.InvariantCulture);
                }
                string r = string.Empty;
                string g = string.Empty;
                string b = string.Empty;
				this.fogAmount = 0f;
                if (obj.properties.ContainsKey("fog") )
                {
                    this.fogAmount = Single.Parse(obj.properties["fog"], System.Globalization.CultureInfo.InvariantCulture);
                }
                if (obj.properties.ContainsKey("tintr"))
                {
                    r = obj.properties["tintr"];
                }
                if (obj.properties.ContainsKey("tintg"))
                {
                    g = obj.properties["tintg"];
                }
                if (obj.properties.ContainsKey("tintb"))
                {
                    b = obj.properties["tintb"];
                }
                // Missing tint channels are passed as empty strings.
                ColorCorrection.current.setColor(r, g, b);	
				
				if(MainMenu.gameContext == "random")
				{
					daylightBleed = RandomIsland.current.getCurrentScreen().themeStrength("daylightbleed");
					this.fogAmount = RandomIsland.current.getCurrentScreen().themeStrength("fog");
					daylightBleed = 0.3f;
					this.fogAmount = 0.2f;
				}
            }
        }
        if (this.objectMap.ContainsKey("ambient"))
        {
            foreach (LevelObject obj in this.objectMap["ambient"])
            {
                // Each sound is centred on its marker, cloned from the Empty template and looped,
                // with half the marker width as its full-volume radius.
                float cx = obj.x + obj.width / 2f;
                float cy = obj.y + obj.height / 2f;
                GameObject ambientGo = UnityEngine.Object.Instantiate(GameObject.Find("Empty")) as UnityEngine.GameObject;
                ambientGo.transform.position = new Vector3(cx, cy, 20f);
                ambientGo.name = "Ambient";
                AudioChannel channel = Audio.playSound(obj.properties["声音"], ambientGo);
                if (channel != null && channel.source != null)
                {
                    channel.source.minDistance = obj.width / 2f;
                    channel.setLooping(true);
                }
                this.ambients.Add(ambientGo);
            }
        }
        // Outside caverns the three daylight layers are added. Caverns get the cave layer, plus
        // the daylight layers held at that constant amount only when daylight bleed is positive.
        if (this.tileset != "JungleCaverns")
        {
            this.nightWeather = new LevelWeatherNight();
            this.morningWeather = new LevelWeatherMorning();
            this.afternoonWeather = new LevelWeatherAfternoon();
            this.weather.Add(this.nightWeather);
            this.weather.Add(this.morningWeather);
            this.weather.Add(this.afternoonWeather);
        }
        else
        {
            this.caveWeather = new LevelWeatherCave();
            this.weather.Add(this.caveWeather);
            if (daylightBleed > 0f)
            {
                this.nightWeather = new LevelWeatherNight();
                this.nightWeather.constAmount = daylightBleed;
                this.morningWeather = new LevelWeatherMorning();
                this.morningWeather.constAmount = daylightBleed;
                this.afternoonWeather = new LevelWeatherAfternoon();
                this.afternoonWeather.constAmount = daylightBleed;
                this.weather.Add(this.nightWeather);
                this.weather.Add(this.morningWeather);
                this.weather.Add(this.afternoonWeather);
            }
        }
        if (this.objectMap.ContainsKey("waterfall"))
        {
            List<LevelObject> waterfalls = this.objectMap["waterfall"];
            foreach (LevelObject waterfall in waterfalls)
            {
                GameObject topGo = UnityEngine.Object.Instantiate(GameObject.Find("WaterfallTop")) as UnityEngine.GameObject;
                GameObject bottomGo = UnityEngine.Object.Instantiate(GameObject.Find("WaterfallBottom")) as UnityEngine.GameObject;
                // Top piece at the marker's top edge, bottom piece at its y.
                topGo.transform.position = new Vector3(waterfall.x, waterfall.y + waterfall.height, 10f);
                bottomGo.transform.position = new Vector3(waterfall.x, waterfall.y, 10f);
            }
        }
        GameObject fogObject = GameObject.Find("fogObject");
        if (fogObject != null)
        {
            // Queue 3001 draws the fog after Unity's standard transparent queue of 3000. Fog under
            // 0.01 is hidden, and the material alpha carries fogAmount either way.
            fogObject.renderer.material.renderQueue = 3001;
            if (this.fogAmount < 0.01f)
            {
                fogObject.renderer.enabled = false;
            }
            else
            {
                fogObject.renderer.enabled = true;
                fogObject.transform.position = new Vector3(12f + 2f, 50f + 43f, -10f);
            }
            Color color = fogObject.renderer.material.color;
            color.a = this.fogAmount;
            fogObject.renderer.material.color = color;
        }
        if (GameObject.Find(this.tileset) != null)
        {
            GameObject.Find(this.tileset).transform.position = new Vector3(offsetX, offsetY, 0f);
            // The tileset backdrop is placed at its offsets, then shifted by the low water level
            // minus the wave height, less 98.56.
            GameObject.Find(this.tileset).transform.position += Vector3.up * ((current.waterLevelLow - current.waterLevelWaveHeight) - 98.56f);
        }
        if (this.tileset != "JungleCaverns")
        {
            LevelLighting.levelBrightness = 1f;
        }
        else
        {
            LevelLighting.levelBrightness = 1f;
        }
        // Simulating ahead lets particle systems start already populated instead of empty.
        ParticleEmitter[] allEmitters = (UnityEngine.Object.FindObjectsOfType(typeof(ParticleEmitter)) as ParticleEmitter[]);
        foreach (ParticleEmitter emitter in allEmitters)
        {
            emitter.Simulate(10f);
        }
        GameObject.Find("water").transform.position = new Vector3(0f, this.waterLevel - 100f + 0.8f, 0f);
        GameObject sparkles = GameObject.Find("OceanClose-watersparkle-particles");
        if (!GameConfig.reducedDetail)
        {
            sparkles.particleEmitter.ClearParticles();
            for (int j = 0; j < 20; j++)
            {
                sparkles.particleEmitter.Simulate(1f);
            }
        }
        // Midpoints use whatever bounds the markers set; without markers they come from the large
        // defaults.
        this.levelMiddleX = (this.levelMaxX + this.levelMinX) / 2f;
        this.levelMiddleY = (this.levelMaxY + this.levelMinY) / 2f;
        for (int id = 1; id <= 3; id++)
        {
            GameObject surf = GameObject.Find("surf" + id);
            if (surf != null)
            {
                if (surf.animation["拿走001"] != null)
                {
					// Random start times keep the surf animations from playing in step.
					surf.animation["拿走001"].time = UnityEngine.Random.Range(0f, 100f);
                }
				surf.animation.Play();
                GameObject[] childrenWithHide = GameObjectTools.getChildrenNameContains(surf, "hide");
                foreach (GameObject props in childrenWithHide)
                {
                    props.renderer.enabled = false;
                }
            }
        }
        int waterIndex = 1;
        while (waterIndex <= 3)
        {
            GameObject waterGo = GameObject.Find("OceanClose-water" + waterIndex.ToString());
            GameObject[] childrenWithHide = GameObjectTools.getChildrenNameContains(waterGo, "hide");
            int childIndex = 0;
            while (childIndex < childrenWithHide.Length)
            {
                GameObject props = childrenWithHide[childIndex];
                props.renderer.enabled = false;
                childIndex++;
            }
            GameObject oceanCloseWater = waterGo.transform.FindChild("oceanclosewater").gameObject;
            Material[] materials = oceanCloseWater.renderer.materials;
            // Texture suffix: random islands derive one from the seed, islanda clears it, and an
            // enabled override whose waterTileset is not -1 takes priority. An empty suffix keeps
            // the plain watertexture.
            string waterTextureWorldOverride = string.Empty;
			if(RandomIsland.current != null)
			{
				waterTextureWorldOverride = Tools.jenkinsRange(RandomIsland.current.jenkinsSeed + "Water", 1, 4).ToString();
			}
            if(MainMenu.gameContext == "islanda")
            {
                waterTextureWorldOverride = string.Empty;
            }
			if(RandomIslandOverride.enabled && RandomIslandOverride.waterTileset != -1)
			{
				waterTextureWorldOverride = RandomIslandOverride.waterTileset.ToString();
			}
            MaterialTools.replaceTextures(materials, "watertexture", "watertexture" + waterTextureWorldOverride);
            oceanCloseWater.renderer.materials = materials;
            waterIndex++;
        }
        this.formatItemProperties();
		if(MainMenu.gameContext == "random")
		{
			string name = RandomIsland.current.getCurrentScreen().overrideName;
			// A screen name containing beach gives 65 and underwater gives 77, checked last so it
			// wins if both appear; otherwise 0. The tide is flattened, and a waves strength of 0
			// gives a wave height of 0.5, while 0.5 gives 5.
			float waterLevel = 0f;
			if(name.Contains("beach"))
			{
				waterLevel = 65f;
			}
			if(name.Contains("underwater"))
			{
				waterLevel = 77f;
			}

			this.waterLevel = waterLevel;
			this.waterLevelLow = waterLevel;
			this.waterLevelHigh = waterLevel;

			float waves = RandomIsland.current.themeStrength("waves");
			waves = 0.05f + (0.9f * waves);
			this.waterLevelWaveHeight = waves * 10f;
        }
		BackgroundDecorations.handleLevelChange();
	}

	/// <summary>
	/// With no random island nothing changes. Otherwise a human theme strength over 0.5 adds the
	/// native variants to stone_block; anything else leaves only stoneblock.
	/// </summary>
	public void formatItemProperties()
	{
        if(RandomIsland.current == null)
        {
            return;
        }
        ItemProperties itemProperties = ItemProperties.getProperties("stone_block");
        if(RandomIsland.current.themeStrength("human") > 0.5f)
        {
            itemProperties.variations = new string[] { "stoneblock", "native_stoneblock1", "native_stoneblock2", "native_stoneblock3" };
        }
        else
        {
            itemProperties.variations = new string[] { "stoneblock" };
        }
	}

	public static void moveToWaterLevel(UnityEngine.GameObject obj, float level)
	{
		Vector3 pos = obj.transform.position;
		pos.y = level;
		obj.transform.position = pos;
	}

	/// <summary>
	/// Checks the tile at y and the nine whole steps above it. Returns the first non-empty tile
	/// type, or empty if none is found.
	/// </summary>
	public string getUnderneathTileType(float x, float y)
	{
		for(int i=0;i<10;i++)
		{
			BlockBehaviour block = this.getTileAt(x, y + i);
			if(block != null)
			{
				if(block.tileType != string.Empty)
				{
					return block.tileType;
				}
			}
		}
		return string.Empty;
	}

	public BlockBehaviour getTileAt(float x, float y)
	{
        if(this.blockMap == null)
        {
            return null;
        }
		x -= BlockBehaviour.offx;
		y -= BlockBehaviour.offy;
		// Casting truncates toward zero, so after removing the offsets 5.7 maps to 5 and -0.5 to
		// 0.
		int ix = (int)x;
		int iy = (int)y;
		return this.blockMap.getBlockBehaviour(ix, iy);
	}

	public bool positionInLevel(Vector3 position)
	{
		// Strict comparisons put points exactly on a bound outside the level.
		if (position.x > this.levelMinX && position.x < this.levelMaxX && position.y > this.levelMinY && position.y < this.levelMaxY)
		{
			return true;
		}
		return false;
	}

	public void addWindForceX(UnityEngine.Rigidbody rigidbody, float modifier)
	{
		// The resulting push is leftwards at 4 * windSpeed * modifier; a null body is ignored.
		modifier *= 16f;
		modifier *= current.windSpeed;
		if (null != rigidbody)
		{
			rigidbody.AddForce(Vector3.left * 0.25f * modifier);
		}
	}

	public void addWindForce(UnityEngine.Rigidbody rigidbody, float modifier, float liftBias = 1f)
	{
		modifier *= 16f * current.windSpeed;
		if (null != rigidbody)
		{
			// Lift oscillates with intTicks at 0.2 * (sin(intTicks / 10) + liftBias) times the
			// scaled modifier, so with the default bias of 1 it never pulls downward.
			rigidbody.AddForce(Vector3.left * 0.25f * modifier + Vector3.up * 0.2f * (Mathf.Sin(this.intTicks / 10f) + liftBias) * modifier);
		}
	}

	public int getLogicalX()
	{
		if (MainMenu.gameContext == "mainmenu")
		{
			return 0;
		}
		int outputLevel;
		// Level names are dash-separated with the logical X second: "a-3-5" gives 3. A non-numeric
		// part gives 0, and a name without a dash throws.
		string[] levelSplit = this.name.Split("-".ToCharArray());
		string levelString = levelSplit[1];
		if (Int32.TryParse(levelString, out outputLevel))
		{
			return outputLevel;
		}
		return 0;
	}

	public int getLogicalY()
	{
		if (MainMenu.gameContext == "mainmenu")
		{
			return 0;
		}
		int outputLevel;
		// Logical Y is the third part; a name with fewer than three parts throws.
		string[] levelSplit = this.name.Split("-".ToCharArray());
		string levelString = levelSplit[2];
		if (Int32.TryParse(levelString, out outputLevel))
		{
			return outputLevel;
		}
		return 0;
	}

	public string tileset;

	/// <summary>
	/// Incremented once per update; it drives the wind lift oscillation.
	/// </summary>
	public int intTicks;

	public float currentUpdatingSpeed;

	public LevelWeatherNight nightWeather;

	public LevelWeatherMorning morningWeather;

	public LevelWeatherAfternoon afternoonWeather;

	public static LevelWeatherAdditional additionalWeather;

	public LevelWeather caveWeather;

	public float fogAmount;
	#endregion Public Methods
}
