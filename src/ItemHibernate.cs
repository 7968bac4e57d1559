/*
 * Plain holder pairing an item with its game object and a saved position.
 */
using UnityEngine;

public class ItemHibernate {
	public Item item;
	public GameObject gameObject;
	public Vector3 position;
}
