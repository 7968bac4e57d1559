/*
 * Flood-fills a grid of tile ids, starting from each tile whose id is "121", and then rewrites the
 * tiles based on what the fill reached. pathfind first sets every land tile to an unmarked blocker
 * and every other tile to filled ground. The fill turns reached ground into air and reached
 * blockers into marked blockers. tiles and width must be set before pathfind runs.
 */
using UnityEngine;

public class BlockPathfinding
{
    public static int tileStateBlocker = 1;

    /// <summary>
    /// Left at 0 by default, which is distinct from the other three states.
    /// </summary>
    public static int tileStateAir;

    public static int tileStateFilledGround = 2;

    public static int tileStateBlockerUnmarked = 3;

    public string[] tiles;

    public int[] tileState;

    public int width;

    public int height;

    /// <summary>
    /// Explicit stack for the fill; a cell is pushed only when it changes from ground to air, so
    /// each cell is pushed at most once.
    /// </summary>
    public int[] markNext = new int[80000];

    public int markCount;

    public BlockPathfinding()
    {
    }

    public void pathfind()
    {
        tileState = new int[tiles.Length];
        for (int i = 0; i < tileState.Length; i++)
        {
            if (BlockBehaviour.isLandTile(tiles[i]))
            {
                tileState[i] = tileStateBlockerUnmarked;
            }
            else
            {
                tileState[i] = tileStateFilledGround;
            }
        }

        for (int j = 0; j < tiles.Length; j++)
        {
            if (tiles[j] == "121")
            {
                doMark(j);
            }
        }

        for (int k = 0; k < tiles.Length; k++)
        {
            bool t = tileState[k] == tileStateBlockerUnmarked;
            if (MainMenu.gameContext != "random")
            {
                t = false;
            }

            // Unreached ground, and in the "random" context also unmarked blockers, is cleared to
            // "0" unless it is "103"; reached air that was "0" becomes "-1".
            if (((tileState[k] != tileStateFilledGround) ? t : true))
            {
                if (!(tiles[k] == "103"))
                {
                    tiles[k] = "0";
                }
            }
            else if (tileState[k] == tileStateAir && tiles[k] == "0")
            {
                tiles[k] = "-1";
            }
        }
    }

    public void doMark(int i)
    {
        mark(i);
        while (markCount > 0)
        {
            markCount--;
            int tmpI = markNext[markCount];
            markNeighbors(tmpI);
        }
    }

    public void markNeighbors(int i)
    {
        mark(i - 1);
        mark(i + 1);
        // Neighbours come from index arithmetic with width as the row stride; with width 10, cell
        // 23 reaches 22, 24, 13 and 33.
        mark(i - width);
        mark(i + width);
        if (MainMenu.gameContext == "random")
        {
            mark(i - 1 - width);
            mark(i - 1 + width);
            mark(i + 1 - width);
            mark(i + 1 + width);
        }
    }

    public void mark(int i)
    {
        if (i < 0 || i >= tiles.Length)
        {
            return;
        }

        if (tileState[i] == tileStateBlocker || tileState[i] == tileStateAir)
        {
            return;
        }

        // A reached blocker is marked but not pushed, so the fill stops there.
        if (tileState[i] == tileStateBlockerUnmarked)
        {
            tileState[i] = tileStateBlocker;
            return;
        }

        tileState[i] = tileStateAir;
        markNext[markCount] = i;
        markCount++;
    }
}
