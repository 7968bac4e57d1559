/*
 * Extension that returns a new array holding the elements of a followed by those of b.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ArrayTools {
	public static T[] concat<T>(this T[] a, T[] b){
		T[] c = new T[a.Length + b.Length];
		a.CopyTo(c, 0);
		b.CopyTo(c, a.Length);
		return c;
	}
}
