/*
 * Describes one screen of a randomly generated island: its level layout, whether it is mirrored,
 * and extra themes added for it. Its grid position is parsed from name, and most queries go
 * through RandomIsland.current for neighbours, ocean bounds, the start screen and theme data.
 * generateParameters takes the layout from the island map's path for pathNumber, or picks one at
 * random, and appends a variant number. themeStrength blends island themes, extra themes and the
 * strengths at the current map path's end points.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Random Screen
/// </summary>
public class RandomScreen
{
    public string overrideName;

    public string name; // e.g. "screen-5-5-7"

    public float roughness;

    public bool flipped;

    public string uid; // unique ID

    public int pathNumber; // used to specify a particular path number in a loop

    public List<RandomIslandTheme> extraThemes; // extra themes for easy one-upsers

    public string allocateFail = string.Empty; // allocation failure

    public void init()
    {
        // Random.Range with ints excludes the upper bound, so values 0..9 are drawn and five of
        // the ten give a flipped screen.
        flipped = UnityEngine.Random.Range(0, 10) < 5;

        roughness = UnityEngine.Random.Range(0.0f, 1.0f);

        overrideName = "base";

        if (UnityEngine.Random.Range(0, 10) < 3)
        {
            overrideName = "cave";
        }
        else if (UnityEngine.Random.Range(0, 10) < 3)
        {
            overrideName = "towater";
        }

        overrideName = string.Empty;
    }

    /// <summary>
    /// Generate parameters for this level
    /// </summary>
    public void generateParameters()
    {
        RandomIsland curr = RandomIsland.current;
        string path = curr.map.pathOverride(curr.map.paths[pathNumber]);

        if (path != string.Empty)
        {
            // A "?" becomes "flipped" or nothing with even odds, e.g. "cave?" turns into
            // "caveflipped" or "cave". Either way the flag is read from the text and stripped,
            // leaving "cave".
            if (path.Contains("?"))
            {
                path = path.Replace("?", UnityEngine.Random.Range(0, 100) < 50 ? string.Empty : "flipped");
            }

            flipped = path.Contains("flipped");
            overrideName = path.Replace("flipped", string.Empty);
        }
        else
        {
            flipped = UnityEngine.Random.Range(0, 100) < 50;
            overrideName = randomLevelName();
        }

        // Applied after both branches, so a chosen "cave" ends up as one of "cave1" to "cave5".
        overrideName = postProcessLevelName(overrideName);
    }

    public string randomLevelName()
    {
        string[] availNames = new string[]
        {
            "base",
            "cave",
            "plains"
        };

        return availNames[UnityEngine.Random.Range(0, availNames.Length)];
    }

    public string postProcessLevelName(string baseName)
    {
        if (baseName == "base" || baseName == "cave" || baseName == "plains" || baseName == "beach")
        {
            // The int Range excludes 6, giving suffixes 1 to 5. "underwater" always gets 1, and
            // other names are returned as they are.
            return baseName + UnityEngine.Random.Range(1, 6);
        }

        if (baseName == "underwater")
        {
            return baseName + "1";
        }

        return baseName;
    }

    public string getDebugString()
    {
        // Markers stack in order: a starting screen that failed allocation and is flipped reads
        // like "!uid ##cave3_f", padded to 30 characters.
        string rv = overrideName;
        if (startingLevel())
        {
            rv = "##" + rv;
        }
        if (allocateFail != string.Empty)
        {
            rv = "!" + uid + " " + rv;
        }
        
        if (overrideName != string.Empty && flipped)
        {
            rv += "_f";
        }
        return rv.PadRight(30);
    }

    public void addRemoveTheme(string theme)
    {
        RandomIslandTheme r = new RandomIslandTheme();
        r.name = theme;
        // Uses -100 at both ends of the distribution, where addCertainTheme uses the given amount.
        r.distribution = RandomIslandTheme.linear(-100.0f, -100.0f);
        addExtraTheme(r);
    }

    public void addCertainTheme(string theme, float amount=1.0f)
    {
        RandomIslandTheme r = new RandomIslandTheme();
        r.name = theme;
        r.distribution = RandomIslandTheme.linear(amount, amount);
        addExtraTheme(r);
    }

    public void addExtraTheme(RandomIslandTheme theme)
    {
        // The list is created on first use, so extraThemes stays null on screens with no extra
        // themes.
        if (extraThemes == null)
        {
            extraThemes = new List<RandomIslandTheme>();
        }

        extraThemes.Add(theme);
    }

    public void createAmbientItems()
    {
        RandomIsland.current.itemFreq.generateItems();
    }

    /// <summary>
    /// Gets the strength of a particular theme toward the left end of the screen.
    /// Used to handle visitPoints
    /// </summary>
    ///
    public float getLeftStrength(string theme)
    {
        // With mapHack set, the path's start and end points add nothing to themeStrength.
        if (GameConfig.mapHack)
        {
            return 0.0f;
        }
        RandomIsland curr = RandomIsland.current;
        IslandMapPathDefinition map = curr.getCurrentMapPath();
        return curr.pointThemeStrength(map.startPoint.position, theme);
    }

    public float getRightStrength(string theme)
    {
        if (GameConfig.mapHack)
        {
            return 0.0f;
        }
        RandomIsland curr = RandomIsland.current;
        IslandMapPathDefinition map = curr.getCurrentMapPath();
        return curr.pointThemeStrength(map.endPoint.position, theme);
    }

    /// <summary>
    /// Return the strength of a particular theme on this level.
    /// </summary>
    /// <returns>The strength.</returns>
    /// <param name="theme">Theme.</param>
    public float themeStrength(string theme)
    {
        RandomIslandTheme t = RandomIslandTheme.getTheme(theme);

        if (t == null)
        {
            if (GameConfig.warnOnRandom) Debug.Log("Getting null theme: " + theme);
            return 0.0f;
        }

        float ts1 = RandomIslandTheme.getThemeStrength(RandomIsland.current.themes, theme, name);
        float ls = getLeftStrength(theme);
        float rs = getRightStrength(theme);

        float extra = RandomIslandTheme.getThemeStrength(extraThemes, theme, name);

        // Worked example: island 0.4, extra 0, left 0.2 and right 0.6 give 0.4 + 0 + 0.4 = 0.8. A
        // multiplication factor whose own strength is 0.5 then halves this to 0.4.
        float spEffect = (ls + rs) / 2.0f;

        float totalEffect = ts1 + extra + spEffect;

        if (t.multiplicationFactors != null)
        {
            foreach (string mul in t.multiplicationFactors)
            {
                // Each factor is resolved through themeStrength itself, so factors can chain
                // through other themes.
                totalEffect *= themeStrength(mul);
            }
        }

        return totalEffect;
        
    }

    public bool validForCap(string name)
    {
        return name == "towater";
    }

    public RandomScreen left()
    {
        return RandomIsland.current.getScreen(getX() - 1, getY());
    }

    public RandomScreen right()
    {
        return RandomIsland.current.getScreen(getX() + 1, getY());
    }
    
    public string checkLevelName()
    {
        return string.Empty;
    }
    
    public bool water(string name)
    {
        // Names containing "towater" are excluded, so "underwater1" counts as water and "towater"
        // does not.
        return name.Contains("water") && !name.Contains("towater");
    }

    public bool ocean(string name)
    {
        return name.Contains("ocean");
    }

    public bool plains(string name)
    {
        return name.Contains("plains");
    }

    public bool cave(string name)
    {
        return name.Contains("cave");
    }
    public bool inOcean()
    {
        RandomIsland isl = RandomIsland.current;
        // With lowx 0, highx 20 and oceanWidth 2, columns 0, 1, 18 and 19 are ocean, and oceanEdge
        // matches the first land columns, 2 and 17.
        if (getX() < RandomIsland.current.lowx + isl.oceanWidth)
        {
            return true;
        }

        if (getX() > RandomIsland.current.highx - 1 - isl.oceanWidth)
        {
            return true;
        }

        return false;
    }

    public bool oceanEdge()
    {
        RandomIsland isl = RandomIsland.current;
        if (getX() == RandomIsland.current.lowx + isl.oceanWidth)
        {
            return true;
        }

        if (getX() == RandomIsland.current.highx - 1 - isl.oceanWidth)
        {
            return true;
        }

        return false;
    }

    public bool startingLevel()
    {
        return getX() == RandomIsland.current.startX && getY() == RandomIsland.current.startY;
    }

    public bool doubleSplit(string name)
    {
        return name == "doublesplit";
    }
    public bool singleSplit(string name)
    {
        return name == "cavesplit";
    }
    public bool lake(string name)
    {
        return name == "lake";
    }
    public bool toWater(string name)
    {
        return name == "towater";
    }
    public int getY()
    {
        // Splits on "-": "screen-5-5-7" gives the parts screen, 5, 5, 7, so Y is part 2 and X is
        // part 1, both 5. A name with fewer parts, or a non-number in that place, throws.
        return int.Parse(name.Split("-".ToCharArray())[2]);
    }
    public int getX()
    {
        return int.Parse(name.Split("-".ToCharArray())[1]);
    }
    public int baseY()
    {
        return 5;
    }
}
