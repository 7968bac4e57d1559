/*
 * Plain data holders for a music arrangement's volume and layers.
 */
using UnityEngine;

public class MusicDefinitionArrangement
{
	public float volume;
	public int[] layers;
}

public class MusicDefinitionLayer
{
	public string name;
}
