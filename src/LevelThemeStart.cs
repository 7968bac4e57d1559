/*
 * Holds a position and a theme name, which defaults to empty.
 */
using UnityEngine;

public class LevelThemeStart
{
    public float x;

    public float y;

    public string theme = string.Empty;

    public LevelThemeStart()
    {
    }
}
