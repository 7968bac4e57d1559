/*
 * Drives a GameObject's legacy Animation component from one clip request per frame. Callers
 * register cross-fade times and composite rules, then call setAnimation with the wanted clip.
 * setAnimation picks a fade time and counts consecutive calls for the same clip. After enough
 * calls it swaps to a composite's target clip, rewinds any clip that has just become active, and
 * records that clip's looped progress.
 */
using UnityEngine;
using System.Collections.Generic;

public class Animator
{
	public GameObject go;
	
	public int playingTime;
	
	public float currentProgress;
	
	public float defaultCrossFade = 0.2f;
	
	public Dictionary<string, float> crossFades = new Dictionary<string, float>();
	
	public Dictionary<string, CompositeInformation> composites = new Dictionary<string, CompositeInformation>();
	
	public string lastAnim = string.Empty;
	
	public string currentAnim = string.Empty;

	public string lastSetAnim = string.Empty;
	
	public string lastFrameSetAnim = string.Empty;
	
	public void setCrossFade(string anim, float crossFade)
	{
		crossFades[anim] = crossFade;
	}
	
	public void setDirectedCrossFade(string fromAnim, string toAnim, float crossFade)
	{
		// Directed keys are the two names joined, so ("walk", "run") is stored as "walkrun".
		// setAnimation checks that key after the single-name key, so the directed time wins.
		crossFades[fromAnim + toAnim] = crossFade;
	}
	
	public void setComposite(string anim, string loop, float time)
	{
		CompositeInformation ci = new CompositeInformation();
		ci.targetAnim = loop;
		ci.time = time;
		composites[anim] = ci;
	}
	
	public void setAnimation(string anim)
	{
		// lastSetAnim changes only when the request differs from the previous frame's, so it holds
		// the last different clip, which the directed key needs.
		if (anim != lastFrameSetAnim) {
			lastSetAnim = lastFrameSetAnim;
		}
		lastFrameSetAnim = anim;
		float ct = defaultCrossFade;
		if (crossFades.ContainsKey(anim)) {
			ct = crossFades[anim];
		}
		
		if (crossFades.ContainsKey(lastSetAnim + anim)) {
			ct = crossFades[lastSetAnim + anim];
		}
		
		if (currentAnim == anim) {
			playingTime++;
		} else {
			playingTime = 0;
		}
		currentAnim = anim;
		if (composites.ContainsKey(anim)) {
			CompositeInformation compositeInformation = composites[anim];
			// playingTime is 0 on the first call for a clip and rises by 1 per repeat. With time
			// 30, the 32nd consecutive call (playingTime 31) switches to the target clip.
			if (playingTime > (compositeInformation.time)) {
				anim = compositeInformation.targetAnim;
			}
		}
		
		if (lastAnim != anim) {
			go.animation[anim].time = 0.0f;
		}
		
		if (ct != 0.0f) {
			go.animation.CrossFade(anim, ct);
		} else {
			go.animation.Play(anim);
		}
		currentProgress = go.animation[anim].normalizedTime % 1.0f;
		lastAnim = anim;
	}
}
