// Stand-in for Unity Standard Assets' BloomAndLensFlares image effect (not the real effect): keeps the values set, draws nothing.
using UnityEngine;

public class BloomAndLensFlares : MonoBehaviour {
	public float bloomIntensity;
	public float sepBlurSpread;
}
