/*
 * Plain settings for one kind of background decoration. Every field is public and has a default,
 * and nothing here reads them. Counts, scales, positions, rotations and tile Y scales each come as
 * a Low/High pair.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundDecorationDefinition
{
	/// <summary>
	/// Both ends of the count default to 1, so an untouched definition asks for exactly one.
	/// </summary>
	public int numLow = 1;
	public int numHigh = 1;
	public float scaleLow = 1f;
	public float scaleHigh = 1f;
	/// <summary>
	/// seed and models have no initializer, so they stay null until set.
	/// </summary>
	public string seed;
	public List<string> models;
	public bool modelFromScene = false;
	public Vector3 positionLow;
	public Vector3 positionHigh;
	public float rotationLow;
	public float rotationHigh;
	public string themeMultiplier = string.Empty;
	public string mergeClass = string.Empty;
	public bool orientToStart = false;
	public bool removeFromStory = false;
	public string placeOn = string.Empty;
	/// <summary>
	/// Scale defaults to Vector3.one, and the falloff pair below defaults to 10 and 0.3.
	/// </summary>
	public Vector3 finalScale = Vector3.one;
	public float scaleFalloff = 10f;
	public float scaleFalloffConstant = 0.3f;
	public bool tiles = false;
	public float tileScaleYLow = 0.1f;
	public float tileScaleYHigh = 1f;
	public int variation = 0;
	public int terrainType = 0;
	public bool allowUnderwater = true;
	public string themeHeightMultiplier = string.Empty;
	public bool consumeNode = false;
	public bool setColor = true;
	public bool colorLikeTerrain = false;
	public int placePosition = 0;

	public BackgroundDecorationDefinition ()
	{
	}
}
