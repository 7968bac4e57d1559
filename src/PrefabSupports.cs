/*
 * Builds plank structures from the x, y, width and height supplied by PrefabBase. A support is one
 * straight plank stretch. A bridge spans a gap only when its row is empty along the span and
 * terrain exists just past both ends. A pier lays a deck under the same rule and then drops legs
 * down to the ground.
 */
using UnityEngine;

public class PrefabSupport : PrefabBase
{
	public override void create ()
	{
        // A prefab taller than it is wide runs vertically; a tie goes horizontal.
        if (height > width)
        {
            createPlankStretch(x, y, x, y + height);
        }
        else
        {
            createPlankStretch(x, y, x + width, y);
        }
	}
}
public class PrefabBridge : PrefabBase
{
	public override void create ()
	{
        float edge = 0.5f;
        // Ends are inset by 0.5; with x 10 and width 6 the span is sampled at 10.5 through 15.5
        // and anchors are checked at 9.5 and 16.5.
        float startx = x+edge;
        float endx = x + width - edge;

        float floatheight = 0;
        // Outside the random game context, the checked row and the bridge sit 0.5 lower.
        if (MainMenu.gameContext != "random")
        {
            floatheight = -0.5f;
        }

        for (float xAttempt= startx;xAttempt<=endx;xAttempt++)
        {
            if (BlockMap.current.anythingAtWorldSpace(xAttempt, y + floatheight))
            {
                return;//can't create - we intersect with terrain
            }
        }
        if (!BlockMap.current.anythingAtWorldSpace(startx-1, y+floatheight))
        {
            return;
        }
        if (!BlockMap.current.anythingAtWorldSpace(endx+1, y + floatheight))
        {
            return;
        }

        bool supports = lobj.properties.ContainsKey("supports");
        bool rigid = lobj.properties.ContainsKey("rigid");
        createBridge(startx, y+height+floatheight, endx, y + height + floatheight, supports, rigid);
	}
}

public class PrefabPier : PrefabBase
{
    public override void create()
    {
        for (float xAttempt = x; xAttempt < x + width; xAttempt++)
        {
            if (BlockMap.current.anythingAtWorldSpace(xAttempt, y + height))
            {
                return;//can't create - we intersect with terrain
            }
        }
        int connections = 2;
        if (!BlockMap.current.anythingAtWorldSpace(x - 1, y + height))
        {
            connections--;
            return;
        }
        if (!BlockMap.current.anythingAtWorldSpace(x + width + 1, y + height))
        {
            connections--;
            return;
        }
        if (connections == 0)
        {
            Debug.Log("世界空间没有连接物");
        }
        // depth is static and shared, so the deck is drawn at 10 and the legs, plus anything
        // created after this pier, at 12.
        PrefabBase.depth = 10;
        createPlankStretch(x, y + height, x + width, y + height);
        PrefabBase.depth = 12;

        int[] plankLengths = getPlankLength(x, y + height, x + width, y + height);
        float drawX = 0;
        // Runs one more time than there are planks, giving a leg at the start, at each join and at
        // the end; each step moves 1.025 per unit of plank length.
        for (int attempt = 0; attempt <= plankLengths.Length; attempt++)
        {
            int worldSpacey = (int)(y + height);
            while (true)
            {
                // Probes down from the deck row and stops at the first solid cell or once it is
                // more than 30 cells below the deck.
                worldSpacey--;
                if (BlockMap.current.anythingAtWorldSpace((int)(x + drawX), worldSpacey))
                {
                    break;
                }
                if (worldSpacey < (y + height - 30))
                {
                    break;
                }
            }
            createPlankStretch(x + drawX + 0.1f, y + height, x + drawX, worldSpacey);
            if (attempt < plankLengths.Length)
            {
                drawX += plankLengths[attempt] * 4.1f / 4;
            }
        }
    }
}
