/*
 * Global static settings for an overridden random island: width, tilesets and tint, plus
 * multipliers and offsets for fog, bloom, lights, waves, wind and the player light. enabled starts
 * false, and any code may change these values at runtime.
 */
using UnityEngine;

public class RandomIslandOverride
{
    public static bool enabled;
    public static int width = 8;
    public static int tileset = 3;
    public static int waterTileset = 2;
    public static Color tint = new Color(.40f, .55f, .50f);

    public static bool lightingOverride = true;
    public static float fogNearMultiplier = 1;
    public static float fogFarMultiplier = 1;
    public static float bloomMultiplier = 1.1f;
    public static float bloomSpreadMultiplier = 1f;
    public static float backlightIntensityMultiplier = .8f;
    public static float frontlightIntensityMultipler = .8f;
    public static float backlightOffsetY = 1f; 

    public static bool disablePlayerLight = true;

    public static float waveHeight = 1.5f;
    public static float wind = 4f;
    public static float human = 1f;
}
