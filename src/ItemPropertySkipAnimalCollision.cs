/*
 * Declares no behaviour of its own beyond the base ItemProperty.
 */
using UnityEngine;

public class ItemPropertySkipAnimalCollision : ItemProperty
{
	public ItemPropertySkipAnimalCollision()
	{

	}
}
