/*
 * Rolls a crash backstory from the island seed. It chooses plane or ship, whether the craft came
 * down on the island, whether the player is rafting, which side to start on and, for rafts, how
 * many days were spent drifting. Small word helpers assemble these choices into one story
 * sentence, which init also writes to the stories debug file. The same fields later drive the
 * start column, the themes added to screens, starting hunger and thirst, and the intro that lifts
 * the player out of water and adds a raft.
 */
using System.Collections.Generic;

public class IslandPropertyBackstoryCrash : IslandPropertyBackstory
{
    public string type = string.Empty;
    public bool rafting = false;
    public bool onIsland = false;
    public int travelTime = 0;
    public bool flipStart = false;

    public override void init()
    {
        // The seed is replaced before setupName and before every jc, jb and ji call below, so the
        // name and all rolled choices follow from the new value.
        RandomIsland.current.jenkinsSeed = UnityEngine.Random.Range(0, 1f).ToString();//randomize to deal with save overwriting issues
        RandomIsland.current.setupName();

        type = jc("type", new string[] { "plane", "ship" });
        onIsland = jb("onsadfasdf");
        // Rafting is only possible when the craft did not end up on the island.
        rafting = jb("rafitng") && !onIsland;
        flipStart = jb("flipstart");
        if (rafting)
        {
            // travelTime stays 0 unless rafting, which keeps travelText empty and leaves
            // gameStarted without effect.
            travelTime = ji("fasr", 0, 4);
        }

        var story = getStory();
        string total = string.Empty;
        foreach (var s in story)
        {
            total += s + " ";
        }
        Tools.writeStringToDebugFile(total + "\n", "stories");
    }

    public string craftWord()
    {
        if (type == "plane")
        {
            return "plane";
        }
        return "ship";
    }
    public string sinkWord()
    {
        if (type == "plane")
        {
            return "crashed";
        }
        if (onIsland)
        {
            return "四处跑";
        }
        return "sunk";
    }
    public string locationWords()
    {
        if (type == "plane")
        {
            if (onIsland)
            {
                return "into";
            }
            return "在海上";
        }
        if (onIsland)
        {
            return "on";
        }
        return "在海上";
    }
    public string islandName()
    {
        if (onIsland)
        {
            var i = RandomIsland.current;

            if (i.nameKnown)
            {
                return i.name;
            }
            return "一座岛";
        }
        return string.Empty;
    }
    public string generateFirstLine()
    {
        // For a plane on an island whose name is unknown, this builds 你的plane crashed into 一座岛
        // followed by a full stop.
        string total = "你的" + craftWord() + " " + sinkWord() + " " + locationWords();
        // islandName is empty away from the island, so no extra space is added in that case.
        if (islandName() != string.Empty)
        {
            total += " " + islandName();
        }
        total += ".";
        return total;
    }
    public string leftPlace()
    {
        if (onIsland)
        {
            return "stranded";
        }
        if (rafting)
        {
            return "在水上！";
        }
        return "在水里！";
    }
    public string raftText()
    {
        if (rafting)
        {
            return "有救生筏";
        }
        return string.Empty;
    }
    public string travelText()
    {
        if (travelTime > 0)
        {
            if (travelTime == 1)
            {
                return "在你看到陆地之前漂浮1天。";
            }
            return "漂浮" + travelTime + "直到你看到陆地。";
        }
        return string.Empty;
    }
    public string injuries()
    {
        var r = RandomIsland.current;
        // Returns the text of the first starting-injury property on the island, or an empty string
        // when there is none.
        foreach (var i in r.properties)
        {
            if (i is IslandPropertyStartingInjury)
            {
                var injury = i as IslandPropertyStartingInjury;
                return injury.text();
            }
        }
        return string.Empty;
    }
    public string generateSecondLine()
    {
        string total = "你离开了" + leftPlace();
        if (raftText() != string.Empty)
        {
            total += " " + raftText();
        }
        if (injuries() != string.Empty)
        {
            total += " " + injuries();
        }
        total += ".";
        return total;
    }
    public override void gameStarted()
    {
        //based on the amount of travel time, deduct needs
        if (travelTime > 0)
        {
            // Hunger and thirst are assigned from capacity scaled by drift days; with travelTime 2
            // and capacity 100, hunger becomes 40 and thirst about 66.7.
            Player.current.hunger.hunger = (Player.current.hunger.capacity * travelTime) / 5f;
            Player.current.thirst.thirst = (Player.current.thirst.capacity * travelTime) / 3f;
        }
    }
    public override List<string> getStory()
    {
        string total = generateFirstLine();
        if (generateSecondLine() != string.Empty)
        {
            total += " " + generateSecondLine();
        }
        if (travelText() != string.Empty)
        {
            total += " " + travelText();
        }
        var a = new List<string>();
        a.Add(total);
        return a;
    }
    public override int getStartX()
    {
        var r = RandomIsland.current;
        // With lowx 0, highx 100 and oceanWidth 10, the start column is 10 or 89 on the island and
        // 0 or 99 at sea; flipStart picks the low side.
        if (onIsland)
        {
            if (flipStart)
            {
                return r.lowx + r.oceanWidth;
            }
            return r.highx - r.oceanWidth - 1;
        }
        if (flipStart)
        {
            return r.lowx;
        }
        return r.highx - 1;
    }
    public override int getStartY()
    {
        return 5;
    }
    public override void generateThemesForScreen(RandomScreen rs)
    {
        base.generateThemesForScreen(rs);
        //where does our character start?
        if (travelTime == 0)
        {
            // Only when the player did not drift does the screen get the craft type as a theme.
            // Beach screens also get type_start and shipwreck_start, the themes tied to the crate,
            // plank_4 and steel_crate_back item sets.
            rs.addCertainTheme(type, 1f);
			
            if (rs.overrideName.Contains("beach"))
            {
                rs.addCertainTheme(type + "_start", 1f);
                rs.addCertainTheme("shipwreck_start", 1f);
            }
        }
    }
    public override void intro()
    {
        // Raises the player in 0.5 unit steps until underWater reports false, before any raft is
        // created.
        while (Player.current.underWater())
        {
            Player.current.gameObject.transform.position += UnityEngine.Vector3.up * 0.5f;
        }

        if (rafting)
        {
            Player.current.createRaft();
        }
    }
}
