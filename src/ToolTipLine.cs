/*
 * Tooltip lines sorted by an order key. The factory methods set order, size and colour for title,
 * body, padding and use lines. fixLines drops lines with negative order and returns the rest
 * sorted ascending, so titles come first and use text last. fromValues builds the usual title and
 * body plus an optional padded use line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ToolTipLine
{
	public string line;
	public int order = orderDescription;
	public Color color = Color.white;
	public int alignOverride = -100;
	public float size = 1;
	
	public static int orderTitle = 100;
	public static int orderDescription = 200;
	public static int orderDamage = 500;
	public static int orderPreUse = 900;
	public static int orderUse = 1000;
	
	public static int comp(ToolTipLine a, ToolTipLine b)
	{
		// Sorts ascending, so a title (100) compared with a body (200) gives -100 and comes first.
		return a.order - b.order;
	}
	
	public static List<ToolTipLine> sortLines(List<ToolTipLine> lines)
	{
		List<ToolTipLine> newLines = new List<ToolTipLine>();
	
		foreach(ToolTipLine l in lines)
		{
			newLines.Add(l);
		}
		
		// List.Sort is not stable, so lines with equal order may not keep their input order.
		newLines.Sort(comp);
		
		return newLines;
	}
	
	public static ToolTipLine fromString(string text)
	{
		ToolTipLine l = new ToolTipLine();
		l.line = text;
		return l;
	}
	
	public static List<ToolTipLine> fixLines(List<ToolTipLine> lines)
	{
		List<ToolTipLine> newLines = new List<ToolTipLine>();
		
		foreach(ToolTipLine l in lines)
		{
			if (l.order >= 0)
				newLines.Add(l);
		}
		
		lines = newLines;
		
		return sortLines(lines);
	}
	
	public static List<ToolTipLine> fromText(string text)
	{
		List<ToolTipLine> strs = new List<ToolTipLine>();
		
		return strs;
	}
	
	public static List<ToolTipLine> fromStringArray(string[] text)
	{
		List<ToolTipLine> lines = new List<ToolTipLine>();
		
		foreach(string line in text)
		{
		}
		
		return lines;
	}
	
	public static ToolTipLine header(string name)
	{
		ToolTipLine f = ToolTipLine.fromString(name);
		f.order = orderTitle;
		f.size = 1.5f;
		
		return f;
	}
	
	public static ToolTipLine body(string text)
	{
		ToolTipLine f = ToolTipLine.fromString(text);
		f.order = orderDescription;
		
		return f;
	}
	
	public static ToolTipLine usePadding()
	{
		ToolTipLine f = ToolTipLine.fromString(string.Empty);
		f.order = orderPreUse;
		
		return f;
	}
	
	public static ToolTipLine use(string text)
	{
		ToolTipLine f = ToolTipLine.fromString(text);
		f.order = orderUse;
		f.color = Color.red;
		
		return f;
	}
	
	public static List<ToolTipLine> fromValues(string header, string body, string use = "")
	{
		List<ToolTipLine> lines = new List<ToolTipLine>();
		
		lines.Add(ToolTipLine.header(header));
		lines.Add(ToolTipLine.body(body));
		
		// An empty use string adds neither the padding line nor the use line.
		if (use != string.Empty)
		{
			lines.Add(usePadding());
			lines.Add(ToolTipLine.use(use));
		}
		
		return lines;
	}
}
