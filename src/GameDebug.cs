/*
 * Collects diagnostic state into one text report: short histories of recently added and reset
 * items, the last mesh collider name, a small manually managed name stack, and per-type counts of
 * item properties. getGameDebugText gathers these with version, platform, frame and level details,
 * and separates every line with the "~n" marker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class GameDebug {
	/// <summary>
	/// Newest first; addDebugItem trims it to 10 entries.
	/// </summary>
	public static List<string> lastItems = new List<string>();
	/// <summary>
	/// Newest first; addLastReset trims it to 20 entries.
	/// </summary>
	public static List<string> lastReset = new List<string>();
	public static string lastMeshCollider = string.Empty;
	/// <summary>
	/// Only the first ghettoStackLength slots count as stack contents.
	/// </summary>
	public static string[] ghettoStack = new string[1000];
	public static int ghettoStackLength = 0;
	
	public static void addDebugItem(string item) {
		// Inserting at index 0 and then dropping the tail keeps the 10 newest; an 11th call
		// removes the oldest.
		lastItems.Insert(0, item);
		if (lastItems.Count > 10) {
			lastItems.RemoveAt(lastItems.Count - 1);
		}
	}
	
	public static void addLastReset(string item) {
		lastReset.Insert(0, item);
		if (lastReset.Count > 20) {
			lastReset.RemoveAt(lastReset.Count - 1);
		}
	}
	
	/// <summary>
	/// Counts how many properties of each type name exist across all items, returning entries such
	/// as "Name:3" in dictionary key order.
	/// </summary>
	public static List<string> existingProperties() {
		Dictionary<string, int> dc = new Dictionary<string, int>();
		
		foreach (Item item in Item.allItems) {
			foreach (ItemProperty ip in item.properties) {
				string tn = ip.getTypeName();
				if (dc.ContainsKey(tn)) {
					dc[tn] = dc[tn]+1;
				} else {
					dc[tn] = 1;
				}
			}
		}
		
		List<string> result = new List<string>();
		foreach (string s in dc.Keys) {
			result.Add(s+":"+dc[s]);
		}
		return result;
	}
	
	public static void ghettoStackPush(string n) {
		// Pushes are ignored once the length passes 50, so at most 51 names are held.
		if (ghettoStackLength>50) return;
		ghettoStack[ghettoStackLength] = n;
		ghettoStackLength++;
	}
	
	public static void ghettoStackPop() {
		// Popping an empty stack does nothing, so the length never goes negative.
		if (ghettoStackLength<=0) return;
		ghettoStackLength--;
	}

	public static List<string> ghettoStackItems() {
		List<string> gsi = new List<string>();
		for (int i=0; i<ghettoStackLength; i++) {
			gsi.Add (ghettoStack[i]);
		}
		return gsi;
	}
	
	public static string getGameDebugText() {
		List<string> strings = new List<string>();
		strings.Add ("Version: "+GameConfig.version);
		strings.Add ("Platform: "+Application.platform);
		strings.Add ("Debug Keys Active: "+KeyboardTools.developerKeysEnabled);

		strings.Add ("Game Running Ticks: "+Time.frameCount);
		if (Level.current != null) {
			strings.Add ("Current Level: "+Level.current.name);
		} else {
			strings.Add ("Current Level Is Null");
		}
		strings.Add ("Current Game Context: "+MainMenu.gameContext);
		strings.Add ("Last mesh collider: "+lastMeshCollider);
		if (Level.current != null)
			strings.Add ("Level ticks: "+Level.current.intTicks);
		
		strings.Add ("Last added items: "+joins(lastItems,","));
		strings.Add ("Last reset items: "+joins(lastReset,","));
		strings.Add ("Existing properties: ~n " + joins(existingProperties(), "~n"));
		strings.Add ("Stack: " + joins(ghettoStackItems(),"~n"));
		// Every line, including the last one, is followed by ~n.
		string result = string.Empty;
		foreach (string s in strings) {
			result = result + s + "~n";
		}
		return result;
	}
	
	/// <summary>
	/// The joiner goes only between entries: [a,b,c] gives "a,b,c", and an empty list gives an
	/// empty string.
	/// </summary>
	public static string joins(List<string> strings, string joiner=",") {
		string result = string.Empty;
		for (int i=0; i<strings.Count; i++) {
			result += strings[i];
			if (i<strings.Count-1) result+=joiner;
		}
		return result;
	}
}
