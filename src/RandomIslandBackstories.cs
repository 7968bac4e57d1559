/*
 * Holds the base backstory and a starting-injury island property. The base class supplies empty
 * defaults and gives its start screen the 开始 theme. Its ji, jc and jb helpers derive an int, a
 * choice or a bool from the island seed plus a tag, so the same seed repeats every choice.
 * getRandomBackstory indexes the list from getRandomStories with a seeded roll.
 */
using System.Collections.Generic;

public class IslandPropertyBackstory : IslandProperty
{
    public string backstory = "通用的基本信息";

    /// <summary>
    /// Rebuilt on every call to getRandomStories.
    /// </summary>
    public static List<IslandPropertyBackstory> stories;
    public bool rafting = false;
    
    public virtual List<string> getStory()
    {
        return new List<string>();
    }
    public virtual string overrideLevel(int x, int y)
    {
        return string.Empty;
    }

    public override string text()
    {
        return string.Empty;
    }

    public static IslandPropertyBackstory getRandomBackstory()
    {
        var s = getRandomStories();
        int rint = Tools.jenkinsRange(RandomIsland.current.jenkinsSeed + "backstory", 0, s.Count);
        return s[rint];
    }
    
    public static List<IslandPropertyBackstory> getRandomStories()
    {
        stories = new List<IslandPropertyBackstory>();

// All five entries are the same crash instance, so any seeded index returns that one object.
var crasher = new IslandPropertyBackstoryCrash();
for (int i=0;i<5;i++){
        stories.Add(crasher);
        }

        return stories;
    }
    public virtual int getStartX()
    {
        return 50; //ignored - whatever you say! (default level)
    }
    public virtual int getStartY()
    {
        return 5;
    }
    public virtual void generateThemesForScreen(RandomScreen rs)
    {
        // The X coordinate is compared with getStartX and the Y coordinate with getStartY.
        if (rs.getX() == getStartX() && rs.getY() == getStartY())
        {
            rs.addCertainTheme("开始", 1f);
        }
    }
    public int ji(string seed, int low, int high)
    {
        return Tools.jenkinsRange(RandomIsland.current.jenkinsSeed + seed, low, high);
    }
    public string jc(string seed, string[] choices)
    {
        return choices[Tools.jenkinsRange(RandomIsland.current.jenkinsSeed + seed, 0, choices.Length)];
    }
    public bool jb(string seed)
    {
        // True when the roll in 0 to 100 falls below 50.
        return Tools.jenkinsRange(RandomIsland.current.jenkinsSeed + seed, 0, 100) < 50;
    }
}

public class IslandPropertyStartingInjury : IslandProperty
{
    public ItemPropertyDamage startingDamage;

    public override string modifyDescription(string descr)
    {
        return "开始伤害" + descr;
    }
    public override string text()
    {
        return string.Empty;
    }
    public override void init()
    {
        string seed = RandomIsland.current.jenkinsSeed;
        // Location and a severity between 10 and 50 come from the seed under separate tags;
        // gameStarted applies this damage to the player with a zero vector.
        startingDamage = new ItemPropertyDamageBreak();
        string[] locations = new string[] { ItemPropertyAnimal.locationChest, ItemPropertyAnimal.locationFoot, ItemPropertyAnimal.locationHead, ItemPropertyAnimal.locationHand };
        int locationIndex = Tools.jenkinsRange(seed + "_jnrar", 0, locations.Length - 1);
        startingDamage.location = locations[locationIndex];
        startingDamage.severity = Tools.jenkinsFloat(seed + "_seavsdv", 10f, 50f);
    }
    public override void gameStarted()
    {
        Player.current.item.damage(startingDamage, default(UnityEngine.Vector3));
    }
    public override float chance()
    {
        return 50f;
    }
}
