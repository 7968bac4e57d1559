/*
 * Runs the title screen each frame: it builds the play button, volume sliders, an update-check
 * label and a start-up popup, then polls GUI buttons by name to pick a game mode and fade into
 * play. Start creates the widgets and sends the version request. Update uses the frame counter
 * ticks to fade them in, and the names it polls must match those set in Start, playHit and
 * generateGame. Picking a mode stores it in the static gameContext and starts the startingGame
 * ramp. When the ramp passes 1, saved player state is loaded or startNewGame opens the intro
 * chosen by gameContext, and the static inMainMenu flag then skips most of Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour {
	public UI updateDisplay;
	public HttpRequest updateRequest;
	public Button play;
	public Button reset;
	public Slider soundVolume;
	public Slider musicVolume;
	public bool housingClicked = false;
	public static bool inMainMenu = true;
	public static bool assetsNotFound = false;
	
	public UI popupOK;
	public UI popupWebsite;
	public int ticks;
	/// <summary>
	/// Fade-out progress for leaving the menu. 0 means idle, and any positive value grows by 0.01
	/// per frame until it passes 1.
	/// </summary>
	public float startingGame;

	/// <summary>
	/// Mode chosen on the menu, read by startNewGame to pick the intro and to name the new mod.
	/// </summary>
	public static string gameContext = "";
	
	public UI backButton;
	
	void Start () {
		// Initialize some things early on
		GUILayer._init ();
		ScriptingTest.init ();
		AudioPreload.init ();

		// Setup update check
		updateDisplay = UI.create ();
		updateDisplay.textSize /= 3f;
		updateDisplay.displayObject.renderer.material.color = new Color32((byte)Mathf.RoundToInt(148f), (byte)Mathf.RoundToInt(180f), (byte)Mathf.RoundToInt(170f), (byte)255);
		updateDisplay.displayObject.name = "更新显示";
		Config cfg = Config.getConfig ();
		// The request URL carries the config key and the current version, and Update reads the
		// reply once the request has finished.
		updateRequest = HttpRequest.request ("http://updates.example/games/title/version/" + cfg.key + "/" + GameConfig.version + "/");
		
		Logging.start();
		
		play = Button.createButton ();
		play.textDisplay.setText ("开始", -1f);
		play.name = "开始";
		reset = Button.createButton ();
		reset.textDisplay.setText ("重置", -1f);
		
		soundVolume = Slider.createSlider ();
		soundVolume.text.textSize /= 3f;
		soundVolume.text.setText ("声音", -1f);
		soundVolume.height /= 2f;

		musicVolume = Slider.createSlider ();
		musicVolume.text.textSize /= 3f;
		musicVolume.text.setText ("音乐", -1f);
		musicVolume.height /= 2f;

		soundVolume.prog = Config.getConfig ().soundVolume;
		musicVolume.prog = Config.getConfig ().musicVolume;

		soundVolume.x = 15.2f;
		soundVolume.y = 0.3f;

		musicVolume.x = 13.5f;
		musicVolume.y = 0.3f;
		
		// The missing-assets notice takes priority, and the welcome popup is skipped in the
		// editor.
		if (assetsNotFound) {
			createAssetsNotFoundPopup ();
		} else if (!Application.isEditor) {
			createStartPopup ();
		}
	}
	
	public void createAssetsNotFoundPopup() {
		GUILayer.push ();
		GUIHelper helper = new GUIHelper ();
		helper.defaultFont = "Handwriting";
		helper.backing ();
		
		List<string> str = new List<string> ();
		str.Add ("未找到关卡文件！");
		str.Add ("");
		str.Add ("请确保资产/已在游戏之后提取。");
		str.Add ("If you're playing on Steam, try reinstalling.");
		str.Add ("If you still can't make the game work, please email me at");
		str.Add ("support@studio.example!");
		
		List<UI> items = new List<UI> ();
		foreach (string s in str) {
			UI ui = helper.text (s, 1f, 1000);
			ui.height = 0.3f;
			items.Add (ui);
		}
		
		LayoutVert vert = helper.vert (items.ToArray (), 0f);
		vert.align = -1;
		
		helper.attachLayout (vert, UI.screenWidth * 0.5f, UI.screenHeight * 0.5f, null);
		
		Logging.logError("未找到资产文件");
	}
	
	public void createStartPopup() {
		GUILayer.push ();
		GUIHelper helper = new GUIHelper ();
		helper.defaultFont = "Handwriting";
		helper.backing ();
		
		List<string> str = new List<string> ();
		str.Add ("欢迎来到Alpha 8 - 音乐更新档！");
		str.Add ("");
		str.Add ("");
		str.Add ("我们隆重推出此更新档，里面包含");
		str.Add ("Jordan Hale所作的全新音轨。分数");
		str.Add ("会随着你游戏改变，与游戏世界中的事件相呼应。");
		str.Add ("");
		str.Add ("这次更新后，下次将迎来大规模岛屿更新。");
		str.Add ("会加入更多深层探索。");
		str.Add ("");
		str.Add ("查看道路地图，获取更多游戏");
		str.Add ("信息 - 希望您会和我们一样体会到游戏的乐趣！");
		str.Add ("");
		str.Add ("- Alex & Sam");
		str.Add ("");
		str.Add ("");
		
		List<UI> items = new List<UI> ();
		foreach (string s in str) {
			UI ui = helper.text (s, 1f, 1000);
			ui.height = 0.3f;
			items.Add (ui);
		}

		LayoutVert vert = helper.vert (items.ToArray (), 0f);
		vert.align = -1;
		
		// Update keeps these references to detect clicks, and OK pops the layer pushed above and
		// clears both references.
		popupWebsite = helper.button ("", "查看道路地图");
		popupOK = helper.button ("", "OK");
		
		LayoutHoriz horiz = helper.horiz (new System.Object[]{popupWebsite, popupOK}, 5f);
		
		Layout layout = helper.vert (new System.Object[]{vert, horiz}, 0.1f);
		
		helper.attachLayout (layout, UI.screenWidth * 0.5f, UI.screenHeight * 0.5f, null);
	}
	
	/// <summary>
	/// Polls a start button named name and a reset button named name plus _reset, matching the
	/// names generateGame assigns, and does nothing once the game has started.
	/// </summary>
	public void checkButton(string name, string mapName) {
		if(!inMainMenu)return;
		if (GUILayer.buttonHit (name)) {
			gameContext = mapName;
			// Starts the ramp only if it is idle, so repeated clicks don't restart it.
			if(startingGame < 0.01f)startingGame = 0.01f;
			housingClicked = false;
			GUILayer.push ();
		}

		// The editor column's reset button is ignored. Other modes log the reset and clear the
		// hibernated state stored for that map set.
		if(GUILayer.buttonHit(name + "_reset") && name != "editor")
		{
			Dictionary<string, string> args = new Dictionary<string, string> ();
			args.Add ("gameEvent", "reset");
			args.Add ("mapSet", mapName);
			Logging.logSpecific(args);
			LevelHibernate.clearState(mapName);
		}
	}

	void Update () {
		if(GameConfig.mapHack && Input.GetKeyDown(KeyCode.M)) {
			MapInterface.createMapInterface ();
		}
		ticks++;
		
		if (popupOK != null && popupOK.mHit ()) {
			popupOK = null;
			popupWebsite = null;
			GUILayer.pop ();
		}
		
		if (popupWebsite != null && popupWebsite.mHit ()) {
			Application.OpenURL("https://docs.google.com/document/d/ROADMAP_DOCUMENT_ID");
		}

		if(inMainMenu && Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit();
		}

		// Fades out the back-to-menu overlay by 0.005 a frame, about 200 frames from full.
		if(CameraControl.current.getFade ("backtomenu") > 0f) {
			CameraControl.current.setFade ("backtomenu", CameraControl.current.getFade ("backtomenu") - 0.005f);
		}

		if (GameConfig.shootingVideo) {
			soundVolume.prog = 1.0f;
			musicVolume.prog = 0f;
		}
		
		if (GUILayer.buttonHit ("back")) {
			GUILayer.pop ();
		}

		// The normal mode uses islandb or islanda depending on the 3D flag.
		if (GameConfig.new3D) {
			checkButton ("normal", "islandb");
		} else {
			checkButton ("normal", "islanda");
		}
		
		checkButton ("housing", "housing");
		checkButton ("dev", "dev");
		checkButton ("mtest", "mtest");
		checkButton ("random", "random");
		checkButton ("editor", "editor");
		
		// Once playing, the sliders just mirror the saved config and the rest of the menu logic is
		// skipped.
		if (!inMainMenu) {
			soundVolume.prog = Config.getConfig ().soundVolume;
			musicVolume.prog = Config.getConfig ().musicVolume;
			return;
		}

		soundVolume.x = 15.2f;
		soundVolume.y = 0.3f;

		musicVolume.x = 13.5f;
		musicVolume.y = 0.3f;
		
		if(inMainMenu) {
			FlexibleInventory.resetAll ();
			IconManager.reset ();
		}
		
		bool start = false;
		// F1, working in the editor or after F9, pushes a layer and starts the game this frame,
		// skipping the ramp.
		if(KeyboardTools.GetDeveloperKey(KeyCode.F1))
		{
			GUILayer.push();
			start = true;
		}
		
		if (startingGame > 0f || start) {
			
			startingGame += 0.01f;
			if(startingGame > 1f || start) {
				startingGame = 0f;
				inMainMenu = false;
				
				GameManager.cleanUp ();
				
				// A saved player state is restored if one loads, and otherwise a new game starts
				// from gameContext.
				PlayerState.loadPlayerState ();

				if (PlayerState.playerState != null) {
					Player.current.loadState ();
					Player.current.resetCamera ();
				} else {
					startNewGame ();
				}
			}
		}

		// Slider values are copied to audio and config only when they change, so the config is not
		// saved every frame.
		if (Mathf.Abs(Audio.gameMasterVolume - soundVolume.prog) > 0.001f || Mathf.Abs(Audio.musicMasterVolume - musicVolume.prog) > 0.0001f) {
			Audio.gameMasterVolume = soundVolume.prog;
			Audio.musicMasterVolume = musicVolume.prog;
			Config.getConfig ().soundVolume = soundVolume.prog;
			Config.getConfig ().musicVolume = musicVolume.prog;
			Config.save ();
		}

		// Matches the play button's name set in Start and opens the mode picker.
		if (inMainMenu && GUILayer.buttonHit ("开始")) {
			playHit();
		}
		
		float tOffX = -2.3f;
		float tOffY = 2.4f;
		
		play.x = 15f + tOffX;
		play.y = 0.5f + tOffY;
		// The alpha ramps from 0 at tick 25 to 1 at tick 75, and the sliders fade in later, from
		// ticks 140 and 150.
		play.baseAlpha = (ticks - 25f) / 50f;
		play.height = 0.5f;
		
		reset.x = 13.5f + tOffX;
		// The reset button is pushed 100000 units down, off screen.
		reset.y = 0.5f + tOffY + 100000f;
		reset.setAlpha((ticks - 50f) / 50f);
		reset.height = 0.5f;

		soundVolume.setAlpha((ticks - 140f) / 50f);
		musicVolume.setAlpha((ticks - 150f) / 50f);
		
		if(GameConfig.sixteenByNine()) {
			reset.x -= 0.5f;
			play.x -= 0.5f;
			reset.y -= 0.2f;
			play.y -= 0.2f;
		}
		
		// Fades the menu in over the first 50 ticks, e.g. tick 25 gives fade 0.5. While leaving,
		// the fade is startingGame times 1.1, which reaches full near 0.91.
		if(ticks < 50f) {
			CameraControl.current.setFade("menufade",1f - ((float)ticks) / 50f);
		}

		if(startingGame > 0f) {
			CameraControl.current.setFade("menufade",startingGame * 1.1f);
		}

		if (inMainMenu) {
			// Game and music volume fall as the menu fade rises.
			Audio.gameVolume = 1.0f - CameraControl.current.getFade ("menufade");
			Audio.musicVolume = 1.0f - CameraControl.current.getFade ("menufade");
		}
		
		updateDisplay.x = 0.1f;
		updateDisplay.y = 0.1f;
		updateDisplay.maxLength = 256;
		updateDisplay.handleX = -1f;
		updateDisplay.handleY = -1f;

		if(updateRequest.finished()) {
			LitJson.JsonData data = null;
			
			// An empty reply or a parse failure leaves data null, so the label keeps its last
			// checking text.
			try {
				if(updateRequest.data() != "")data = LitJson.JsonMapper.ToObject(updateRequest.data());
			} catch {
			}
			if(data != null) {
				float ver = (float)(data["version"]);
				// The server version is compared as a float against the local version string,
				// which is parsed independently of culture.
				if(ver > float.Parse(GameConfig.version, System.Globalization.CultureInfo.InvariantCulture)) {
					updateDisplay.setText ("新版本可用！" + data["human_version"], -1f);
				} else {
					updateDisplay.setText ("汉化版：" + GameConfig.versionName, -1f);
				}
			}
		} else {
			// Cycles the dots every 40 ticks in 10-tick steps, and the last two steps show the
			// same text.
			if(ticks % 40 < 10) {
				updateDisplay.setText ("检查更新", -1f);
			} else if(ticks % 40 < 20) {
				updateDisplay.setText ("检查更新。", -1f);
			} else if(ticks % 40 < 30) {
				updateDisplay.setText ("检查更新……", -1f);
			} else {
				updateDisplay.setText ("检查更新……", -1f);
			}
		}

		// Runs once, on the second frame.
		if(ticks == 2) {
			Level.current.setWeather (new LevelWeatherStormy(), -1);
		}
		
		GameObject mm = GameObject.Find ("MainMenuObject");
		Camera c = Camera.allCameras [0];
		
		// Children of the menu object whose names contain hide are hidden every frame.
		foreach (GameObject g in GameObjectTools.getAllGameObjects(mm)) {
			if (g.name.Contains ("hide") && g.renderer != null) {
				g.renderer.enabled = false;
			}
		}
		
		GameObject plane = GameObject.Find ("Plane002");
		GameObjectTools.setAlpha (plane, ((float)ticks - 30f) / 50f);
		
		// In the menu, the menu object sits in front of the camera and the player is parked 10
		// units below its start with zero velocity. Once playing, the menu object moves far behind
		// the camera.
		if (inMainMenu) {
			mm.transform.position = new Vector3 (c.transform.position.x, c.transform.position.y, 10f);
			
			Player.current.transform.position = Player.startLocation + Vector3.down * 10f;
			GameObjectTools.setVelocity (Player.current.rigidbody, Vector3.zero);
		} else {
			
			mm.transform.position = new Vector3 (c.transform.position.x, c.transform.position.y, -10000f);
			
		}
	}
	
	/// <summary>
	/// Needs gameContext set first. Any context other than editor, random or dev that lacks island,
	/// such as housing or mtest, opens housing.
	/// </summary>
	public static void startNewGame() {
		Level.ticks = 0.2f;
		Level.totalTicks = 0.2f;
		
		PlayerState.playerState = new PlayerState ();
		
		PlayerState.playerState.currentMod = new Mod();
		PlayerState.playerState.currentMod.id = MainMenu.gameContext;
		PlayerState.playerState.currentMod.name = MainMenu.gameContext;
		Player.current.resetProperties();
		Debug.Log ("开始新游戏：" + gameContext);
		if (MainMenu.gameContext == "editor") {
			Player.current.showEditor ();
		} else if (MainMenu.gameContext == "random") {
			// The random mode builds a fresh island, reseeds it and turns off the depth, 3D and
			// editor flags.
			PlayerState.playerState.currentMod.island = new RandomIsland();
			PlayerState.playerState.currentMod.randomIsland.resetJenkinsSeed();
			PlayerState.playerState.currentMod.randomIsland.init();
			GameConfig.depthRunning = false;
			GameConfig.new3D = false;
			GameConfig.newDepth3D = false;
			GameConfig.showEditor = false;
			Player.current.showRandomIntro ();
		} else if (MainMenu.gameContext == "dev") {
			Player.current.showDev ();
		} else if(!gameContext.Contains("island")) {
			Player.current.showHousing();
		} else {
			Player.current.showIntro();
		}
		
		Player.current.resetHandInterface ();
	}
	
	/// <summary>
	/// Opens the mode picker on a new GUI layer with three columns. When their flags are set, the
	/// middle column becomes editor, multiplayer test or dev, in that priority. The back button's
	/// name matches the back check in Update, which pops this layer.
	/// </summary>
	public void playHit() {
		GUILayer.push ();
		GUIHelper helper = new GUIHelper ();
		helper.backing ();
		
		Layout normalGame = generateGame ("旧关卡", "normal", "gui/basegame");
		Layout housingGame;
		if (GameConfig.showEditor) {
			housingGame = generateGame ("Editor", "editor", "gui/freebuild");
		} else if (GameConfig.multiplayerTest) {
			housingGame = generateGame ("多玩家测试", "mtest", "gui/freebuild");
		} else if (GameConfig.showDevOnMenu) {
			housingGame = generateGame ("Dev", "dev", "gui/randomgen");
		} else {
			housingGame = generateGame("自由建造", "housing", "gui/freebuild");
		}
		Layout randomGame = generateGame ("随机", "random", "gui/randomgen");
		
		backButton = helper.button ("", "返回");
		backButton.name = "back";
		
		Layout horiz = helper.horiz (new System.Object[]{randomGame, housingGame, normalGame}, 1f);
		LayoutPad pad = helper.pad (backButton, 14f, 1f);
		pad.alignX = -1;
		
		Layout vert = helper.vert (new System.Object[]{horiz, pad}, 1f);
		
		helper.attachLayout (vert, 8f, UI.screenHeight / 2f-1f, null);
	}
	
	public Layout textPad(UI text) {
		GUIHelper helper = new GUIHelper ();
		return helper.pad (text, 1f, 0.25f);
	}
	
	public Layout generateGame(string name, string shortname, string texture) {
		// The handwriting font applies only to widgets created before the font is cleared at the
		// end.
		UI.defaultFont = "Handwriting";
		GUIHelper helper = new GUIHelper ();
		UI text = helper.text (name, 1.4f, 20);

		UI image = helper.image (texture);
		image.width = image.height = 3.6f;
		// Each thumbnail gets a random tilt between -7 and 7.
		image.rotation = Random.Range(-7f, 7f);

		UI frame = helper.image ("gui/levelframe");
		frame.width = frame.height = 3.85f;
		frame.baseAlpha = 0f;

		Layout overlay = helper.overlay (new System.Object[]{frame,image});
		
		Layout vert = helper.vert (new System.Object[]{textPad(text), overlay}, 0.1f);
		
		UI resetButton = helper.button ("", "重置");
		UI startButton = helper.button ("", "开始");
		
		// These names are what checkButton polls in Update.
		startButton.name = shortname;
		resetButton.name = shortname + "_reset";
		
		Layout buttons = helper.horiz (new System.Object[]{textPad(resetButton), textPad(startButton)}, 0.75f);
		UI.defaultFont = "";
		
		return helper.vert (new System.Object[]{vert, buttons}, 0.1f);
	}
}
