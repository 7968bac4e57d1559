/*
 * Runs mouse dragging for one item each tick. update recomputes whether the item is draggable,
 * picks its physics layer, and lets updateStartDragging begin or end a drag from mouse input. A
 * drag only counts as real once draggingTicks reaches MouseTools.clickLength. On that tick
 * startDrag detaches the item or its parent and sets Item.currentDragging, and later ticks move
 * the item by teleport, rigidbody pull or force. doEndDrag and finishDrag clear the global drag,
 * damp velocity and restore the last valid pose.
 */
using UnityEngine;


public class ItemDraggingHelper
{
	public Item item;
	public int ticks;
	public bool dragging;
	/// <summary>
	/// Counts ticks spent dragging. It resets to 0 whenever dragging is false and is compared with
	/// MouseTools.clickLength to tell a click from a drag.
	/// </summary>
	public int draggingTicks;
	public Vector3 dragOffset;
	public Vector3 dragLocalPosition;
	public bool usingItem;
	public bool forceNotDraggable;
	public Vector3 lastValidDragPosition;
	public Quaternion lastValidDragRotation;
	public int lastDragging = 1000;
	public bool draggable = true;
	/// <summary>
	/// Countdown value: when it equals 1 during updateStartDragging it forces a pickup, and each
	/// call lowers it by one, never below 0.
	/// </summary>
	public int shouldPickUp;

	public int draggingLayer = GameConfig.layerNormal;
	
	public bool isReallyDragging(){
		return draggingTicks>=MouseTools.clickLength;
		
	}
	
	public void startDrag(){
		
		
		
		
		// Detaching from a parent clears shadow colliders and cached lookups on both objects. A
		// parent whose name contains "树" returns early and leaves dragging unset.
		if(item.transform.parent!=null){
			if(item.transform.parent.name.Contains("树")){
				return;
			}
			GameObject oldParent = item.transform.parent.gameObject;
			ShadowCollider.destroyShadowCollider(item.gameObject);
			ShadowCollider.destroyShadowCollider(item.transform.parent.gameObject);
			item.transform.parent=null;
			
			
			CachedAccess.reset( oldParent, true);
			
			
			CachedAccess.reset( item.gameObject, true);
			
			item.reIgnoreCollisions=true;
		}
		
		if(item.inInventory()){
			Vector3 pos = CachedAccess.mainCamera.WorldToScreenPoint(item.transform.position);
			// Inventory items are re-projected to the same screen point at a depth of -camera.z +
			// 10 from the camera.
			pos.z = -CachedAccess.mainCamera.transform.position.z+10;
			item.transform.position = CachedAccess.mainCamera.ScreenToWorldPoint (pos);
			
		}
		
		//如果拖动元素 发出声音
		if(item.definition.startDragSound!=string.Empty){
			Audio.playSound(item.definition.startDragSound, item.gameObject);
		}
		
		if(item.definition.pullOutSound!=string.Empty&&item.kinematic()){
			Audio.playSound (item.definition.pullOutSound, item.gameObject);
		}
		item.definition.kinematicUntilDragged=false;
		
		if(item.definition.pickupSound!=string.Empty){
			Audio.playSound(item.definition.pickupSound, item);
		}
		
		dragging = true;
		Item.currentDragging=item;
		
	}
	
	
	
	
	
	
	
	public bool shouldBeDraggable(){
		if(!item.definition.draggable){
			return false;
		}
		if(forceNotDraggable){
			return false;
		}
		
		if(item.hasProperty("Player")){
			return false;
		}
		return true;
	}
	
	
	public bool validGameObjectForStartFadedDrag(GameObject go){
		if(go.GetComponent("Block")!=null){
			return true;
		}
		
		Item i = go.GetComponent("Item") as Item;
		if(i!=null&&i.definition.kinematic){
			return true;
		}
		return false;
	}
	public bool startFadedDrag(){
		
		if(item.hasJoint()){
			return false;
		}		
		if( FlexibleInventory.mouseOverGlobal()){		return true;		}
		
		if( item.helper.offMap( MouseTools.gameMousePosition())){
			return true;
		}
		foreach(Collision c in item.collisions.Values){
			if(c!=null&&c.collider!=null&&c.gameObject!=null&&validGameObjectForStartFadedDrag(c.gameObject)){
				return true;
			}
		}
		
		
		return false;
	}
	
	public bool snapEnabled(){
		return false;
	}
	
	public void updateDraggingLayer(){
		// Items of mass 5 or more always keep their main layer. Lighter items switch to the
		// inventory layer while a faded drag applies, and only return once nothing is off the map
		// or colliding. While on the main layer, the pose is saved for finishDrag.
		if(item.definition.mass>=5){
			draggingLayer=item.mainLayer;
			return;
		}
		if(item.isReallyDragging()){
			if(startFadedDrag()){
				if(!item.hasJoint()){
				draggingLayer =GameConfig.layerInventoryItems;
				}
			}else{
				bool anyOff = item.helper.anyOffMap();
				if(!anyOff&&item.helper.collidingObjectsRecursive(false).Count==0){
					draggingLayer=item.mainLayer;
				}
			}
			if(draggingLayer == item.mainLayer){
				lastValidDragPosition = item.transform.position;
				lastValidDragRotation = item.transform.rotation;
				
			}
		}else{
			draggingLayer=item.mainLayer;
		}
		
	}
	
	
	
	//强制分配父元素
	public bool forceParentAssign(){
	if(item.getUltimateParent(true).hasProperty("树")){
	return true;
}
return false;
}



public void update(){
ticks++;
draggable = shouldBeDraggable();

// The layer is chosen before drag start and end are processed, so the checks below see this tick's
// start or end.
item.draggingHelper.updateDraggingLayer();


updateStartDragging();
if(isReallyDragging()){
lastDragging = 0;
}else{
lastDragging++;

}
if(isReallyDragging()){

if(item.inConstruction()){
if(!canDragInConstructionScreen()){
doEndDrag();
}
}

if(MouseTools.mouseClicking(0)){
if(!Player.current.csds.applyTargets()){
doEndDrag();
}
}

























}
if(dragging ){
if(!usingItem){
if(startUseCondition()){
usingItem = true;
}
}

// Touching the player this way drops dragging without going through doEndDrag.
if(item.indirectlyCollidesWithPlayer(2, true)){
dragging = false;
return;
}
	
draggingTicks++;
if(draggingTicks<MouseTools.clickLength){
return;
}
// startDrag runs exactly once per drag, on the threshold tick. It runs on the parent item instead
// when parent assignment is not blocked, or is forced by a "树" root.
if(draggingTicks==MouseTools.clickLength){
if(item.transform.parent!=null){
if(!Item.blockParentAssign() || forceParentAssign()){
Item parentItem = item.transform.parent.gameObject.GetComponent("Item") as Item;
parentItem.draggingHelper.startDrag();
}else{
startDrag();
}
}else{
startDrag();
}
}
if(item.definition.dragSound!=string.Empty){
Audio.setSoundPlaying(item.definition.dragSound, item ,true, 1.0f);
}

Vector3 targetPos =UITools.mouseGameScreenCoordinates();








if(item.inConstruction()){
Vector3 newPos = targetPos- dragOffset;
newPos.z = item.depth();
if(snapEnabled()){
newPos.x = (Mathf.Floor ((newPos.x*4))/4.0f );
newPos.y = (Mathf.Floor ((newPos.y*4))/4.0f );
}
item.transform.position = newPos;
GameObjectTools.setVelocity (item._rigidbody, Vector3.zero);

}else	if(item.dragUsingPhysics()){
Vector3 diff = targetPos - item.transform.position;
if(item.definition.dragPhysicsMax.magnitude>0){
diff = Tools.capVector(diff, item.definition.dragPhysicsMax);
}

// Acceleration mode ignores mass: a 0.5 unit gap with dragPhysicsForce 1 asks for 200 units/s²
// toward the cursor.
item._rigidbody.AddForce(diff * 400.0f * item.definition.dragPhysicsForce, ForceMode.Acceleration);

}else{

GameObjectTools.setVelocity (item._rigidbody, Vector3.zero);


// getOffset shifts a used item 1.5 units right. The rigidbody is pulled toward the target on the
// normal layer and teleported otherwise, then z is pinned to depth.
Vector3 dragPos = targetPos-dragOffset+getOffset();
dragPos.z=item.depth();

if(!item.offMap()&&!item.justSwitchedLevels()&& item.lastLayerSet==GameConfig.layerNormal){
GameObjectTools.dragTowardsRigidbody(item.gameObject, dragPos, item.definition.mass);
}else{
item.transform.position = dragPos;
}

Vector3 clampPos = item.transform.position;
clampPos.z = item.depth();
item.transform.position = clampPos;

}
}else{
draggingTicks = 0;

if(item.definition.dragSound!=null){
Audio.setSoundPlaying(item.definition.dragSound, item ,false, 1.0f);
}
}
}

public Vector3 getOffset(){
if(usingItem){
if((item.gameObject.layer==GameConfig.layerInventoryItems)){
return Vector3.zero;
}
return Vector3.right*1.5f;
}
return Vector3.zero;

}

public static int draggingCount(){
int count = 0;
foreach(Item i in Item.allItems){
if(i.isReallyDragging()){
count++;
}
}
return count;
}



public bool startUseCondition(){
if(shouldPickUp==1){
Debug.Log("强制使用条件");
return true;
}
if(MouseTools.mouseClicking(1)){
foreach(ItemProperty p in item.properties){
if(p.canUse()){
return true;
}
}
}
return false;
}


public bool startDragCondition(){
return	Input.GetMouseButtonDown(0)||startUseCondition();
}
/// <summary>
/// Use mode ends on a right click; a normal drag ends when the left button is released.
/// </summary>
public bool endDragCondition(){
if(usingItem){
return MouseTools.mouseClicking(1);
}
return !Input.GetMouseButton(0);

}

public bool blockStartDrag(){
	if(Item.blockParentAssign()&&item.getUltimateParent(true).hasProperty("树")){
		return true;
	}
	return false;
}
public void updateStartDragging(){
	if(blockStartDrag()){
		return;
	}
		if(!dragging){
			if((item.MouseOver(false) && startDragCondition()||shouldPickUp==1)){
				// By operator precedence, startUseCondition alone bypasses the draggable and
				// canDrag checks.
				if(!dragging &&draggable &&canDrag()||startUseCondition()){
					if(startUseCondition()){
						foreach(ItemProperty p in item.properties){
							if(p.handleRightClick()){
								return;
							}
						}
						// Any property handling the right click cancels the pickup. Otherwise the
						// primary inventory's selection is cleared and the item enters use mode.
						if( FlexibleInventory.getPrimaryInventory().currentItem!=null){
							FlexibleInventory.getPrimaryInventory().currentItem=null;
						}
						usingItem=true;
					}else{
						usingItem = false;
					}
					
					if(usingItem){
						PlayerState.miscMilestone("item_draguse");
					}else{
						PlayerState.miscMilestone("item_drag");
					}
					dragging = true;
					
																				
					Vector3 dragPosition = Input.mousePosition;
				dragPosition.z = item.transform.position.z - CachedAccess.mainCamera.transform.position.z;
					// dragOffset is the grab point relative to the item. Clicking at (2.4, 3.1) on
					// an item at (2, 3) gives (0.4, 0.1, 0), so the item keeps that grip;
					// inventory items centre on the cursor instead.
					dragOffset = CachedAccess.mainCamera.ScreenToWorldPoint(dragPosition);
					dragLocalPosition = item.transform.InverseTransformPoint(dragOffset);
					dragOffset-=item.transform.position;
					if(item.inInventory()){
						dragOffset=Vector3.zero;
					}
					
				}
			}
		}else{
			if(endDragCondition()){
				doEndDrag();
				
			}
		}
		
		
		shouldPickUp--;
		if(shouldPickUp<=0){
			shouldPickUp=0;
		}
}


public void doEndDrag(){
if(dragging){
dragging = false;
}
// A release before clickLength only clears dragging; placement and finishDrag run only after a
// real drag.
if(isReallyDragging()){


if(item.definition.pickupSound!=string.Empty){

Audio.playSound(item.definition.pickupSound, item);
}
dragging = false;
item.tryToPlaceInInventory();
finishDrag();

}
}


public bool canDrag(){
if(Player.current.state==Player.stateUsingItem && item.distanceToPlayer()<ItemPropertySwingable.swingDistance ){
return false;
}
// Only one item may be really dragging at a time.
if(draggingCount()>0){
return false;

}

if(!item.inConstruction()&& item.definition.kinematic ){

return false;
}

if(item.inConstruction()){
if( !canDragInConstructionScreen()){
return false;
}
}
if(item.indirectlyCollidesWithPlayer(2, true)){									return false;								}
return true;
}
public bool canDragInConstructionScreen(){

foreach(ItemProperty ip in item.properties){
if(!ip.canDragInConstruction()){
return false;
}
}
return true;

}

public void finishDrag(){

Item.currentDragging=null;
if(item._rigidbody!=null&&!item._rigidbody.isKinematic){
Vector3 velocity = item._rigidbody.velocity;
// Velocity is quartered on release, so (8, 4, 0) becomes (2, 1, 0), damping throws.
velocity/=4.0f;
GameObjectTools.setVelocity(item._rigidbody, velocity);
}


if(item.helper.anyOffMap() && !item.hasProperty("树")){
// If any part is off the map, the item snaps back to its last main-layer pose, except items with
// the "树" property.
item.transform.position = lastValidDragPosition;
item.transform.rotation = lastValidDragRotation;
}



}







}
