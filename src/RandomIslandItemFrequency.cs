/*
 * Places items on the current screen in a way that repeats for the same island seed and screen.
 * generateItems resets the per-run state and builds the static set catalogue on first use. It then
 * shuffles the level's theme start points and the sets. Each set whose theme is present on the
 * screen gets attempts that pass with a chance equal to the theme's strength. Each passing attempt
 * picks an item and takes the first start point whose theme is one of the set's placers. The point
 * must pass water, support, clearance, bounds and spacing checks, and is then used up or
 * reshuffled. Finally the item is created with an offset.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class IslandPropertyItemFrequency : IslandProperty
{
    /// <summary>
    /// Working list of level start points for this run; generateItem removes entries as they are
    /// used.
    /// </summary>
    public List<LevelThemeStart> themeStarts;
    
    /// <summary>
    /// Static catalogue, filled once by init and shared by every instance.
    /// </summary>
    public static List<ItemGenSet> allSets;

    /// <summary>
    /// Counts every generateItem call, including ones that place nothing. It feeds the reuse-roll
    /// and reshuffle seeds, so changing the order of sets changes later placements.
    /// </summary>
    public int itemGenCount;
    public List<Item> createdItems;
    /// <summary>
    /// Counts, keyed by set name and placers, how often no start point matched.
    /// </summary>
    public Dictionary<string, int> placerErrors;

    public string getSeed()
    {
        // Joining the island seed and the screen name keeps results repeatable per screen while
        // making them differ between screens.
        return RandomIsland.current.jenkinsSeed+","+RandomIsland.current.getCurrentScreen().name;
    }
    public string[] exceptFields()
    {
        return new string[] { "createdItems", "themeStarts", "placerErrors" };
    }
    public void generateItems()
    {
        itemGenCount = 0;
        createdItems = new List<Item>();
        // init must run before allSets is read below; after the first build it returns at once.
        init();
        placerErrors = new Dictionary<string, int>();

        themeStarts = Tools.clone<LevelThemeStart>(Level.current.themeStarts);
        // This order decides which start point getStartForTheme returns first for each theme.
        themeStarts = Tools.shuffleJenkins <LevelThemeStart>(themeStarts, getSeed() + "shuffle");

        var setsToGenerate = allSets;
        // Shuffles a copy of allSets with the screen seed, so the set order repeats for the same
        // screen and seed.
        setsToGenerate = Tools.shuffleJenkins<ItemGenSet>(setsToGenerate, getSeed() + "sets");
        foreach (var s in setsToGenerate)
        {
            if (gensetAppropriateForThemes(s))
            {
                generateThemeItems(s);
            }
        }
    }
    public void generateThemeItems(ItemGenSet gs)
    {
        float str = RandomIsland.current.getCurrentScreen().themeStrength(gs.theme);
        int freq = gs.frequency;
        // A negative frequency -n means one attempt with a 1 in n chance. UnityEngine.Random.Range
        // with int bounds excludes the top, so -5 draws 0 to 4. This roll does not use the seed.
        if (freq < 0)
        {
            if (UnityEngine.Random.Range(0, -freq) == 0)
            {
                freq = 1;
            }else{
                freq = 0;
            }
        }
        for (int i = 0; i < freq; i++)
        {
            // Theme strength acts as the chance per attempt, so frequency 5 at strength 0.4 places
            // about two items. The attempt index in each tag keeps the attempts independent.
            if (Tools.jenkinsFloat(getSeed() + gs.name + i + "__mult", 0, 1) < str)
            {
                // Items are picked uniformly by index, so a name listed twice, such as skull or
                // coral2, is picked more often.
                int seedint = Tools.jenkinsRange(getSeed() + gs.name + i + "_I", 0, gs.items.Count);
                string s = gs.items[seedint];
                generateItem(s, gs);
            }
        }
    }
    public bool gensetAppropriateForThemes(ItemGenSet igs)
    {
        return RandomIsland.current.getCurrentScreen().themeStrength(igs.theme) >= 0.001f;
    }
    public void generateItem(string name, ItemGenSet gs)
    {
        itemGenCount++;

        LevelThemeStart lts = getStartForTheme(gs);
        // The attempt still counts in itemGenCount.
        if (lts == null)
        {
            if (GameConfig.warnOnRandom)
            {
                Debug.Log("空主题开始：" + gs.theme + "抵达" + name + " " + gs.getPlacersString());
            }
            return;
        }
        bool underwater = gs.underwater;
        // Underwater sets need water above the point by more than underwaterClearanceHeight, and
        // other sets need that not to hold. With clearance 5, a coral point at y 2 needs a water
        // level above 7.
        bool waterlevel= WaterController.current.levelFor(lts.x) > lts.y + gs.underwaterClearanceHeight;
        if (waterlevel != underwater)
        {
            return;
        }
        // hanging needs something solid directly above the point, grounded directly below.
        if (gs.hanging && !BlockMap.current.anythingAtWorldSpace(lts.x, lts.y + 1))
        {
            return;
        }
        if (gs.grounded && !BlockMap.current.anythingAtWorldSpace(lts.x, lts.y - 1))
        {
            return;
        }
        if (gs.emptyClearanceHeight > 0)
        {
            // Cells y up to y plus height minus 1 must be empty, so trees need 10 clear cells.
            for (int i = 0; i < gs.emptyClearanceHeight; i++)
            {
                if (BlockMap.current.anythingAtWorldSpace(lts.x, lts.y + i))
                {
                    return;
                }
            }
        }
        if (gs.solidClearanceLeft > 0)
        {
            // The ground row at y minus 1 must be solid from x out to the given distance
            // inclusive, so a clearance of 1 checks two cells.
            for (int i = 0; i <= gs.solidClearanceLeft; i++)
            {
                if (!BlockMap.current.anythingAtWorldSpace(lts.x - i, lts.y - 1))
                {
                    return;
                }
            }
        }
        if (gs.solidClearanceRight > 0)
        {
            for (int i = 0; i <= gs.solidClearanceRight; i++)
            {
                if (!BlockMap.current.anythingAtWorldSpace(lts.x + i, lts.y - 1))
                {
                    return;
                }
            }
        }
        // The point is kept or removed here, before the bounds and spacing checks, so points
        // failing those checks are still used up. Points failing the earlier checks stay in place.
        // A roll above reuseSpawnTileChance removes the point, so the default 0 nearly always
        // removes it; grass at 0.8 keeps it four times in five and reshuffles the list instead.
        float reuse = Tools.jenkinsFloat(getSeed() + itemGenCount + "_r", 0, 1);
        if (reuse > gs.reuseSpawnTileChance)
        {
            themeStarts.Remove(lts);
        }
        else
        {
            themeStarts = Tools.shuffleJenkins <LevelThemeStart>(themeStarts, getSeed() + "Shuffle" + itemGenCount);
        }

        if (lts.x < Level.current.levelMinX)
        {
            return;
        }
        if (lts.x > Level.current.levelMaxX)
        {
            return;
        }
        // Skips points within 1.2 of any item placed in this run, or within 3 of a placed item
        // with the 树 property.
        if (anyItemClose(lts.x, lts.y, 1.2f))
        {
            return;
        }
        if (treeClose(lts.x, lts.y))
        {
            return;
        }
        
        Item newItem = Item.CreateItem(name, lts.x, lts.y);//add the item to the world
        if (newItem == null)
        {
            // A failed creation adds nothing to createdItems.
            return;
        }
        createdItems.Add(newItem);
        // Each placed item drops by 0.25 and then shifts by a random offset between offsetLow and
        // offsetHigh, which is ±0.3 on x by default.
        newItem.transform.position += Vector3.down * 0.25f;
        var offset = Tools.randomBetweenVectors(gs.offsetLow, gs.offsetHigh);
        newItem.transform.position += offset;
        // Names containing 树 also get tree setup.
        if (name.Contains("树"))
        {
            ItemConstructorTree.setup(newItem);
        }
    }
    public bool anyItemClose(float x, float y, float dist = 1)
    {
        foreach (Item i in createdItems)
        {
            // The probe takes the item's own z, so only x and y differ.
            if (i.distanceToPoint(new Vector3(x, y, i.transform.position.z)) < dist)
                return true;
        }
        return false;
    }
    public bool treeClose(float x, float y)
    {
        foreach (Item i in createdItems)
        {
            if (i.hasProperty("树"))
            {
                if (i.distanceToPoint(new Vector3(x, y, i.transform.position.z)) < 3)
                    return true;
            }    
        }
        return false;
    }
    public LevelThemeStart getStartForTheme(ItemGenSet igs)
    {
        foreach (var ts in themeStarts)
        {
            // Returns the first start point, in the current order, whose theme is one of the set's
            // placers.
            if (igs.validPlacersDictionary.ContainsKey(ts.theme))
            {
                return ts;
            }
        }
        // Sets with no placers return null without being counted.
        if (igs.validPlacers.Count > 0)
        {
            string s = igs.name + ":" + igs.getPlacersString();
            if(!placerErrors.ContainsKey(s)) placerErrors[s] = 0;
            placerErrors[s]++;
        }
        return null;
    }

    public static void init()
    {
        // The catalogue is static and built once; later calls return at once.
        if (allSets != null)
        {
            return;
        }
        allSets = new List<ItemGenSet>();

        ItemGenSet igs = null;
        igs = addGenSet("树");
        igs.frequency = 5;
        igs.items = new List<string>() { "树" , "tree-big"};
        igs.theme = "树";
        igs.solidClearanceLeft = 1;
        igs.solidClearanceRight = 1;
        igs.emptyClearanceHeight = 10;
        igs.setPlacer("tree");
        igs.grounded = true;
        
        igs = addGenSet("coconut");
        igs.frequency = 5;
        igs.setPlacer("ground");
        igs.theme = "树";

        string groundPlacer = "ground";
        igs = addGenSet("rifle");
        igs.theme = "rifle";
        igs.setPlacer(groundPlacer);

        igs = addGenSet("explosion_crate");
        igs.theme = "explosives";
        igs.frequency = 1;
        igs.setPlacer(groundPlacer);

        igs = addGenSet("flint");
        igs.theme = "naturaltools";
        igs.frequency = 1;
        igs.setPlacer(groundPlacer);

        igs = addGenSet("boar");
        igs.frequency = 5;
        igs.theme = "boar";
        igs.setPlacer("animals_aggressive");

        igs = addGenSet("crab");
        igs.frequency = 5;
        igs.theme = "crab";
        igs.setPlacer("animals_aggressive");

        igs = addGenSet("shark");
        igs.frequency = 1;
        igs.theme = "shark";
        igs.underwater = true;
        igs.setPlacer("animals_water");

        igs = addGenSet("jellyfish");
        igs.frequency = 5;
        igs.theme = "jellyfish";
        igs.underwater = true;
        igs.setPlacer("animals_water");

        igs = addGenSet("coral");
        igs.frequency = 1;
        igs.items = new List<string>() { "coral1" , "coral2" , "coral2" , "coral3" };
        igs.theme = "vegetation";
        igs.setPlacer("vegetation");
        igs.underwater = true;
        igs.underwaterClearanceHeight = 5;

        igs = addGenSet("glowworm");
        igs.frequency = 2;
        igs.theme = "glowworm";
        igs.setPlacer("air");

        igs = addGenSet("chicken");
        igs.theme = "chicken";
        igs.frequency = 1;
        igs.setPlacer("animals_passive");
        
        igs = addGenSet("crate");
        igs.theme = "shipwreck_start";
        igs.frequency = 3;
        igs.setPlacer("ground");
        
        igs = addGenSet("plank_4");
        igs.theme = "shipwreck_start";
        igs.frequency = 3;
        igs.setPlacer("ground");

        igs = addGenSet("fish");
        igs.theme = "fish";
        igs.frequency = 8;
        igs.setPlacer("animals_water");
        igs.underwater = true;
        igs.items = new List<string>() { "fish-1", "fish-2" , "fish-3" , "fish-4"  , "fish-5" , "fish-6"  };

        // driedleaves gets a second set from the herbs list below.
        igs = addGenSet("driedleaves");
        igs.theme = "vegetation";
        igs.frequency = 2;
        igs.setPlacer("ground");

        igs = addGenSet("steel_crate_back");
        igs.theme = "ship_start";
        igs.frequency = 5;
        igs.setPlacer("ground");

        igs = addGenSet("beehive");
        igs.theme = "beehive";
        igs.frequency = 1;
        igs.setPlacer("hang");

        igs = addGenSet("stone_boulder");
        igs.theme = "roughness";
        igs.frequency = 10;
        igs.setPlacer("ground");

        // Two sets share the name bones but differ in placer.
        igs = addGenSet("bones");
        igs.items = new List<string>() { "bone1","bone2","bone3" };
        igs.frequency = 3;
        igs.setPlacer("ground");
        igs.theme = "boar";

        igs = addGenSet("bones");
        igs.items = new List<string>() { "bone1", "bone2", "bone3" };
        igs.frequency = 3;
        igs.setPlacer("human");
        igs.theme = "boar";

        var shrubs = new List<string>() { "yarrow" , "tomatobush" , "mushroomcrop" , "poisonedmushroomcrop" , "beanplant" , "poisonberrycrop" , "potatocrop" , "pumpkinpatch" , "watermelloncrop" };
        var herbs = new List<string>() { "grass1" , "grass2" , "driftwood1" , "driftwood2" , "driftwood3" , "driftwood4" , "driftwood5" , "driedleaves" };

        foreach (var str in shrubs)
        {
            igs = addGenSet(str);
            igs.items = new List<string>() {str};
            igs.theme = "shrubbery";
            igs.setPlacer("vegetation");
            // Every shrub except yarrow gets frequency -5, a single 1 in 5 attempt.
            if (str != "yarrow")
            {
                igs.frequency = -5;
            }
        }
        foreach (var str in herbs)
        {
            igs = addGenSet(str);
            igs.frequency = 1;
            if (str == "grass1")
            {
                igs.frequency = 20;
                igs.reuseSpawnTileChance = 0.8f;
            }
            if (str == "grass2")
            {
                igs.frequency = 20;
                igs.reuseSpawnTileChance = 0.8f;
            }
            if (str.Contains("driftwood"))
            {
                igs.frequency = 2;
                igs.offsetLow = Vector3.up * 0.2f;
                igs.offsetHigh = Vector3.up * 0.5f;
            }
            igs.items = new List<string>() { str };
            igs.theme = "vegetation";
            // Herbs may use either vegetation or ground start points.
            igs.setPlacers(new List<string>() { "vegetation" , "ground" });
        }

        igs = addGenSet("native");
        igs.theme = "human";
        igs.frequency = 1;
        igs.setPlacer("ground");

        // Replaces the default item list after setPlacer; skull fills three of the four slots.
        igs.items = new List<string>() { "native_spear","skull","skull","skull" };
        
        finalize();
    }
    
    /// <summary>
    /// Only logs item names missing from ItemProperties.defaults and, when warnOnRandom is set,
    /// themes getTheme cannot find; the sets stay in allSets either way.
    /// </summary>
    public static void finalize()
    {
        foreach (var igs in allSets)
        {
            foreach (var gensetItem in igs.items)
            {
                if (!ItemProperties.defaults.ContainsKey(gensetItem))
                {
                    Debug.Log("错误:无物品：" + gensetItem) ;
                }   
            }
            if (RandomIslandTheme.getTheme(igs.theme) == null && GameConfig.warnOnRandom)
            {
                Debug.Log("警告：合集中没有主题" + igs.name + ", " + igs.theme);
            }
        }
    }
    /// <summary>
    /// Appends a set with frequency 1 and its own name as the only item; allSets must already
    /// exist.
    /// </summary>
    public static ItemGenSet addGenSet(string name)
    {
        var igs = new ItemGenSet();
        igs.name = name;
        igs.items = new List<string>() { name };
        allSets.Add(igs);
        return igs;
    }
}
/// <summary>
/// Holds the placement rules for one group of items, read by generateThemeItems and generateItem.
/// </summary>
public class ItemGenSet
{
    public string name;
    public string theme;
    public bool underwater = false;
    public List<string> items;
    /// <summary>
    /// A positive value is the number of attempts per screen, 0 means none, and a negative value
    /// works as described in generateThemeItems.
    /// </summary>
    public int frequency = 1;
    public Vector3 offsetLow = Vector3.left*0.3f;
    public Vector3 offsetHigh = Vector3.right*0.3f;
    
    /// <summary>
    /// Chance that a used start point stays available.
    /// </summary>
    public float reuseSpawnTileChance = 0;
    public int emptyClearanceHeight = 0;

    public float underwaterClearanceHeight = 0;
    public int solidClearanceLeft = 0;
    public int solidClearanceRight = 0;

    public bool grounded;//no empty space below
    public bool hanging;//no empty space above

    /// <summary>
    /// getStartForTheme reads the dictionary, so change placers through setPlacer or setPlacers,
    /// which rebuild it; setPlacers keeps the caller's list.
    /// </summary>
    public List<string> validPlacers = new List<string>();
    public Dictionary<string,bool> validPlacersDictionary = new  Dictionary<string, bool>();
    public void setPlacer(string p)
    {
        // Only setPlacer with hang turns on hanging; setPlacers never does.
        if (p == "hang")
        {
            hanging = true;
        }
        validPlacers = new List<string>() { p };
        resetDictionary();
    }
    public void setPlacers(List<string> placers)
    {
        validPlacers = placers;
        resetDictionary();
    }
    public void resetDictionary()
    {
        validPlacersDictionary = new Dictionary<string, bool>();
        foreach (var p in validPlacers)
        {
            validPlacersDictionary[p] = true;
        }
    }
    public string getPlacersString()
    {
        string s = string.Empty;
        foreach (var ss in validPlacers)
        {
            // Leaves a trailing separator, as in vegetation, ground, followed by nothing.
            s += ss + ", " ;
        }
        return s;
    }
}
