/*
 * Mirrors one Item through an ItemSyncObject in the shared item set. The side that owns the sync
 * object pushes the item's pose and velocities into it, and the other side applies received values
 * to the item. updatedHook raises _updated, and exceptFields adds both underscore flags to the
 * base list.
 */
using UnityEngine;

public class ItemSyncObject : SyncObject {
	public string definition;

	public Vector3 position;
	public Quaternion rotation;

	public Vector3 velocity = Vector3.zero;
	public Vector3 angularVelocity = Vector3.zero;

	public bool _created = false;
	public bool _updated = false;

	public override string[] exceptFields() {
		return ArrayTools.concat(base.exceptFields(), new string[] { "_created", "_updated" });
	}

	public override void updatedHook() {
		_updated = true;
	}
}

public class ItemMultiplayerHelper {

	public Item item;
	public ItemSyncObject syncObject;

	public void update() {
		if(MultiplayerHandler.ms == null) return;

		if(item.hasProperty("Player") || item.name.Contains("Player")) {
			item.transform.localScale = Vector3.one * 2.2f;
			item.definition.scale = Vector3.one*2.2f;

		}

		// No sync object is created before MultiplayerHandler.ticks reaches 120, though the Player
		// scaling above runs earlier.
		if(MultiplayerHandler.ticks < 120) return;

		if(item.dummy) return;

		// The sync object is created once per helper; Player items send "player" in place of their
		// serialized definition.
		if(syncObject == null) {
			Debug.Log ("是时候创建同步目标了！" + item.name);
			syncObject = new ItemSyncObject();
			syncObject.definition = item.serialize();
			
			if(item.hasProperty("Player")) {
				syncObject.definition = "player";
			}
			
			syncObject.position = item.transform.position;

			MultiplayerHandler.itemSet.addObject(syncObject);
			
		}
		
		// The owner copies the pose every call but marks it dirty only when item.ticks is a
		// multiple of 10. The receiver applies values only after updatedHook, and clears the flag
		// so each update is applied once.
		if(syncObject.local) {
			syncObject.position = item.transform.position;
			syncObject.rotation = item.transform.rotation;
			
			if(!item.rigidbody.isKinematic) {
				syncObject.velocity = item.rigidbody.velocity;
				syncObject.angularVelocity = item.rigidbody.angularVelocity;
			}
			
			if(item.ticks % 10 == 0) syncObject.dirty = true;	
		} else if(syncObject._updated) {
			syncObject._updated = false;

			item.transform.position = syncObject.position;
			item.transform.rotation = syncObject.rotation;
			
			if(!item.rigidbody.isKinematic) {
				item.rigidbody.velocity = syncObject.velocity;
				item.rigidbody.angularVelocity = syncObject.angularVelocity;
			}
		}
	}
}
