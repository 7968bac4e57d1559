/*
 * Builds an island's lighting setup from its jenkins seed, so the same seed always gives the same
 * tint and multipliers. init picks a base colour from a fixed palette, draws island-wide fog,
 * bloom and light multipliers, and lets RandomIslandOverride replace them. Named weather and
 * time-of-day profiles are then derived from those island values. Each profile value falls between
 * a neutral value and the island's value, so profiles must be built after the island values are
 * set. getProfile looks a profile up by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-profile lighting settings; colours are blend targets from colorVariation and floats come
/// from weightedMultiplier.
/// </summary>
public class IslandPropertyLightingProfile{
	public string name;
	
	public float backlightIntensityMultiplier = 1.0f;
	public float frontlightIntensityMultiplier = 1.0f;
	
	public float backlightOffsetY = 0;
	
	public Color fogMultiplier;
	public float fogNearMultiplier = 1.0f;
	public float fogFarMutliplier = 1.0f;
	
	public float bloomMultiplier = 1.0f;
	public float bloomSpreadMultiplier = 1.0f;
	
	public Color tintMultiplier;
	public Color waterColorMultiplier;
}

public class IslandPropertyLighting : IslandProperty{
	public Color islandColor;
	
	public List<Color> lightingPossibilities = new List<Color>();

	public float fogNearMultiplier = 1.0f;
	public float fogFarMultiplier = 1.0f;
	
	public float bloomMultiplier = 1.0f;
	public float bloomSpreadMultiplier = 1.0f;

	public float backlightIntensityMultiplier = 1.0f;
	public float frontlightIntensityMultipler = 1.0f;
	
	public float backlightOffsetY = 0;
	
	public List<IslandPropertyLightingProfile> profiles = new List<IslandPropertyLightingProfile>();
	
	/// <summary>
	/// The colours added here form the palette that pickLightingChoice indexes into, so they must
	/// be added before it runs.
	/// </summary>
	public override void init(){
		addLightingChoice(new Color(0.55f,0.45f,0.4f));
		addLightingChoice(new Color(0.5f,0.5f,0.5f));
		addLightingChoice(new Color(0.45f,0.5f,0.5f));
		addLightingChoice(new Color(0.5f,0.5f,0.4f));
		addLightingChoice(new Color(0.35f,0.45f,0.55f));

		pickLightingChoice();
		
		// The override tint replaces the seeded choice, and profiles built below blend towards
		// whichever colour is left.
		if(RandomIslandOverride.enabled){
			Debug.Log("随机覆盖设置色彩");
			islandColor = RandomIslandOverride.tint;
		}
		
		string jenkey = RandomIsland.current.jenkinsSeed;
		// Each key appends a different suffix to the island seed, so every multiplier gets its own
		// deterministic draw; fog and bloom only fall in 0.5 to 1, while both lights range 0.5 to
		// 2.
		fogNearMultiplier = Tools.jenkinsFloat(jenkey+"fog",0.5f,1.0f);
		fogFarMultiplier = Tools.jenkinsFloat(jenkey+"fogfar",0.5f,1.0f);
		bloomMultiplier = Tools.jenkinsFloat(jenkey+"bloom",0.5f,1.0f);
		bloomSpreadMultiplier = Tools.jenkinsFloat(jenkey+"bloomSpread",0.5f,1.0f);
		backlightIntensityMultiplier = Tools.jenkinsFloat(jenkey+"backli",0.5f,2.0f);
		frontlightIntensityMultipler = Tools.jenkinsFloat(jenkey+"frontli",0.5f,2.0f);
		
		// Unlike the multipliers, this offset can be negative, from -10 to 10.
		backlightOffsetY = Tools.jenkinsFloat(jenkey+"bloy",-10,10);
		
		if(RandomIslandOverride.enabled && RandomIslandOverride.lightingOverride){
			Debug.Log("照亮覆盖物");
			fogNearMultiplier = RandomIslandOverride.fogNearMultiplier;
			fogFarMultiplier = RandomIslandOverride.fogFarMultiplier;
			bloomMultiplier = RandomIslandOverride.bloomMultiplier;
			bloomSpreadMultiplier = RandomIslandOverride.bloomSpreadMultiplier;
			backlightIntensityMultiplier = RandomIslandOverride.backlightIntensityMultiplier;
			frontlightIntensityMultipler = RandomIslandOverride.frontlightIntensityMultipler;
			backlightOffsetY = RandomIslandOverride.backlightOffsetY;
		}
		
		// Profiles read islandColor and the island multipliers, so they come after the override
		// step; a profile with a duplicate name would be unreachable, since getProfile returns the
		// first match.
		addRandomProfile("Morning");
		addRandomProfile("Night");
		addRandomProfile("Afternoon");
		addRandomProfile("Rain");
		
		addRandomProfile("Stormy");
		addRandomProfile("Hail");
	}
	
	public void addLightingChoice(Color col){
		lightingPossibilities.Add(col);
	}
	
	public void pickLightingChoice(){
		// The key combines the island seed with a fixed suffix, so the palette index is stable for
		// a given island.
		int iType = Tools.jenkinsRange(RandomIsland.current.jenkinsSeed+"lighting",0,lightingPossibilities.Count);
		
		islandColor = lightingPossibilities[iType];
	}
	
	public void addRandomProfile(string name){
		IslandPropertyLightingProfile prof = new IslandPropertyLightingProfile();
		prof.name = name;
		
		// The biased factor scales the island offset, so a profile's offset keeps the island
		// offset's sign and is never larger in size.
		prof.backlightOffsetY = weightedRandom(name+"backlight")*backlightOffsetY;
		
		prof.backlightIntensityMultiplier = weightedMultiplier(name+"bi",backlightIntensityMultiplier);
		prof.frontlightIntensityMultiplier = weightedMultiplier(name+"basdf",frontlightIntensityMultipler);
		
		prof.fogMultiplier = colorVariation("fogbul: "+name);
		prof.fogNearMultiplier = weightedMultiplier(name+"ghadf",fogNearMultiplier);
		prof.fogFarMutliplier = weightedMultiplier(name+"agdfgasdf",fogFarMultiplier);
		
		prof.bloomMultiplier = weightedMultiplier(name+"ghsh",bloomMultiplier);
		prof.bloomSpreadMultiplier = weightedMultiplier(name+"hsfdgh",bloomSpreadMultiplier);
		
		prof.tintMultiplier = colorVariation("tintcol"+name);
		prof.waterColorMultiplier = colorVariation("watercol"+name);
		
		profiles.Add(prof);
		
		// Night discards the seeded light values for a draw from UnityEngine.Random, so it differs
		// between runs; prof is already in profiles, and these changes show there because it is
		// the same object.
		if(name=="Night"){
			float v = UnityEngine.Random.Range(1.0f,2.0f);
			
			prof.backlightIntensityMultiplier = v;
			prof.frontlightIntensityMultiplier = v;
			prof.bloomMultiplier *= v;
		}
	}
	
	public Color colorVariation(string key){
		// A factor of 0 gives plain grey and 1 gives islandColor; the square-root bias pushes most
		// results toward the island colour.
		return Color.Lerp(new Color(0.5f,0.5f,0.5f),islandColor,weightedRandom(key));
	}
	
	public float weightedRandom(string key){//heavy bias towards 1 than 0
		float r = Tools.jenkinsFloat(key,0,1f);
		// The square root lifts small draws, for example 0.25 becomes 0.5 and 0.81 becomes 0.9, so
		// the result stays in 0 to 1.
		r = Mathf.Sqrt(r);
		return r;
	}
	
	public float weightedMultiplier(string key,float endMult){
		// The biased factor weights the result between 1, meaning no change, and the island's own
		// multiplier.
		return Interpolation.linear(1.0f,endMult,weightedRandom(key));
	}
	
	/// <summary>
	/// Linear search by exact name, returning null when no profile matches.
	/// </summary>
	public IslandPropertyLightingProfile getProfile(string name){
		foreach(IslandPropertyLightingProfile prof in profiles){
			if(prof.name == name){
				return prof;
			}
		}
		return null;
	}
	
	public override float chance(){
		return 100f;
	}
}
