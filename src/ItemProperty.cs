/*
 * Base class for behaviours attached to an Item. Nearly every member is a virtual hook with an
 * inert default that subclasses override, covering updates, collisions, use, tooltips and
 * serialization. In the combine path, a subclass answers simpleEditorCombines with an action label
 * and may set simpleEditorCombineTarget; editorCombines wraps that answer in an
 * EditorCombineInformation list. Performing the combination later calls editorCombine, which falls
 * through to simpleEditorCombine. activatable adds an Activatable property to the owning item on
 * demand, so activated can read its state.
 */
using UnityEngine;
using System.Collections.Generic;
public class ItemProperty
{
	public string name;
	public Item item;
	/// <summary>
	/// Reads through item, so item must already be assigned.
	/// </summary>
	public GameObject gameObject { get { return item.gameObject; } }
	
	public string updateName = string.Empty;
	
	public bool _shouldRemove;
	public int ticks;
	
	public int randTicks;
	
	/// <summary>
	/// Each instance gets an identifier at construction; clone copies the field, so a clone carries
	/// the same id.
	/// </summary>
	public string id = Tools.getUniqueIdentifier();
	
	public IconDisplay display;
	
	/// <summary>
	/// Scratch field that a subclass may set during simpleEditorCombines to move the marker;
	/// editorCombines clears it before and after each call.
	/// </summary>
	public GameObject simpleEditorCombineTarget;
	
	
	public bool stackingPrimary = false;
	public virtual string[] exceptFields(){
		return new string[]{"item","display","simpleEditorCombineTarget"};	
	}
	public virtual bool mapResetOnSwap(){
		return false;
	}
	public virtual bool stopMapReset(){
		return false;	
	}
	
	public virtual void added(){}
	
	/// <summary>
	/// Builds updateName from the runtime type name, so each subclass gets a distinct label without
	/// overriding this.
	/// </summary>
	public virtual void addedOrUnserialized(){
		updateName = "更新属性：" + getTypeName ();
	}
	public virtual void update(){}
	public virtual void lateUpdate(){}
	public virtual void removed(){}
	public virtual void handleCollision(Collision c){}
	public virtual void handleHit(Item other){}
	public virtual void handlePlayerHit(Player other){}
	public virtual string  modifyName(string name){return name;}
	public virtual int collisionLayer(){return 0;}
	public virtual bool ignoreAllCollisions(){return false;}
	/// <summary>
	/// True if any one of the other item's properties is ignored, so subclasses can decide per
	/// property by overriding ignorePhysicsProperty alone.
	/// </summary>
	public virtual bool ignorePhysics(Item other){
		for (int i = 0; i < other.propertyArray.Length; i ++){
			if (ignorePhysicsProperty (other.propertyArray[i])){
				return true;
			}
		}
		return false;
	}
	public virtual bool ignorePhysicsProperty(ItemProperty other){return false;}
	public virtual bool ignoreDepth(){return false;}
	public virtual void craftingApplied(){}
	public virtual bool startThrow(){return false;}
	public virtual bool startUse(){return false;}
	public virtual bool handleUse(){return false;}
	public virtual bool shouldFloatInWater(){return true;}
	
	public virtual bool shouldFloat(){return false;}
	
	public virtual bool handleRightClick(){return false;}
	/// <summary>
	/// Shallow copy: reference fields such as item and display point at the same objects as in the
	/// source.
	/// </summary>
	public ItemProperty clone(){
		return MemberwiseClone() as ItemProperty;
	}

	public virtual string getTypeName(){
		return GetType().Name;
	}
	
	public virtual bool isKinematic(){return false;}
	
	public virtual void damaged(){}
	
	public virtual void deserialized(){}
	
	public bool collidingWithPlayerFeet(){
		// True when the owning item lies within one world unit of Player.current.
		return (Vector3.Distance (Player.current.transform.position, (item.transform.position)) < 1f);
	}
	
	public virtual void handleRainDrop(){}
	
	public virtual int iconSlot(){return 1;}
	
	public virtual string iconName(){return string.Empty;}
	
	public virtual float iconProgress(){return 0f;}
	
	public virtual bool showIcon(){return false;}
	
	public virtual bool canUse() { return false; }

	public virtual bool skipHibernation(){return false;}
	
	/// <summary>
	/// Example: a subclass returning a non-empty label for item i yields a one-entry list that
	/// targets i.gameObject, or simpleEditorCombineTarget if it set one; string.Empty yields null.
	/// </summary>
	public virtual List<EditorCombineInformation> editorCombines(Item i){
		simpleEditorCombineTarget = null;
		string action = simpleEditorCombines(i);
		if (action != string.Empty){
			EditorCombineInformation info = new EditorCombineInformation ();
			info.otherItem = i;
			info.itemProperty = this;
			info.targetGameObject = i.gameObject;
			info.action = action;
			if (simpleEditorCombineTarget != null){
				info.targetGameObject = simpleEditorCombineTarget;
			}
			List<EditorCombineInformation> s = new List<EditorCombineInformation> ();
			s.Add (info);
			simpleEditorCombineTarget = null;
			return s;
		}
		simpleEditorCombineTarget = null;
		return null;
	}
	
	/// <summary>
	/// The base ignores gobj; only overrides that offer several targets need it.
	/// </summary>
	public virtual void editorCombine(Item i, GameObject gobj){
		simpleEditorCombine (i);
	}
	
	public virtual string simpleEditorCombines(Item i){
		return string.Empty;
	}
	
	public virtual void simpleEditorCombine(Item i){
	}
	
	public virtual void editorClick(){}
	
	public virtual void editorUpdate(){}

	public virtual void landed(){}
	
	public virtual float extraPlayerLight(){return 0f;}
	
	/// <summary>
	/// Helpers for overrides that build their own lists, e.g.
	/// editorCombineInformationList(editorCombineInformation(i, obj, label)).
	/// </summary>
	public EditorCombineInformation editorCombineInformation(Item otherItem, GameObject targetGameObject, string action){
		return new EditorCombineInformation{itemProperty = this, otherItem = otherItem, targetGameObject = targetGameObject, action = action};
	}
	
	public List<EditorCombineInformation> editorCombineInformationList(EditorCombineInformation eci){
		List<EditorCombineInformation> information = new List<EditorCombineInformation>();
		information.Add (eci);
		return information;
	}
	
	public virtual void applyHeat(float severity){}
	
	public virtual bool canDragInConstruction(){return true;}
	
	public virtual bool canIgnoreCollision(){return false;}
	
	public virtual bool allowPropertyStacking(){return false;}
	public virtual bool displayExclamation(){return false;}
	/// <summary>
	/// Adds an Activatable property the first time one is needed, so even a call to activated can
	/// change the item's property set.
	/// </summary>
	public virtual ItemPropertyActivatable activatable(){
		if (!item.hasProperty ("Activatable")){
			item.addProperty (new ItemPropertyActivatable ());
		}
		ItemPropertyActivatable act = item.getProperty("Activatable") as ItemPropertyActivatable;
		return act;
	}
	
	public virtual bool activated(){
		return activatable ()._activated;
	}
	
	public virtual bool removeWhenReset(){
		return false;
	}
	
	public virtual List<ToolTipLine> iconToolTips(){
		// A header and body pair is returned only when iconToolTipName is non-empty; that method
		// is called twice, so it must return the same value each time.
		if (iconToolTipName() != string.Empty){
			List<ToolTipLine> lines = new List<ToolTipLine> ();
			lines.Add(ToolTipLine.header(iconToolTipName()));
			lines.Add (ToolTipLine.body (iconToolTipBody()));
			return lines;
			
		}
		return null;
	}
	
	public virtual string useText(){
		// Only right-hand carry items get a hint: drag-in text when the item is outside the usable
		// inventory, otherwise a select or deselect prompt.
		if (item.definition.carryMode == ItemDefinition.carryModeRightHand){
			if (!item.inUsableInventory()){
				return "拖进物品栏使用";
			}
			if (item.selectedAndInInventory()){
				return "左击取消选定";
			}else{
				return "左击选定";
			}
		}
		return string.Empty;
	}
	
	public bool beingUsed(){
		// Counts as in use only during a real drag whose helper has usingItem set.
		return (item.isReallyDragging () && item.draggingHelper.usingItem);
	}
	
	public virtual string iconToolTipName(){
		return string.Empty;
	}
	
	public virtual string iconToolTipBody(){
		return string.Empty;
	}
	public virtual ToolTipLine tooltipLine(){
		return null;
	}
	
	public virtual void readyForSerialization(){}
	
	public virtual bool doubleClickToPickUp(){
		// Any carry mode other than carryModeNone allows double-click pickup.
		return (item.definition.carryMode != ItemDefinition.carryModeNone);
	}
	
	public ToolTipLine createToolTipLine(string str){
		return new ToolTipLine{line=str};
	
	}
	
	/// <summary>
	/// The default is Vector3.left scaled by 1,000,000, i.e. (-1000000, 0, 0).
	/// </summary>
	public virtual Vector3 overrideRotation(){
		return Vector3.left * 1000000;	
	}
}
