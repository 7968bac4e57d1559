/*
 * Health store; setHealth sets current and maximum health to the same amount.
 */
using UnityEngine;

public class ItemPropertyHealth : ItemProperty{
	public float currentHealth = 10;
	public float maxHealth = 10;
	
	public void setHealth(int amount){
		currentHealth = amount;
		maxHealth = amount;
	}
}
