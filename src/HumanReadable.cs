/*
 * Builds random strings of ASCII letters and word-wraps text for display. The array overload wraps
 * each input string on its own and concatenates the results, so lines from neighbouring strings
 * are never merged. JournalPage collects lines and reports itself finished at 15.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JournalPage
{
	public List<string> lines = new List<string>();

	public bool finished()
	{
		return this.lines.Count >= 15;
	}
}

public class HumanReadable
{
    public static string randomString(int length)
    {
        string result = string.Empty;
        for (int i = 0; i < length; i++)
        {
            // Random.Range with int arguments excludes the upper bound, so the index stays within
            // 0 to 51 and always picks one of the 52 letters.
            result += "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ".Substring(UnityEngine.Random.Range(0, 52), 1);
        }
        return result;
    }

    public static string[] splitIntoLines(string[] instr, int maxLength)
    {
        List<string> lines = new List<string>();
        for (int i = 0; i < instr.Length; i++)
        {
            string[] wrappedLines = HumanReadable.splitIntoLines(instr[i], maxLength);
			foreach (var line in wrappedLines)
            {
                lines.Add(line);
            }
        }
        return lines.ToArray();
    }

    public static string[] splitIntoLines(string instr, int maxLength)
    {
        string[] words = instr.Split(new char[]
        {
            ' '
        });
        List<string> lines = new List<string>();
        lines.Add(string.Empty);
        for (int i = 0; i < words.Length; i++)
        {
            string word = words[i];
            // The separating space is not counted, and words are never split. Example: maxLength
            // 10 with "hello world" gives 5 + 5 >= 10, so "world" starts a second line.
            if (lines[lines.Count - 1].Length + word.Length >= maxLength)
            {
                lines.Add(string.Empty);
            }
            if (lines[lines.Count - 1].Length > 0)
            {
                lines[lines.Count - 1] += " ";
            }
            lines[lines.Count - 1] += word;
        }
        return lines.ToArray();
    }
}
