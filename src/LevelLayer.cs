/*
 * Holds two flags for a level layer: random, off by default, and visible, on by default.
 */
using UnityEngine;

public class LevelLayer
{
	public bool random = false;
	
	public bool visible = true;



	
}
