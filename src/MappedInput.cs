/*
 * Turns the Horizontal and Vertical input axes into held and newly-pressed flags for W, S, A and
 * D. All other keys fall back to Unity key input plus any alternate keys. update must run each
 * frame before GetKey or GetKeyDown so the flags reflect the current axes.
 */
using UnityEngine;
using System.Collections.Generic;

public class MappedInput {
	
	/// <summary>
	/// True only on the update where an axis moves past 0.5 after resting at zero.
	/// </summary>
	public static bool leftHit, rightHit, upHit, downHit;
	/// <summary>
	/// Set when the axis was within 0.01 of zero on the previous update.
	/// </summary>
	public static bool leftBeenUp, rightBeenUp, upBeenUp, downBeenUp;
	
	public static bool leftDown, rightDown, upDown, downDown;
	 
	/// <summary>
	/// Maps a key to extra keys that also count as it. init builds it on first use.
	/// </summary>
	public static Dictionary<KeyCode, List<KeyCode>> alternates = null;
	public static void init() {
		if (alternates != null) {
			return;
		}
		alternates = new Dictionary<KeyCode, List<KeyCode>>();
		addAlternate(KeyCode.W, KeyCode.UpArrow);
		addAlternate(KeyCode.S, KeyCode.DownArrow);
		addAlternate(KeyCode.A, KeyCode.LeftArrow);
		addAlternate(KeyCode.D, KeyCode.RightArrow);
	}
	public static void addAlternate(KeyCode fr, KeyCode to) {
		if (!alternates.ContainsKey(fr)) {
			alternates.Add(fr, new List<KeyCode>());
		}
		alternates[fr].Add(to);
	}
	/// <summary>
	/// W, S, A and D read the axis flags and return before the alternates lookup.
	/// </summary>
	public static bool GetKey(KeyCode kc) {
		init();
		if (kc == KeyCode.W) {
			return upDown;
		}
		if (kc == KeyCode.S) {
			return downDown;
		}
		if (kc == KeyCode.A) {
			return leftDown;
		}
		if (kc == KeyCode.D) {
			return rightDown;
		}
		if (alternates.ContainsKey(kc)) {
			foreach (var perKey in alternates[kc]) {
				if (Input.GetKey(perKey)) {
					return true;
				}
			}
		}
		return Input.GetKey(kc);
	}
	
	/// <summary>
	/// The hit flags use the BeenUp values from the previous update, so they are computed before
	/// BeenUp is refreshed. Example: an axis at 0 and then -0.8 gives leftHit on the second update
	/// only, and a third update at -0.8 gives false. An axis that passes through 0.3 on the way
	/// sets BeenUp false and yields no hit.
	/// </summary>
	public static void update() {
		leftHit = (leftBeenUp) && Input.GetAxis("Horizontal") < -0.5f;
		
		rightHit = (rightBeenUp) && Input.GetAxis("Horizontal") > 0.5f;
		
		upHit = (upBeenUp) && Input.GetAxis("Vertical") > 0.5f;
		
		downHit = (downBeenUp) && Input.GetAxis("Vertical") < -0.5f;
		
		leftDown = Input.GetAxis("Horizontal") < -0.5f;
		
		rightDown = Input.GetAxis("Horizontal") > 0.5f;
		
		upDown = Input.GetAxis("Vertical") > 0.5f;
		
		downDown = Input.GetAxis("Vertical") < -0.5f;
		
		leftBeenUp = Mathf.Abs(Input.GetAxis("Horizontal")) < 0.01f;

		rightBeenUp = Mathf.Abs(Input.GetAxis("Horizontal")) < 0.01f;
		
		upBeenUp = Mathf.Abs(Input.GetAxis("Vertical")) < 0.01f;

		downBeenUp = Mathf.Abs(Input.GetAxis("Vertical")) < 0.01f;
	}
	
	/// <summary>
	/// Other keys count as newly pressed if any alternate or the key itself went down this frame.
	/// </summary>
	public static bool GetKeyDown(KeyCode kc) {
		init();
		if (kc == KeyCode.W) {
			return upHit;
		}
		if (kc == KeyCode.S) {
			return downHit;
		}
		if (kc == KeyCode.A) {
			return leftHit;
		}
		if (kc == KeyCode.D) {
			return rightHit;
		}
		if (alternates.ContainsKey(kc)) {
			foreach (var perKey in alternates[kc]) {
				if (Input.GetKeyDown(perKey)) {
					return true;
				}
			}
		}
		
		return Input.GetKeyDown(kc);
	}
}
