/*
 * Static hub of the game loop. init sets up the UI, stops emission on scene particles and, outside
 * the editor, hooks Unity's log. update runs each subsystem's static update in a fixed order: it
 * advances the multiplayer session and the global tick counter, then the remaining subsystems. It
 * also reads debug keys that adjust explodeDepth.
 */
using UnityEngine;
using System;

public class GameManager
{
	public static bool pausedOverride = false;

	
	public GameManager() 
	{
	}
	
	public static float explodeDepth = 1f;

	public static void init() 
	{
		UIManager.init();
		hideActiveParticles();
		if (!GameConfig.isEditor())
		{
			Application.RegisterLogCallback(logCallback);
		}
	}

	/// <summary>
	/// Only the first error, assertion or exception is reported, while Logging.anyErrorsLogged is
	/// false. Newlines become "~n" so the report stays on one log line, and the journal entries
	/// pass force so its throttling does not drop them.
	/// </summary>
	public static void logCallback(string condition, string trace, LogType lt)
	{
		if (lt == LogType.Assert || lt == LogType.Error || lt == LogType.Exception)
		{
			if (!Logging.anyErrorsLogged)
			{
				string stack = Environment.StackTrace;
				stack = trace.Replace("\n", "~n");
				trace = trace.Replace("\n", "~n");
				condition = condition.Replace("\n", "~n");
				Logging.logError(condition + " ~n " + trace + " ~n~n " + stack);
				JournalTabLog.log("游戏崩溃！" + condition, true);
				JournalTabLog.log(trace, true);
				JournalTabLog.log("如果你给support@studio.example发邮件，告诉他你在做什么，他一定会很高兴！", true);
			}
		}
	}
	
	public static bool isPaused() 
	{
		return MainMenu.inMainMenu || pausedOverride;
	}
	
	public static void update() 
	{
		MultiplayerHandler.update();
		// Incremented once per update; the debug throttle in
		// FlexibleInventory.collidingInInventory reads it.
		GameConfig.ticks++;
		FlexibleInventory.staticUpdate();
		ShadowCollider.staticUpdate();
		// While held, comma raises explodeDepth by 0.5 per frame and period lowers it, clamped to
		// 1 to 10; from 9.8, one comma frame gives 10.3, which clamps to 10.
		if (Input.GetKey(KeyCode.Comma))
		{
			explodeDepth += 0.5f;
			if (explodeDepth > 10f)
			{
				explodeDepth = 10f;
			}
		}
		if (Input.GetKey(KeyCode.Period))
		{
			explodeDepth -= 0.5f;
			if (explodeDepth < 1f)
			{
				explodeDepth = 1f;
			}
		}
		UIManager.update();
		MouseTools.update();
		KeyboardTools.update();
		Logging.update();
		BackgroundDecorations.staticUpdate();
		JournalTabLog.updateStatic();
		GameEditor.staticUpdate();
		GUILayer._update();
		MappedInput.update();
		
		// On macOS players, holding left Command or the left Windows key code together with Tab
		// quits.
		if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			if (Input.GetKey (KeyCode.LeftCommand) || Input.GetKey (KeyCode.LeftWindows))
			{
				if (Input.GetKey (KeyCode.Tab))
				{
					Application.Quit ();
				}
			}
		}
		
		if (GameConfig.shootingVideo)
		{
			Audio.musicMasterVolume = 0f;
		}
	}
	
	public static void fixedUpdate() 
	{
	}
	
	public static void cleanUp() 
	{
	}

    /// <summary>
    /// Turns off emission on the direct children of the root "/Particles" object that have a
    /// ParticleSystem; deeper descendants are not visited, and a missing root object makes this
    /// throw.
    /// </summary>
    public static void hideActiveParticles()
    {
        GameObject particles = GameObject.Find("/Particles");

        for (int i = 0; i < particles.transform.childCount; i++)
        {
            GameObject child = particles.transform.GetChild(i).gameObject;
            ParticleSystem ps = child.GetComponent("ParticleSystem") as ParticleSystem;
            if (ps != null)
            {
                ps.enableEmission = false;
            }
        }
    }
}
