/*
 * Keeps the player's journal log. Text is wrapped into 18-character lines and appended to static
 * JournalPage objects, while log also shows short-lived on-screen lines that updateStatic fades in
 * and out. The tab instance draws pages two at a time as a spread, so tab page n shows pages 2n
 * and 2n+1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JournalTabLog : JournalTab
{
	public static List<UI> logDisplay = new List<UI>();

	public static List<JournalPage> pages = new List<JournalPage>();

	public List<UI> text;

	public static Dictionary<string, bool> seenLogText = new Dictionary<string, bool>();

	/// <summary>
	/// Player tick of the last accepted log; starting at -20000 means the 1500-tick gap check never
	/// blocks the first message.
	/// </summary>
	public static int lastLog = -20000;

	public static JournalPage currentPage;

	public static bool storyGiven;

	public static string[] logSplit(string log, int length = 70)
	{
		return HumanReadable.splitIntoLines(log, length);
	}

	public static int timeSinceLog()
	{
		return Player.current.ticks - JournalTabLog.lastLog;
	}

	/// <summary>
	/// Destroys the on-screen lines and discards all pages; on its next run, updateStatic creates a
	/// new first page with its opening line.
	/// </summary>
	public static void menuTransition()
	{
		foreach (UI ui in JournalTabLog.logDisplay)
		{
			ui.destroy();
			JournalTabLog.logDisplay = new List<UI>();
		}
		JournalTabLog.currentPage = null;
		JournalTabLog.pages = new List<JournalPage>();
		JournalTabLog.lastLog = -20000;
	}

	/// <summary>
	/// Opens the first page if needed, then sets each on-screen line's alpha from its age in ticks.
	/// Alpha rises from 0 to 1 over the first 20 ticks and falls from 1 between ticks 500 and 520;
	/// after 550 the line is dropped from logDisplay. For example, at 510 ticks alpha is 0.5.
	/// </summary>
	public static void updateStatic()
	{
		if (JournalTabLog.currentPage == null)
		{
			JournalTabLog.newPage();
			JournalTabLog.addText("第一天");
		}
		foreach (UI ui in Tools.clone<UI>(JournalTabLog.logDisplay))
		{
			float alpha = 1f;
			float fadeOutStart = 500f;
			if ((float)ui.ticks < 20f)
			{
				alpha = (float)ui.ticks / 20f;
			}
			if ((float)ui.ticks > fadeOutStart)
			{
				alpha = 1f - ((float)ui.ticks - fadeOutStart) / 20f;
			}
			ui.baseAlpha = alpha;
			if ((float)ui.ticks > fadeOutStart + 50f)
			{
				JournalTabLog.logDisplay.Remove(ui);
			}
		}
	}

	public override void update()
	{
		base.update();
	}

	/// <summary>
	/// Allows a turn while the target spread starts within the page list: with 5 pages, turning
	/// from spread 1 to 2 is allowed (2*2+1 = 5 ≤ 5), but from 2 to 3 it is not (7 &gt; 5).
	/// </summary>
	public override bool canTurn(int direction)
	{
		return this.page + direction >= 0 && (this.page + direction) * 2 + 1 <= JournalTabLog.pages.Count;
	}

	/// <summary>
	/// Builds one page as a left-anchored column of handwriting text at (x, y). Out-of-range page
	/// numbers produce nothing, which covers a spread's missing right page. Lines starting with 天
	/// get an eight-space indent, and the default font is reset to empty afterwards.
	/// </summary>
	public void createPage(int page, float x, float y)
	{
		this.text = new List<UI>();
		GUIHelper helper = new GUIHelper();
		List<object> rows = new List<object>();
		if (page < 0 || page >= JournalTabLog.pages.Count)
		{
			return;
		}
		UI.defaultFont = "Handwriting";
		for (int i = 0; i < JournalTabLog.pages[page].lines.Count; i++)
		{
			string line = JournalTabLog.pages[page].lines[i];
			if (line.StartsWith("天"))
			{
				line = "        " + line;
			}
			UI ui = helper.text(line, 0.8f, 100);
			ui.baseColor = new Color(0.08235294f, 0.07058824f, 0.03137255f, 1f);
			ui.handleX = -1f;
			ui.anchor = true;
			rows.Add(helper.pad(ui, 1f, 0.18f));
			this.cleanUp.Add(ui);
			this.text.Add(ui);
		}
		UI.defaultFont = string.Empty;
		LayoutPad layoutPad = helper.pad(helper.vert(rows.ToArray(), 0.08f), 8f, 5f);
		layoutPad.alignY = 1;
		helper.attachLayout(layoutPad, x, y, Player.current.journalInterface);
	}

	public override void create()
	{
		base.create();
		this.setPage(this.page);
	}

	public override void turn(int direction)
	{
		base.turn(direction);
		this.setPage(this.page);
	}

	/// <summary>
	/// Destroys the previous spread's UI, then lays out pages 2·page and 2·page+1 left and right of
	/// the journal interface's centre, both shifted left by 1.3.
	/// </summary>
	public void setPage(int page)
	{
		foreach (UI ui in this.cleanUp)
		{
			ui.destroy();
		}
		this.cleanUp = new List<UI>();
		float x = Player.current.journalInterface.x;
		float y = Player.current.journalInterface.y;
		float pageOffsetX = 1.6f;
		float shiftX = 1.3f;
		float offsetY = -0.4f;
		this.createPage(page * 2, x - pageOffsetX - shiftX, y + offsetY);
		this.createPage(page * 2 + 1, x + pageOffsetX - shiftX, y + offsetY);
	}

	public static void newPage()
	{
		JournalTabLog.currentPage = new JournalPage();
		JournalTabLog.pages.Add(JournalTabLog.currentPage);
	}

	/// <summary>
	/// Makes sure a page exists, then appends the wrapped lines, starting a new page whenever the
	/// current one reports finished, so long text spills across pages.
	/// </summary>
	public static void addText(string text)
	{
		if (JournalTabLog.currentPage == null)
		{
			JournalTabLog.newPage();
			JournalTabLog.addText("第一天");
		}
		foreach (string line in JournalTabLog.logSplit(text, 18))
		{
			JournalTabLog.currentPage.lines.Add(line);
			if (JournalTabLog.currentPage.finished())
			{
				JournalTabLog.newPage();
			}
		}
	}

	/// <summary>
	/// Unless force is set, the text is dropped in each of these cases: filming, UI hidden, the
	/// random context before the story is given, the main menu, within 1500 player ticks of the
	/// last accepted log, or text already logged once. Accepted text always goes into the journal;
	/// on-screen lines follow only when visibleLogs is on or force is set.
	/// </summary>
	public static void log(string allTxt, bool force = false)
	{
		if (!force)
		{
			if (GameConfig.shootingVideo)
			{
				return;
			}
			if (GameConfig.hideUI)
			{
				return;
			}
			if (!JournalTabLog.storyGiven && MainMenu.gameContext == "random")
			{
				return;
			}
			if (MainMenu.inMainMenu)
			{
				return;
			}
			if (Player.current.ticks - JournalTabLog.lastLog < 1500)
			{
				return;
			}
			if (JournalTabLog.seenLogText.ContainsKey(allTxt))
			{
				return;
			}
		}
		JournalTabLog.lastLog = Player.current.ticks;
		JournalTabLog.seenLogText[allTxt] = true;
		JournalTabLog.addText(allTxt);
		if (!force && !Config.getConfig().visibleLogs)
		{
			return;
		}
		string[] lines = JournalTabLog.logSplit(allTxt, 70);
		// Lines are added last-first, each at y = 1.2 + 0.28 × the current logDisplay count; with
		// two lines already shown, the next one starts at 1.76.
		for (int i = lines.Length - 1; i >= 0; i--)
		{
			string line = lines[i];
			GUIHelper helper = new GUIHelper();
			helper.layerOverride = null;
			helper.addToLayer = false;
			UI.defaultFont = "Handwriting";
			UI ui = helper.text(line, 1f, 100);
			ui.x = 0.25f;
			ui.y = 1.2f + (float)JournalTabLog.logDisplay.Count * 0.28f;
			ui.handleX = -1f;
			UI.defaultFont = string.Empty;
			JournalTabLog.logDisplay.Add(ui);
		}
	}
}
