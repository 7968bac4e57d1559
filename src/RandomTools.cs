/*
 * Static random helpers: a vector of random length and direction in the XY plane, an index picked
 * by weights, and a uniform pick from a list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RandomTools {
	public RandomTools() {
	}
	
	public static UnityEngine.Vector3 RandomCircleVectorXY(float dist) {
		dist = UnityEngine.Random.Range(0, dist);
		UnityEngine.Vector3 outpos = UnityEngine.Vector3.zero;
		outpos.x = UnityEngine.Random.Range(-1f, 1f);
		outpos.y = UnityEngine.Random.Range(-1f, 1f);
		float distance = UnityEngine.Vector3.Distance(outpos, UnityEngine.Vector3.zero);
		// The square sample is scaled to length dist, so the direction comes from the square and
		// the length is uniform in 0..dist.
		outpos *= dist / distance;
		return outpos;
	}
	
	public static int pickStackedProbabilities(float[] probabilities) {
		float totalProbability = 0;
		for (int ii = 0; ii < probabilities.Length; ii ++) {
			totalProbability += probabilities[ii];
		}
		// The loop wraps around so it cannot index past the end; if all weights are zero an
		// index is picked uniformly instead.
		if (totalProbability <= 0f) {
			return UnityEngine.Random.Range(0, probabilities.Length);
		}
		float chosenRandom = UnityEngine.Random.Range(0 + 0f, totalProbability);
		int p = 0;
		while (true) {
			// Subtracts weights in turn until the roll goes negative. With weights {3, 1} and roll
			// 3.5, 0.5 is left after index 0, and index 1 is returned.
			chosenRandom -= probabilities[p];
			if (chosenRandom < 0f) {
				return p;
			}
			p ++;
			if (p >= probabilities.Length) {
				p = 0;
			}
		}
	}
	public static T randomElement<T>(List<T> elements) {
		return elements[UnityEngine.Random.Range(0, elements.Count)];
	}}
