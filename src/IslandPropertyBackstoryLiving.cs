/*
 * Gives a backstory with one fixed sentence and a fixed start screen at column 50, row 5.
 * overrideLevel returns housebase for that screen and an empty string, meaning no override, for
 * every other screen.
 */
using System.Collections.Generic;

public class IslandPropertyBackstoryLiving : IslandPropertyBackstory
{
    public override void init()
    {
        
    }
    
    public override List<string> getStory()
    {
        var s = new List<string>();
        s.Add("在海难过去几周之后，你在陆地上建造了房子。");
        return s;
    }
    public override int getStartX()
    {
        return 50; //ignored - whatever you say! (default level)
    }
    public override int getStartY()
    {
        return 5;
    }
    
    public override void gameStarted()
    {
    }

    public override string overrideLevel(int x, int y)
    {
        if (x == getStartX() && y == getStartY())
        {
            return "housebase";
        }
        return string.Empty;
    }
}
