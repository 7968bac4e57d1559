/*
 * Keeps the placement state for the Item in i inside a FlexibleInventory and positions that Item
 * on every call to updatePositioning. When fi.ei reports showItems, the Item is placed at
 * relativeToModel from the model. Otherwise it is parked far above the scene. While i is fi's
 * current item and can be carried, a cloned dummy Item is kept and posed at the hand joint.
 * serialize and deserialize build detached copies that swap the live Item for its hibernated
 * string and back.
 */
using UnityEngine;

public class FlexibleInventoryItem {
	/// <summary>
	/// Random.Range with int bounds excludes the maximum, so this is 10 to 99999 per instance.
	/// exceptFields keeps it out of saved data.
	/// </summary>
	public int randNumber = Random.Range(10,100000);
	public Item i;
	
	public Vector3 viewportPosition;
	public Vector3 relativeToModel = Vector3.zero;
	public Vector3 relativeToCamera;
	public Quaternion rotation;
	public string itemSerialized;
	
	public Item dummyItem;
	public FlexibleInventory fi;
	public float eix = 0;
	public float eiy = 0;
	
	public bool showingItems;
	public void resetRelativeToModel() {
		// Records i's world offset from the model for doStandardPositioning to restore, e.g. item
		// at (3,1,0) and model at (1,1,0) gives (2,0,0).
		relativeToModel = i.transform.position - fi.ei.model.transform.position;
	}
	
	/// <summary>
	/// The copy holds only the placement fields plus i's serialized string, so it carries no
	/// references to i, fi or dummyItem.
	/// </summary>
	public FlexibleInventoryItem serialize()  {
		return new FlexibleInventoryItem() {
			viewportPosition = viewportPosition,
			relativeToModel = relativeToModel,
			relativeToCamera = relativeToCamera,
			rotation = rotation,
			itemSerialized = i.serialize(),
			eix = eix,
			eiy = eiy
		};	
	}
	
	/// <summary>
	/// Call this on a serialized copy: the result gets a fresh Item rebuilt from itemSerialized,
	/// but fi is not copied into it.
	/// </summary>
	public FlexibleInventoryItem deserialize() {
		return new FlexibleInventoryItem() {
			viewportPosition = viewportPosition,
			relativeToModel = relativeToModel,
			relativeToCamera = relativeToCamera,
			rotation = rotation,
			i = LevelHibernate.unhibernateItem(itemSerialized),
			eix = eix,
			eiy = eiy
		};	
	}
	
	/// <summary>
	/// These fields hold live scene objects or the per-instance random number rather than state
	/// worth saving.
	/// </summary>
	public string[] exceptFields() {
		return new string[] { "i", "dummyItem", "randNumber"};
	}
	
	public bool selected() {
		return (fi.currentItem == i);	
	}
	
	public bool mouseOver() {
		return i.MouseOver();	
	}
	
	public bool canSelect() {
		return i.definition.carryMode != ItemDefinition.carryModeNone;	
	}
	
	public bool currentItem() {
		return (fi.currentItem == i);	
	}
	
	public void updatePositioning() {
		Item i = this.i;
		showingItems = true;
		if (i == null) {
			return;	
		}
		// If fi or fi.ei is null, the item is treated as shown.
		if (fi != null && fi.ei != null && !fi.ei.showItems()) showingItems = false;
		// A hidden item goes 10000 units up, plus its randTicks as an extra offset.
		if (showingItems) doStandardPositioning();
		else i.transform.position = Vector3.up*10000+Vector3.up*i.randTicks;
		
		// The dummy is destroyed once i stops being current, and cloned only while i is current
		// and its carry mode is not none.
		if (!currentItem() && dummyItem != null) {
			dummyItem.destroy();
			dummyItem = null;
		}
		else if (dummyItem == null && currentItem() && i != null && i.definition.carryMode != ItemDefinition.carryModeNone) {
			dummyItem = LevelHibernate.cloneItem(i);
			dummyItem.dummy = true;
			dummyItem.transform.localScale = dummyItem.getScale();
			dummyItem.transform.position += Vector3.right*1000;
			dummyItem.reIgnoreCollisions = true;
			MaterialTools.temporarilyReplaceShaders(dummyItem.gameObject,Shader.Find("Self-Illumin/Diffuse"));
		}
		if (dummyItem == null) return;
		
		// This shift repeats on every update, and the hand placement below overwrites it when a
		// carry handle or right-hand mode applies.
		dummyItem.transform.position += Vector3.right*1000;
		dummyItem.rigidbody.setVelocity(Vector3.zero);
		dummyItem.rigidbody.setAngularVelocity(Vector3.zero);
		
		// A valid carry handle takes priority over the right-hand carry offset.
		if (carryHandleValid(dummyItem)) {
			carryWithCarryHandle(dummyItem);
		}
		else if (i.definition.carryMode == ItemDefinition.carryModeRightHand) {
			GameObject hand = GameObject.Find("C:Jnt_R_Finger");
			dummyItem.transform.position = hand.transform.position;
			dummyItem.transform.rotation = hand.transform.rotation;
			// carryOffset is applied in the dummy's own space after it copies the hand's pose, so
			// (0,0.1,0) moves it 0.1 along the hand's local up.
			dummyItem.transform.position = dummyItem.transform.TransformPoint(i.definition.carryOffset);
			dummyItem.transform.Rotate(dummyItem.definition.carryRotation);
		}
		i.rigidbody.setAngularVelocity(Vector3.zero);
		i.rigidbody.setVelocity(Vector3.zero);
		i.gameObject.collider.IgnoreCollisionNotStupid(Player.current.collider);
		dummyItem.gameObject.collider.IgnoreCollisionNotStupid(Player.current.collider);
	}
	/// <summary>
	/// When item is left null, i is used. Nothing moves if fi or fi.ei is null.
	/// </summary>
	public void doStandardPositioning(Item item = null) {
		if (item == null) item = i;
		if (fi == null) return;
		if (fi.ei == null) return;
		item.transform.position = fi.ei.model.transform.position + relativeToModel;
		item.transform.rotation = rotation;
		item.rigidbody.setVelocity(Vector3.zero);
		if (item.hasProperty("Glow")) {
			ItemPropertyGlow p = item.getProperty("Glow") as ItemPropertyGlow;
			p.updatePositioning();
		}
	}
	
	public bool carryHandleValid(Item i) {
		// Both conditions are needed: the handle name must be non-empty and a child with that name
		// must exist.
		if (i.definition.carryHandle != string.Empty && i.gameObject.transform.Find(i.definition.carryHandle) != null) return true;
		return false;
	}
	
	public void carryWithCarryHandle(Item i) {
		Transform carryTransform = i.gameObject.transform.Find(i.definition.carryHandle);
		GameObject carryHandle = carryTransform.gameObject;
		
		GameObject hand = GameObject.Find("C:Jnt_R_Finger");
		
		// The rotation is set first, so the offset on the next line is measured from the
		// already-rotated handle. Example: the item at (0,0,0), its handle then at (0,1,0) and the
		// hand at (5,5,5) moves the item to (5,4,5), so the handle lands on the hand.
		i.transform.rotation = hand.transform.rotation * carryHandle.transform.localRotation;
		i.transform.position = hand.transform.position + (i.transform.position - carryHandle.transform.position);
	}
}
