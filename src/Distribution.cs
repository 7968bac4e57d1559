/*
 * Base for keyed draws: a key is hashed to a fraction that subclasses' resolve maps to a value.
 */
using UnityEngine;

public class Distribution
{

	public virtual float resolveWithKey (string key) {
		return resolve (Tools.jenkinsRange (key, 0, 10000) / 10000f);
	}

	public virtual float resolve (float input) {
		Debug.Log ("Resolving base distribution");
		return 0;
	}
}
