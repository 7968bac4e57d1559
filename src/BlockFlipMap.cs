/*
 * Swaps a tile id with its partner from a fixed table of five pairs, in either direction, and
 * returns any other id unchanged. The table is built on the first call and kept in a static field
 * for later calls.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BlockFlipMap
{
    public static string[][] replaces;

    public BlockFlipMap()
    {
    }

    public static string replace(string inTile)
    {
        if (replaces == null)
        {
            List<string[]> l = new List<string[]>();
            l.Add(new string[]
            {
                "108",
                "109"
            });
            l.Add(new string[]
            {
                "57",
                "58"
            });
            l.Add(new string[]
            {
                "60",
                "61"
            });
            l.Add(new string[]
            {
                "62",
                "63"
            });
            l.Add(new string[]
            {
                "65",
                "66"
            });
            replaces = l.ToArray();
        }

        // Pairs are scanned in order and the first match wins; for example "57" returns "58" and
        // "58" returns "57".
        for (int i = 0; i < replaces.Length; i++)
        {
            if (inTile == replaces[i][0])
            {
                return replaces[i][1];
            }
            else if (inTile == replaces[i][1])
            {
                return replaces[i][0];
            }
        }

        return inTile;
    }
}
