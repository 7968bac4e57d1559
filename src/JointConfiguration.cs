/*
 * Serializable description of a ConfigurableJoint between a base item and an optional connected
 * item. create snapshots the base transform, connect snapshots the other's, and lock and motor
 * calls set flags read later. construct, called directly or through deserialize after ids resolve,
 * moves both items back to their snapshots, builds the joint, then restores their current
 * transforms.
 */
using UnityEngine;


public class JointConfiguration
{
	public Item baseItem;
	public Item connectedItem;
	public string baseItemId = string.Empty;
	public string connectedItemId = string.Empty;
	
	public ConfigurableJoint joint;
	public float motorSpring = 200;
	public float motorDampen = 10; 
	public bool lockedMotion = false;
	public bool lockedAngularMotion = false;
	public float motorAmount;
	

	
	//基础物件属性
	public Vector3 baseItemPosition= Vector3.zero;
	public Vector3 baseItemScale = Vector3.zero;
	public Quaternion baseItemRotation=Quaternion.identity;
	
	//连接物品属性
	public Vector3 connectedItemPosition=Vector3.zero;
	public Vector3 connectedItemScale = Vector3.zero;
	public Quaternion connectedItemRotation=Quaternion.identity;
	public Vector3 anchor = Vector3.zero;
	
	public Vector3 axis = Vector3.up;

	public string[] exceptFields(){
		// Live references are excluded because deserialize rebuilds them from the ids.
		return new string[]{"baseItem","connectedItem","joint"};
	}
	
	
	public static JointConfiguration create(Item obj){
		
		
		return new JointConfiguration
	       { 
			baseItem=obj,
			baseItemId = obj.definition.id,
			
		baseItemRotation=obj.transform.rotation,
		baseItemScale=obj.transform.localScale,
		baseItemPosition=obj.transform.position
		};
		
	}
	

	
	
	public void lockMotion(){
		lockedMotion =true;
	}
	
	public void lockAngularMotion(){
		// This only logs when lock and motor are combined; neither setting is refused.
		if(motorAmount>0){
			Debug.Log("LOCKED AND MOTOR");
		}
		lockedAngularMotion = true;
	}
	
	public void connect(Item other){
		
		
		
		connectedItem = other;
		connectedItemId = other.definition.id;
		connectedItemPosition = other.transform.position;
		connectedItemRotation = other.transform.rotation; 
		connectedItemScale = other.transform.localScale;
	}

	public void motor(float amount, float spring = 200, float dampen = 10){

		if(lockedAngularMotion){
			Debug.Log("LOCKED AND MOTOR");
		}
		motorAmount = amount;
		motorSpring = spring;
		motorDampen = dampen;
		
	}
	
	public void deserialize(){
		
		// If the base item resolves to null, construct returns without creating a joint.
		baseItem = Item.getItemById(baseItemId);
		connectedItem = Item.getItemById(connectedItemId);
		construct();
	}
	public void construct(){
		
		
		
		if(baseItem==null){
			return;
		}
		
		//restore the position of the base item at the time of connection...
		if(baseItem!=null){
			// The current transform is stored so applyTransform can return the item after the
			// joint forms at the snapshot pose.
			GameObjectStore.storeTransform(baseItem.gameObject);
			baseItem.transform.position = baseItemPosition;
			baseItem.transform.rotation = baseItemRotation;
			baseItem.transform.localScale = baseItemScale;
		}
		//restore the position of the connected item at the time of connection...
		if(connectedItem!=null){
			GameObjectStore.storeTransform(connectedItem.gameObject);
			connectedItem.transform.localScale = connectedItemScale;
			connectedItem.transform.position= connectedItemPosition;
			connectedItem.transform.rotation= connectedItemRotation;
			
		}
		
		
		//instantiate the joint...
		joint = JointTools.configurableJoint(baseItem.gameObject);
		joint.anchor = anchor;
		joint.axis =axis;
		
		
		
		
		//lock motion if required...
		if(lockedMotion){
			JointTools.lockMotion(joint);
		}
		
		if(lockedAngularMotion){
			JointTools.lockAngularMotion(joint);
		}
		
		//connected object if required...
		if(connectedItem!=null){
			JointTools.connect(joint, connectedItem.gameObject);
		}
		
		//apply motor if required...
		if(motorAmount>0){
			// A motor is added only when motorAmount is positive, using spring 200 and dampen 10
			// unless overridden.
			JointTools.motorJoint(joint, motorAmount, motorSpring, motorDampen);
		}
		
		
		
		
		//restore positions of items to their original state.
		
		if(baseItem!=null){
			GameObjectStore.applyTransform(baseItem.gameObject);
		}
		if(connectedItem!=null){
			GameObjectStore.applyTransform(connectedItem.gameObject);
		}
		
		
	}
}
