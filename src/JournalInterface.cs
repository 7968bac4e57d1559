/*
 * Drives the journal window: three clickable tabs (log, menu, recipes), next and previous page
 * buttons, and the active JournalTab that draws the page contents. showContent builds the widgets
 * and restores the last chosen tab, hideContent destroys them, and update handles hover tinting,
 * page turns, tab switching and tab animations each frame. A nonzero menuTransition makes update
 * fade the screen and, once past its threshold, switch the game to the main menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class JournalInterface : ExtensibleInterface
{
	public List<UI> tabs;

	public static float buttonDampen = 0.2f;

	public UI tabLog;

	public UI tabMenu;

	public UI tabRecipes;

	public UI currentTabButton;

	public UIModelDisplay nextPage;

	public UIModelDisplay previousPage;

	public float newPageTurnY = 1.8f;

	public float newPageTurnX = 2.5f;

	public JournalTab currentTab;

	/// <summary>
	/// Index of the tab to reopen: 0 log, 1 menu, 2 recipes; defaults to the menu.
	/// </summary>
	public int lastTab = 1;

	public int interfaceShowing;

	/// <summary>
	/// Zero while idle; once positive, update raises it each frame to fade out and leave for the
	/// main menu.
	/// </summary>
	public float menuTransition;

	public static JournalInterface createJournalInterface()
	{
		JournalInterface journalInterface = new JournalInterface();
		journalInterface.setupExtensibleInterface("logbook");
		// Open size of the window; the setup call needs to run before these values are set.
		journalInterface.openWidth = 7f;
		journalInterface.openHeight = 5f;
		journalInterface.setPosition(0);
		return journalInterface;
	}

	public override List<ToolTipLine> getBaseToolTips()
	{
		string title = "日志";
		string desc = "在此查看日志、菜单和食谱！";
		string tip = "单击打开！";
		return ToolTipLine.fromValues(title, desc, tip);
	}

	public override bool hasInventory()
	{
		return false;
	}

	public override void showContent()
	{
		GUIHelper helper = new GUIHelper();
		// The list must exist before createTab runs, because createTab appends every tab it builds
		// to it.
		this.tabs = new List<UI>();
		this.tabMenu = this.createTab("Menu");
		this.tabLog = this.createTab("Log");
		this.tabRecipes = this.createTab("Recipes");
		// Stacks the three tabs vertically, left of the journal's center by 2.75 plus half a tab
		// width.
		helper.attachLayout(helper.vert(new object[]
		{
			this.tabLog,
			this.tabRecipes,
			this.tabMenu
		}, 0f), this.x - 2.75f - this.tabLog.width / 2f, this.y, this);
		float buttonSize = 0.6f;
		this.nextPage = helper.modelDisplay("gui/nextpage", false);
		this.nextPage.dampen = JournalInterface.buttonDampen;
		// With buttonSize 0.6 the extra offset is 0.4, so the next button sits at x + 2.9, y - 2.2
		// and the previous button at x - 2.9.
		this.nextPage.x = this.x + this.newPageTurnX + (1f - buttonSize);
		this.nextPage.y = this.y - this.newPageTurnY - (1f - buttonSize);
		this.nextPage.width = buttonSize;
		this.nextPage.height = buttonSize;
		this.nextPage.displayObject.name = "下一页";
		this.nextPage.setParent(this);
		// Hidden at first; update shows each button only while the current tab can turn that way.
		this.nextPage.visible = false;
		this.nextPage.updateLocation(true);
		this.nextPage.useApproximateMouseOver = true;
		this.previousPage = helper.modelDisplay("gui/previouspage", false);
		this.previousPage.dampen = JournalInterface.buttonDampen;
		this.previousPage.x = this.x - this.newPageTurnX - (1f - buttonSize);
		this.previousPage.y = this.y - this.newPageTurnY - (1f - buttonSize);
		this.previousPage.width = buttonSize;
		this.previousPage.height = buttonSize;
		this.previousPage.displayObject.name = "上一页";
		this.previousPage.setParent(this);
		this.previousPage.visible = false;
		this.previousPage.updateLocation(true);
		this.previousPage.useApproximateMouseOver = true;
		if (this.lastTab == 0)
		{
			this.setTab(new JournalTabLog());
		}
		else if (this.lastTab == 1)
		{
			this.setTab(new JournalTabMenu());
		}
		else if (this.lastTab == 2)
		{
			this.setTab(new JournalTabRecipes());
		}
	}

	public override void hideContent()
	{
		if (this.tabs != null)
		{
			foreach (UI tab in this.tabs)
			{
				tab.destroy();
			}
		}
		this.tabs = null;
		// The two page buttons are created together, so checking one covers both.
		if (this.nextPage != null)
		{
			this.nextPage.destroy();
			this.previousPage.destroy();
			this.nextPage = null;
			this.previousPage = null;
		}
		this.tabLog = null;
		this.tabMenu = null;
		this.tabRecipes = null;
		if (this.currentTab != null)
		{
			this.currentTab.destory();
			this.currentTab = null;
		}
	}

	public UI createTab(string name)
	{
		GUIHelper helper = new GUIHelper();
		helper.defaultFont = "Handwriting";
		// The model path uses the lower-cased name, e.g. "Menu" gives "gui/booktab-menu".
		UIModelDisplay tab = helper.modelDisplay("gui/booktab-" + name.ToLower(), false);
		tab.dampen = JournalInterface.buttonDampen;
		tab.displayObject.name = "Tab";
		tab.width = 2.5f;
		tab.height = 0.5f;
		tab.placeInWorld = true;
		UI label = helper.text(name, 0.8f, 20);
		label.x = tab.x + 0.1f;
		label.baseColor = Color.black;
		label.handleX = 1f;
		label.y = tab.y;
		// The label is the tab's first child; update reads tab.children[0] as this label.
		label.setParent(tab);
		label.dampen *= 0.25f;
		this.tabs.Add(tab);
		return tab;
	}

	public void setTab(JournalTab jt)
	{
		if (this.currentTab != null)
		{
			// Choosing the tab type already shown does nothing, and the new instance is dropped
			// without create.
			if (jt.GetType() == this.currentTab.GetType())
			{
				return;
			}
			this.currentTab.destory();
			// The milestone is recorded only when switching away from an existing tab.
			PlayerState.miscMilestone("journaltab");
		}
		if (jt is JournalTabLog)
		{
			this.currentTabButton = this.tabLog;
		}
		else if (jt is JournalTabRecipes)
		{
			this.currentTabButton = this.tabRecipes;
		}
		else if (jt is JournalTabMenu)
		{
			this.currentTabButton = this.tabMenu;
		}
		this.currentTab = jt;
		this.currentTab.create();
	}

	public override string openSound()
	{
		return "journalopen_**";
	}

	public override string closeSound()
	{
		return "journalclose_**";
	}

	public override void update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			base.swapOpenState(false);
		}
		if (this.nextPage != null)
		{
			if (this.nextPage.mOver())
			{
				GameObjectTools.setColor(this.nextPage.model, Color.white);
			}
			else
			{
				GameObjectTools.setColor(this.nextPage.model, new Color(0.7f, 0.7f, 0.7f, 1f));
			}
			if (this.previousPage.mOver())
			{
				GameObjectTools.setColor(this.previousPage.model, Color.white);
			}
			else
			{
				GameObjectTools.setColor(this.previousPage.model, new Color(0.7f, 0.7f, 0.7f, 1f));
			}
		}
		base.update();
		// Page buttons and tab clicks are only processed while the content is visible.
		if (this.contentVisibleTicks > 0)
		{
			if (this.currentTab != null)
			{
				this.previousPage.visible = this.currentTab.canTurn(-1);
				this.nextPage.visible = this.currentTab.canTurn(1);
				bool pageTurned = false;
				// Both buttons can be hit in one frame; the sound still plays only once.
				if (this.previousPage.mHit())
				{
					pageTurned = true;
					this.currentTab.turn(-1);
				}
				if (this.nextPage.mHit())
				{
					pageTurned = true;
					this.currentTab.turn(1);
				}
				if (pageTurned)
				{
					Audio.playSound("pageturn_**", Player.current.gameObject);
				}
				this.currentTab.update();
				foreach (UI tab in this.tabs)
				{
					// Tabs are pinned each frame to a height derived from the screen height.
					tab.y = UI.screenHeight * 0.5f - 3.65f;
				}
			}
			else if (this.previousPage != null)
			{
				this.previousPage.visible = false;
				this.nextPage.visible = false;
			}
			if (this.tabLog != null)
			{
				if (this.tabLog.mHit())
				{
					this.setTab(new JournalTabLog());
					this.currentTabButton = this.tabLog;
					this.lastTab = 0;
				}
				if (this.tabMenu.mHit())
				{
					this.setTab(new JournalTabMenu());
					this.currentTabButton = this.tabMenu;
					this.lastTab = 1;
				}
				if (this.tabRecipes.mHit())
				{
					this.setTab(new JournalTabRecipes());
					this.currentTabButton = this.tabRecipes;
					this.lastTab = 2;
				}
			}
		}
		if (this.tabs != null)
		{
			// Each element is cast to UIModelDisplay; createTab only ever adds that type.
			foreach (UIModelDisplay tab in this.tabs)
			{
				if (tab == null)
				{
					continue;
				}
				if (!(tab.model == null))
				{
					UI label = tab.children[0];
					// Selected tabs play "selected" forward, hovered tabs play "mover" forward,
					// and others play "mover" backwards; tint and label alpha dim in that order.
					if (this.currentTabButton == tab)
					{
						tab.model.animation.Blend("selected");
						tab.model.animation["selected"].normalizedSpeed = 5f;
						GameObjectTools.setColor(tab.model, Color.white);
						label.setAlpha(1f);
					}
					else if (tab.mOver())
					{
						tab.model.animation.Blend("mover");
						tab.model.animation["mover"].normalizedSpeed = 5f;
						GameObjectTools.setColor(tab.model, new Color(0.7f, 0.7f, 0.7f, 1f));
						label.setAlpha(0.75f);
					}
					else
					{
						tab.model.animation.Blend("mover");
						tab.model.animation["mover"].normalizedSpeed = -5f;
						GameObjectTools.setColor(tab.model, new Color(0.5f, 0.5f, 0.5f, 1f));
						label.setAlpha(0.5f);
					}
					// Clamping stops the reversed "mover" at its start and keeps "selected" within
					// its second half.
					tab.model.animation["mover"].normalizedTime = Mathf.Clamp01(tab.model.animation["mover"].normalizedTime);
					tab.model.animation["selected"].normalizedTime = Mathf.Clamp(tab.model.animation["selected"].normalizedTime, 0.5f, 1f);
				}
			}
		}
		if (this.menuTransition > 0f)
		{
			this.menuTransition += 0.005f;
			// The fade is twice the counter, so it is full at 0.5; the switch happens past 0.75,
			// about 150 updates after starting at 0.005.
			CameraControl.current.setFade("backtomenu", this.menuTransition * 2f);
			if (this.menuTransition > 0.75f)
			{
				MainMenu.inMainMenu = true;
				MainMenu.gameContext = "mainmenu";
				PlayerState.playerState = null;
				Player.current.destroyHandInterface();
				GameDebug.ghettoStackPush("MainMenuSwitch");
				Player.current.SwitchToLevel("mainmenu", false);
				GameDebug.ghettoStackPop();
				JournalTabLog.menuTransition();
				GUILayer.pop();
			}
		}
		else
		{
			if (this.tabs != null)
			{
				foreach (UI tab in this.tabs)
				{
					// Tab positions are only refreshed while no menu transition is running.
					tab.updateLocation(true);
				}
			}
		}
	}

	public static void log(string allTxt, bool force = false)
	{
		JournalTabLog.log(allTxt, force);
	}
}
