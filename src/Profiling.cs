/*
 * Times nested code regions with a stack held in two parallel lists of names and start times.
 * enterRegion pushes and leaveRegion pops, logging the elapsed milliseconds. Both do nothing
 * unless enabled is set.
 */
using System.Collections.Generic;

using UnityEngine;

public class Profiling
{
    public static List<string> regions = new List<string>();

    public static List<long> regionTimes = new List<long>();

    public static bool enabled = false;

    public static void enterRegion(string regionName)
    {
        if (!enabled)
        {
            return;
        }

        regions.Add(regionName);
        regionTimes.Add(getTime());
    }

    public static long getTime()
    {
        return System.DateTime.Now.Ticks;
    }

    public static void leaveRegion(string regionName)
    {
        if (!enabled)
        {
            return;
        }

        if (regions[regions.Count - 1] != regionName)
        {
            // A mismatched name is only logged; the top entry is still popped.
            Debug.Log("Regiion mismatch: " + regionName);
        }

        // DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds: 25000 ticks logs
        // 2.5.
        float elapsed = (getTime() - regionTimes[regionTimes.Count - 1]) / 10000.0f;

        Debug.Log("Region time: " + regionName + " " + elapsed);

        regions.RemoveAt(regions.Count - 1);
        regionTimes.RemoveAt(regionTimes.Count - 1);
    }
}
