/*
 * Holds one possible combination (property, other item, target object and action label) and
 * performs it, recording a milestone before handing off to the property's editorCombine.
 */
using UnityEngine;
	public class EditorCombineInformation
	{
		public GameObject targetGameObject;
		public ItemProperty itemProperty;
		public Item otherItem;
		public string action;
		
		public void combine(){
			PlayerState.miscMilestone ("item_dragapply");
			itemProperty.editorCombine (otherItem, targetGameObject);
		}
	}
