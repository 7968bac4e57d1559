/*
 * Attaches this item to another through joints built by JointConfiguration and stored in the
 * item's joint property. setAttachedTo clears or adds attachments, and update drops joints to
 * items being dragged while in construction.
 */
using UnityEngine;

public class ItemPropertyConstructionJoint : ItemProperty
{
	public string attachItemId;
	public void destroyAttachments(Item i){
		ItemPropertyJoint ipj = item.getJointProperty();


		// The loop walks a clone because removeJoint edits the live list.
		foreach(JointInformation ji in Tools.clone <JointInformation>(ipj.joints)){
			// A null i removes every joint; otherwise only joints whose connected body is i's
			// rigidbody are removed.
			bool remove = i==null;			
			if(!remove){
				if(i.rigidbody==ji.joint.connectedBody){
				remove=true;
				}
			}
			if(remove){
			ipj.removeJoint(ji);
			}
		}

	
	}
	
	public override void update ()
	{
		ItemPropertyJoint ipj = item.getJointProperty();
		if(ipj==null){	return;}



		if(item.inConstruction()){
			foreach(JointInformation ji in Tools.clone <JointInformation>(ipj.joints)){
				if(ji.joint.connectedBody!=null){
					Item cur = ji.joint.connectedBody.gameObject.GetComponent("Item") as Item;
					if(cur!=null){
						if(cur.isReallyDragging()){
							ipj.removeJoint(ji);
						}
				}
				}
				
			}
		}

	}
	
	
	

	
	public void setAttachedTo (Item i, bool attached = true, ConstructionJointDefinition def = null)
	{
		ItemPropertyJoint ipj = item.getJointProperty();
		// stopFloat defaults to true and then disables water floating on both items.
		bool stopFloat = true;
		if(def  !=null){
			stopFloat = def.stopFloat;
		}
		if(stopFloat){
			if(i!=null){
				i.definition.shouldFloatInWater=false;
			}
			item.definition.shouldFloatInWater=false;
			
		}
		
	
		
		// Unless allowMultiple is set, earlier attachments to i, or all of them when i is null,
		// are cleared first.
		if(def==null ||!def.allowMultiple){
		destroyAttachments(i);
		}
	
	
		if(attached){
			JointConfiguration jc = JointConfiguration.create(item);
			jc.lockMotion();

			if(def  !=null&& def.motor){
				jc.motor(1000000,200,10);
			}
			
			if(i!=null){
				ItemPropertyConstruction ipc = item.getProperty("Construction") as ItemPropertyConstruction;
				// Without attachAsJoint, angular motion is locked too; with it, rotation stays
				// free.
				if(!ipc.attachAsJoint){
					jc.lockAngularMotion();
				}
				jc.connect(i);
			}
			jc.construct();
			
			ipj.addJoint(jc);
					}
	}
	
	
	public bool isAttached(){
		ItemPropertyJoint ipj = item.getJointProperty();
		return ipj.joints.Count>0;
	}
}
