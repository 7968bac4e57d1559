/*
 * Sends game telemetry as HTTP GET requests. start reports platform and resolution, update emits a
 * ping with play time and fps once every 3001 calls, and logError reports only the first error of
 * a run. All three build a dictionary and pass it to logSpecific, which adds session, context and
 * level and appends each pair as a query parameter. In the editor nothing is sent, and logError
 * throws instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Logging {
public static int ticks = 0;
public static int minutes;

public static bool anyErrorsLogged = false;

public Logging() {
}

public static void update() {
	ticks++;
	// ticks counts 1 to 3001 and then resets, so minutes counts these intervals, not clock
	// minutes.
	if (ticks > 1000*3)		{
		ticks = 0;
		minutes++;
		log();
	}
}

public static void start() {
	Dictionary<string, string> query = new Dictionary<string, string>();
	query.Add("platform", Application.platform.ToString());
    query.Add("gameEvent", "hello");
    query.Add("resolution", Screen.currentResolution.width+"x"+Screen.currentResolution.height);
    logSpecific(query);
}

public static void log() {
	Dictionary<string, string> query = new Dictionary<string, string>();
    query.Add("gameEvent", "ping");
    query.Add("playTime", minutes.ToString());
	if (Player.current != null) {
	    query.Add("fps", Player.current.fps.ToString());
	}

    logSpecific(query);
}

public static void logError(string err) {
	// The flag is static and never cleared here, so later errors are dropped.
	if (anyErrorsLogged) return;
	anyErrorsLogged = true;
	
    if (GameConfig.isEditor()) {
		Debug.Log("记录错误："+err);
		throw new InvalidOperationException(err);
    }

	err = err + " ~n~n " + GameDebug.getGameDebugText();
	err = err.Replace("\n", "~n");
	err = Tools.fixStringForURL(err);
	
	// Prefixes the escaped length, e.g. "ab" becomes "2~nab".
	err = err.Length+"~n"+err;

	Dictionary<string, string> query = new Dictionary<string, string>();
    query.Add("gameEvent", "error");
    query.Add("error", err);

    logSpecific(query);
}

public static void logSpecific(Dictionary<string, string> pms) {
    if (GameConfig.isEditor()) {
		return;
    }
	pms["session"] = Config.sessionId;
	if (PlayerState.playerState != null) {
	    pms["playSession"] = PlayerState.playerState.id;
	}
	
	pms["context"] = MainMenu.gameContext;
	
	if (Level.current != null) {
		// This uses Add, so a pms that already holds "level" makes this call throw.
		pms.Add("level", Level.current.name);
	}
	
	Config config = Config.getConfig();
	string url = "http://www.gamestudio.example/games/demo/log/"+config.key+"/"+GameConfig.version+"/";
	url+="?";
	
	foreach(string key in pms.Keys)
		url+=key+"="+pms[key]+"&";
	
	HttpRequest.request(url);
}
}
