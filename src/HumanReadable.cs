using System;
using System.Collections.Generic;
using UnityEngine;

public class JournalPage
{
	public List<string> lines = new List<string>();

	/// <summary>
	/// A page counts as full at 15 lines.
	/// </summary>
	public bool finished()
	{
		return this.lines.Count >= 15;
	}
}

public class HumanReadable
{
    public static string randomString(int length)
    {
        string text = string.Empty;
        for (int i = 0; i < length; i++)
        {
            // The integer Range excludes its upper bound, so the index is 0 to 51 and covers all
            // 52 letters.
            text += "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ".Substring(UnityEngine.Random.Range(0, 52), 1);
        }
        return text;
    }

    public static string[] splitIntoLines(string[] instr, int maxLength)
    {
        List<string> list = new List<string>();
        for (int i = 0; i < instr.Length; i++)
        {
            string[] array = HumanReadable.splitIntoLines(instr[i], maxLength);
			foreach (var item in array)
            {
                list.Add(item);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Greedy word wrap on single spaces. The break test does not count the joining space: with
    /// maxLength 6, "aa bb cc" gives "aa bb" (2+2 &lt; 6) and then "cc" (5+2 &gt;= 6). A word
    /// longer than maxLength is never cut and stays whole on its own line.
    /// </summary>
    public static string[] splitIntoLines(string instr, int maxLength)
    {
        string[] array = instr.Split(new char[]
        {
            ' '
        });
        List<string> list = new List<string>();
        list.Add(string.Empty);
        string[] array2 = array;
        for (int i = 0; i < array2.Length; i++)
        {
            string text = array2[i];
            if (list[list.Count - 1].Length + text.Length >= maxLength)
            {
                list.Add(string.Empty);
            }
            if (list[list.Count - 1].Length > 0)
            {
                list[list.Count - 1] += " ";
            }
            list[list.Count - 1] += text;
        }
        return list.ToArray();
    }
}
