/*
 * Builds the journal's settings page: sound and music sliders, three option tickboxes, and menu
 * and quit buttons, stacked vertically and attached beside the journal interface. On each update,
 * values pass through the widgets' bind calls into Audio and Config, the config is saved when
 * anything changed, and the two buttons are handled. update reads the widgets that create builds,
 * so create must run first.
 */
using System.Collections.Generic;

public class JournalTabMenu : JournalTab
{
	public Slider musicSlider;
	public Slider soundSlider;
	public Tickbox authentic;
	public Tickbox showLog;
	public Tickbox fullScreenMap;
	public Button menuButton;
	public Button quitButton;

	public override void create()
	{
		base.create();
		GUIHelper guiHelper = new GUIHelper();
		guiHelper.defaultFont = "Handwriting";
		guiHelper.textColor = new UnityEngine.Color(0.08235294f, 0.07058824f, 0.03137255f, 1f);
		this.soundSlider = guiHelper.slider("声音");
		this.soundSlider.text.baseColor = UnityEngine.Color.black;
		this.soundSlider.backing.setTexture("gui/slider-book-backing");
		this.soundSlider.gadget.setTexture("gui/slider-book-gadget");
		this.musicSlider = guiHelper.slider("音乐");
		this.musicSlider.text.baseColor = UnityEngine.Color.black;
		this.musicSlider.backing.setTexture("gui/slider-book-backing");
		this.musicSlider.gadget.setTexture("gui/slider-book-gadget");
		this.showLog = guiHelper.tickbox("在游戏中显示日志");
		this.showLog.gadget.setTexture("gui/book-tickbox");
		this.authentic = guiHelper.tickbox("真实模式");
		this.authentic.gadget.setTexture("gui/book-tickbox");
		this.fullScreenMap = guiHelper.tickbox("全屏地图（标签）");
		this.fullScreenMap.gadget.setTexture("gui/book-tickbox");
		this.quitButton = guiHelper.button("gui/button-book", "退出游戏");
		this.menuButton = guiHelper.button("gui/button-book", "菜单");
		this.quitButton.width *= 1.5f;
		this.menuButton.width *= 1.5f;
		Layout layout = guiHelper.vert(new object[]
		{
			this.soundSlider,
			this.musicSlider,
			this.showLog,
			this.authentic,
			this.fullScreenMap,
			this.menuButton,
			this.quitButton
		}, 0.1f);
		// Every flattened widget of the layout goes into cleanUp, the list inherited from
		// JournalTab, rather than only the top-level entries.
		foreach (UI widget in layout.flatten(0f, 0f, true))
		{
			this.cleanUp.Add(widget);
		}
		JournalInterface journalInterface = Player.current.journalInterface;
		// The column is placed 1.6 units right of the journal interface's centre.
		guiHelper.attachLayout(layout, journalInterface.x + 1.6f, journalInterface.y, journalInterface);
		this.update();
	}

	public override bool canTurn(int direction)
	{
		// This tab is a single page, so every turn request is refused.
		return false;
	}

	public override void update()
	{
		base.update();
		// The summed volume and the tickbox-versus-config mismatches are captured before the bind
		// calls, so a change made this frame can be detected afterwards.
		float volumeBefore = Audio.gameMasterVolume + Audio.musicMasterVolume;
		bool tickboxChanged = this.showLog.enabled != Config.getConfig().visibleLogs;
		tickboxChanged |= (this.authentic.enabled != Config.getConfig().authenticMode);
		tickboxChanged |= (this.fullScreenMap.enabled != Config.getConfig().fullScreenMap);
		// For a slider's first two ticks, bind returns the existing volume and seeds the slider
		// with it; after that it returns the slider's position, so the Audio volume follows the
		// slider.
		Audio.gameMasterVolume = this.soundSlider.bind(Audio.gameMasterVolume);
		Audio.musicMasterVolume = this.musicSlider.bind(Audio.musicMasterVolume);
		Config.getConfig().visibleLogs = this.showLog.bind(Config.getConfig().visibleLogs);
		Config.getConfig().authenticMode = this.authentic.bind(Config.getConfig().authenticMode);
		Config.getConfig().fullScreenMap = this.fullScreenMap.bind(Config.getConfig().fullScreenMap);
		float volumeAfter = Audio.gameMasterVolume + Audio.musicMasterVolume;
		// Config.save runs only on frames where something changed, not on every update.
		if (volumeBefore != volumeAfter || tickboxChanged)
		{
			Config.getConfig().soundVolume = Audio.gameMasterVolume;
			Config.getConfig().musicVolume = Audio.musicMasterVolume;
			Config.getConfig().visibleLogs = this.showLog.enabled;
			Config.save();
		}
		if (this.menuButton != null)
		{
			this.menuButton.height = 1f;
		}
		if (this.quitButton != null)
		{
			this.quitButton.height = 1f;
		}
		// A click counts only while menuTransition is 0. The game is quick-saved before
		// menuTransition is set to 0.01, so repeated clicks during the transition do not save
		// again.
		if (this.menuButton.mHit() && Player.current.journalInterface.menuTransition == 0f)
		{
			LevelHibernate.quickSave();
			Player.current.journalInterface.menuTransition = 0.01f;
		}
		if (this.quitButton.mHit())
		{
			// Application.Quit closes a built player but does nothing inside the Unity editor.
			UnityEngine.Application.Quit();
		}
	}
}
