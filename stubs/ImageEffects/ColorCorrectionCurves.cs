// Stand-in for Unity Standard Assets' ColorCorrectionCurves image effect (not the real effect): keeps the values set, draws nothing.
using UnityEngine;

public enum ColorCorrectionMode { Simple }

public class ColorCorrectionCurves : MonoBehaviour {
	public ColorCorrectionMode mode;
	public bool useDepthCorrection;
	public AnimationCurve redChannel;
	public AnimationCurve greenChannel;
	public AnimationCurve blueChannel;

	public void Start() {
	}
}
