/*
 * Picks an index with chance proportional to its weight, by drawing a point within the total and
 * subtracting weights in order.
 */
using System;
using UnityEngine;

public class Probability{
	
	public Probability(){
	}

	//order matters
	public static int pickStackedProbability(float[] probabilities){
		//calculate sum
		float sum = 0;
		for(int i=0; i<probabilities.Length; i++){
			sum+=probabilities[i];
		}
		
		sum = UnityEngine.Random.Range(0,sum);
		int index = 0;
		
		
		// Example: weights {1,3} with a draw of 2.5 leave 1.5 after index 0 and -1.5 at index 1,
		// so 1 is returned; a draw of 0 returns 0.
		while(sum>0){
			sum -= probabilities[index];
			if(sum<=0){
				return index;
			}else{
				index++;
				if(index>=probabilities.Length){
					index = 0;
				}
			}
		}
		
		return index;
	}
}
