/*
 * Simulates the ocean surface as two arrays of 500 height samples, one per world-x unit, and
 * rebuilds them each frame by summing wave layers. init must run before update does anything. It
 * sets the shared current instance, sorts bone objects from the OceanClose water models into a
 * back group and a front group, and creates five random wave layers plus a disturbance layer.
 * update keeps a looping ocean sound at the surface under the player, rebuilds the heights, moves
 * the bones to match, and sets heat distortion on the water materials. levelFor and splashLevelFor
 * let other code read the surface height at any x.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class WaterController
{
    public static WaterController current;

    public WaterObjectGroup waterObjects = new WaterObjectGroup();

    public WaterObjectGroup frontWaterObjects = new WaterObjectGroup();

    /// <summary>
    /// A world x maps to sample index (int)x + 200, so the samples cover x from about -200 up to
    /// 299.
    /// </summary>
    public static int off = 200;

    public static int length = 500;

    public float[] frontWaterLevel;

    public List<WaterLayer> waterLayers = new List<WaterLayer>();

    public float[] waterLevel;

    public float layersMaxHeight;

    public WaterLayerDisturbance disturbanceLayer;

    /// <summary>
    /// Static, so it is created once and shared by every controller.
    /// </summary>
    public static GameObject[] audioObjects;

    public bool hasBeenSetup;

    public GameObject[] cachedGameObjects;

    public int ticks;

    public WaterController()
    {
    }

    public void init()
    {
        hasBeenSetup = true;
        if (audioObjects == null)
        {
            audioObjects = new GameObject[1];
            for (int i = 0; i < audioObjects.Length; i++)
            {
                audioObjects[i] = new GameObject();
                audioObjects[i].name = "Water Audio Object";
            }
        }

        current = this;
        // Zeroed here; computeWaterLevel clears and refills both arrays on every update.
        waterLevel = new float[500];
        frontWaterLevel = new float[500];
        for (int j = 0; j < waterLevel.Length; j++)
        {
            waterLevel[j] = 0f;
            frontWaterLevel[j] = 0f;
        }

        addWaterObject("OceanClose-water1");
        addWaterObject("OceanClose-water2");
        addWaterObject("OceanClose-water3");
        addWaterObject("OceanClose-water4");
        addWaterObject("OceanClose-water5");
        layersMaxHeight = 0f;
        for (int k = 0; k < 5; k++)
        {
            WaterLayer waterLayer = new WaterLayer();
            waterLayers.Add(waterLayer);
            waterLayer.waveLength = Random.Range(10f, 100f);
            waterLayer.waveSpeed = Random.Range(20f, 30f);
            waterLayer.height = Random.Range(0.4f, 1f);
            // layersMaxHeight is the sum of the layer heights. computeWaterLevel scales each
            // regular layer by waterLevelWaveHeight divided by this sum, so heights summing to 3.5
            // with a wave height of 1.4 give a multiplier of 0.4.
            layersMaxHeight += waterLayer.height;
        }

        disturbanceLayer = new WaterLayerDisturbance();
        // Added last and left unscaled by computeWaterLevel.
        waterLayers.Add(disturbanceLayer);
    }

    public void addWaterObject(string name)
    {
        GameObject goParent = GameObject.Find(name);
        GameObject[] goArray = GameObjectTools.getChildrenNameContains(goParent, "bone");
        for (int i = 0; i < goArray.Length; i++)
        {
            // Bones named "dontmove" are skipped. Names containing "small" go to the front group,
            // which follows splashLevelFor; the rest follow levelFor.
            if (!goArray[i].name.Contains("dontmove"))
            {
                if (goArray[i].name.Contains("small"))
                {
                    frontWaterObjects.objectList.Add(goArray[i]);
                }
                else
                {
                    waterObjects.objectList.Add(goArray[i]);
                }
            }
        }

        // Both group arrays are rebuilt after each model is added, so the arrays used in
        // computeBonePositions match the lists.
        frontWaterObjects.computeArray();
        waterObjects.computeArray();
    }

    public void update()
    {
        if (!hasBeenSetup)
        {
            return;
        }

        if (Player.current == null)
        {
            return;
        }

        for (int cIndex = 0; cIndex < audioObjects.Length; cIndex++)
        {
            float newX = Player.current.transform.position.x;
            float newY = levelFor(newX);
            var worldPos = new Vector3(newX, newY, 10f);
            audioObjects[cIndex].transform.position = worldPos;
            // ticks starts at 0 and is incremented after this check, so the looped sound starts
            // once, on the sixth update, at a random offset of up to 100 seconds.
            if (ticks == 5)
            {
                AudioChannel c = Audio.playSound("ocean_water_**", audioObjects[cIndex]);
                c.setLooping(true);
                c.source.time = Random.Range(0f, 100f);
            }
        }

        ticks++;
        // The heights must be rebuilt before computeBonePositions reads them in the same frame.
        computeWaterLevel();
        computeBonePositions();
        float heatStrength = 2.5f;
        if (!MainMenu.inMainMenu)
        {
            heatStrength = 2.5f;
        }

        string[] strArray = new string[]
        {
            "OceanClose-water1",
            "OceanClose-water2",
            "OceanClose-water3"
        };
        // Only non-null on the first pass, while there is no cache yet; the list is stored as the
        // cache at the end of that pass.
        List<GameObject> waterList = null;
        if (cachedGameObjects == null)
        {
            waterList = new List<GameObject>();
        }

        int strIndex = 0;
        foreach (string strPart in strArray)
        {
            GameObject water;
            // On later frames the cache is indexed by position; missing objects are kept as null
            // entries, so the indices match the name list.
            if (cachedGameObjects != null)
            {
                water = cachedGameObjects[strIndex++];
            }
            else
            {
                water = GameObjectTools.Find(strPart);
                if (water == null)
                {
                    waterList.Add(null);
                    continue;
                }

                water = water.transform.Find("oceanclosewater").gameObject;
            }

            if (water == null)
            {
                continue;
            }

            if (waterList != null)
            {
                waterList.Add(water);
            }

            foreach (Material mat in water.renderer.materials)
            {
                if (mat.shader.name.IndexOf("HeatDistortion") != -1)
                {
                    mat.SetFloat("strength", heatStrength);
                }
            }
        }

        // The cache is stored only once, so an object missing on the first pass stays null on
        // later frames.
        if (waterList != null)
        {
            cachedGameObjects = waterList.ToArray();
        }
    }

    public void computeBonePositions()
    {
        Camera cam = CachedAccess.mainCamera;
        float camX = cam.transform.position.x;
        float baseWaterLevel = Level.current.waterLevel;
        for (int i = 0; i < waterObjects.objects.Length; i++)
        {
            // After the level's first 3 ticks and outside the main menu, bones farther from the
            // camera's x than GameConfig.detailWaterBoneWindow update only when (i + ticks) % 10
            // is 0, so once every 10 updates, staggered by index.
            if (Level.current.intTicks > 3)
            {
                if ((i + ticks) % 10 != 0)
                {
                    if (!MainMenu.inMainMenu)
                    {
                        if (Mathf.Abs(camX - waterObjects.xpositions[i]) > GameConfig.detailWaterBoneWindow)
                        {
                            continue;
                        }
                    }
                }
            }

            Transform tf = waterObjects.transforms[i];
            Vector3 pos = tf.position;
            Vector3 localPosition = tf.localPosition;
            float posLevelFor = levelFor(pos.x) - baseWaterLevel;
            // The height above the base level is divided by 11.29 and offset by 1.84, so 0 gives
            // 1.84 and 11.29 gives 2.84.
            localPosition.y = (posLevelFor / 11.29f) + 1.84f;
            tf.localPosition = localPosition;
        }

        for (int i = 0; i < frontWaterObjects.objects.Length; i++)
        {
            if (Level.current.intTicks > 3)
            {
                if ((i + ticks) % 10 != 0)
                {
                    if (!MainMenu.inMainMenu)
                    {
                        if (Mathf.Abs(camX - frontWaterObjects.xpositions[i]) > GameConfig.detailWaterBoneWindow)
                        {
                            continue;
                        }
                    }
                }
            }

            Transform tf = frontWaterObjects.transforms[i];
            Vector3 pos = tf.position;
            Vector3 localPosition = tf.localPosition;
            // Front bones use mult 1, taking the full front-layer height.
            float posLevelFor = splashLevelFor(pos.x, 1) - baseWaterLevel;
            localPosition.y = (posLevelFor / 11.29f) + 1.84f;
            tf.localPosition = localPosition;
        }
    }

    public void computeWaterLevel()
    {
        for (int j = 0; j < waterLevel.Length; j++)
        {
            waterLevel[j] = 0f;
            frontWaterLevel[j] = 0f;
        }

        foreach (WaterLayer waterLayer in waterLayers)
        {
            waterLayer.update();
            float heightMultiplier = Level.current.waterLevelWaveHeight / layersMaxHeight;
            if (waterLayer is WaterLayerDisturbance)
            {
                // The disturbance layer is added at its own scale, not normalised with the wave
                // layers.
                heightMultiplier = 1f;
            }

            for (int j = 0; j < waterLevel.Length; j++)
            {
                waterLevel[j] += waterLayer.waterLevel[j] * heightMultiplier;
                frontWaterLevel[j] += waterLayer.frontWaterLevel[j] * heightMultiplier;
            }
        }
    }

    public float splashLevelFor(float x)
    {
        // The default mult of 0.5 takes half of the front-layer height.
        return this.splashLevelFor(x, 0.5f);
    }

    public float splashLevelFor(float x, float mult)
    {
        int tx = xtoi(x);
        // Indices outside 0 to 498 return the flat base level; the upper bound keeps tx + 1 in
        // range, so x 299.5 gives index 499 and the base level.
        if (tx < 0 || tx >= waterLevel.Length - 1)
        {
            return Level.current.waterLevel;
        }

        float level = waterLevel[tx] + frontWaterLevel[tx] * mult;
        float next = waterLevel[tx + 1] + frontWaterLevel[tx + 1] * mult;
        float t = x - Mathf.Floor(x);
        // Interpolates between neighbouring samples; x 10.25 gives index 210 and t 0.25, so the
        // result is 0.75 of sample 210 plus 0.25 of sample 211.
        float final = (t * next) + ((1f - t) * level);
        return Level.current.waterLevel + final;
    }

    public float levelFor(float x)
    {
        int tx = xtoi(x);
        if (tx < 0 || tx >= waterLevel.Length - 1)
        {
            return Level.current.waterLevel;
        }

        float level = waterLevel[tx];
        float next = waterLevel[tx + 1];
        float t = x - Mathf.Floor(x);
        float final = (t * next) + ((1f - t) * level);
        return Level.current.waterLevel + final;
    }

    public int xtoi(float x)
    {
        // The cast truncates toward zero, so 3.7 gives 203 and -3.7 gives 197.
        return (int)x + off;
    }
}
