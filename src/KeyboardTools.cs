/*
 * Turns raw key state for a fixed set of movement keys into tap and hold events, using per-key
 * tick counters kept in arrays indexed like codes. update must run once per tick before any query.
 * It builds the alias table lazily and advances every counter, resetting them when a key changes
 * state. The two queries try the key's aliases first, then find its index with
 * getButtonForKeycode, so a query for W also succeeds for UpArrow.
 */
using UnityEngine;
using System.Collections.Generic;

public class KeyboardTools {
	public static KeyCode[] codes = new KeyCode[] {KeyCode.W,KeyCode.S,KeyCode.A,KeyCode.D, KeyCode.UpArrow, KeyCode.DownArrow,KeyCode.LeftArrow,KeyCode.RightArrow};
	public static int[] stateTicks = new int[codes.Length];
	public static bool[] down = new bool[codes.Length];
	public static int[] lastHit = new int[codes.Length];
	public static int[] lastReleased = new int[codes.Length];
	/// <summary>
	/// Tick threshold. A hold of at least this many ticks counts as down, and a shorter press
	/// counts as a tap.
	/// </summary>
	public static int downLength = 20;

	public static bool developerKeysEnabled = false;
	
	public static Dictionary<KeyCode, List<KeyCode> > aliases;

	public static List<KeyCode> wl(KeyCode kc)
	{
		List<KeyCode> k = new List<KeyCode>();
		k.Add(kc);
		return k;
	}
	
	public static void setupAliases()
	{
		if(aliases != null) return;
		aliases = new Dictionary<KeyCode, List<KeyCode>> ();
		aliases[KeyCode.W] = wl(KeyCode.UpArrow);
		aliases[KeyCode.S] = wl(KeyCode.DownArrow);
		aliases[KeyCode.A] = wl(KeyCode.LeftArrow);
		aliases[KeyCode.D] = wl(KeyCode.RightArrow);
	}
	
	public static void update(){
		setupAliases();
		for(int i = 0;i<codes.Length;i++){
			bool d = Input.GetKey(codes[i]);
			lastHit[i]++;
			lastReleased[i]++;
			if(d != down[i]){
				stateTicks[i] = 0;
				if(d){
					lastHit[i] = 0;
				}else{
					lastReleased[i] = 0;
				}
			}else{
				stateTicks[i]++;
			}
			down[i] = d;
		}
	}
	
	public static bool buttonHitting(KeyCode kc)
	{
		if(aliases.ContainsKey(kc))
		{
			foreach(KeyCode aliasKey in aliases[kc])
			{
				if(buttonHitting(aliasKey))return true;
			}
		}
		int ind = getButtonForKeycode(kc);
		if(ind == -1)return false;
		// True only on the release tick of a press shorter than downLength. For example, a key
		// pressed and released five updates later gives lastHit 5 and lastReleased 0, so this
		// returns true.
		if(!down[ind] && lastHit[ind] < downLength && lastReleased[ind] == 0)
		{
			return true;
		}
		return false;
	}
	
	public static bool buttonDown(KeyCode kc)
	{
		if(aliases.ContainsKey(kc))
		{
			foreach(KeyCode aliasKey in aliases[kc])
			{
				if(buttonDown(aliasKey))return true;
			}
		}
		int ind = getButtonForKeycode(kc);
		if(ind == -1)return false;
		// Needs the key held unchanged for downLength updates, e.g. a press followed by 20 more
		// updates makes stateTicks 20.
		if(down[ind] && stateTicks[ind] >= downLength)
		{
			return true;
		}
		return false;
	}
	
	public static int getButtonForKeycode(KeyCode kc)
	{
		for(int i = 0;i<codes.Length;i++)
		{
			if(codes[i] == kc)
			{
				return i;
			}
		}
		Debug.Log("INCORRECT KEYCODE "+kc);
		return -1;
	}
	
	public static bool GetDeveloperKey(KeyCode kc)
	{
		// F9 latches the static flag for the rest of the session, while the Down variant below
		// also needs LeftShift.
		if(Input.GetKey(KeyCode.F9))developerKeysEnabled = true;
		if(Application.isEditor || developerKeysEnabled == true)
		{
			return Input.GetKey(kc);
		}
		return false;
	}
	
	public static bool GetDeveloperKeyDown(KeyCode kc)
	{
		if(Input.GetKey(KeyCode.F9) && Input.GetKey(KeyCode.LeftShift))developerKeysEnabled = true;
		if(Application.isEditor || developerKeysEnabled == true)
		{
			return Input.GetKeyDown(kc);
		}
		return false;
	}
}
