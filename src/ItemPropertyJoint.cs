/*
 * Holds the item's joints, each pairing a JointConfiguration with its live ConfigurableJoint.
 * addJoint wraps configurations, the remove methods destroy joint components and drop entries, and
 * deserialized rebuilds joints from saved configurations.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemPropertyJoint : ItemProperty
{
	public List<JointInformation> joints = new List<JointInformation>();

	public bool joinsWith(Item i){
		foreach(JointInformation ji in joints){
			// Matching is by definition id, so any item sharing that id counts.
			if(ji.jointConfiguration.connectedItemId==i.definition.id){
				return true;
			}
		}
		return false;
	}
	public void addJoint(JointConfiguration joint){
		JointInformation ji = new JointInformation();
		ji.jointConfiguration=joint;
		ji.joint = joint.joint;
		ji.ipj = this;
		if(joint.joint.connectedBody!=null){
			ji.defaultPosition = joint.joint.connectedBody.transform.rotation;
		}
		joints.Add(ji);
	}

	public void removeAllJoints(){
		foreach(JointInformation ji in Tools.clone<JointInformation>(joints)){
			removeJoint(ji);
			
		}
	}
	public void removeJointToItem(Item i){
		foreach(JointInformation ji in Tools.clone<JointInformation>(joints)){
			// A null i targets joints that have no connected item, marked by an empty id.
			if(i==null){
				if(ji.jointConfiguration.connectedItemId==string.Empty){
					removeJoint(ji);
				}
			}else
			if(ji.jointConfiguration.connectedItemId==i.definition.id){
				removeJoint(ji);
			}
			
		}
	}
	public void removeJoint(JointInformation jint){
		// The component is destroyed while the entry leaves the list at once.
		GameObject.Destroy (jint.joint);
		joints.Remove(jint);
	}
	
	public override void update ()
	{
		base.update ();
	}
	
	public override void deserialized()
	{
		foreach(JointInformation ji in joints){
			ji.jointConfiguration.deserialize();
			ji.joint = ji.jointConfiguration.joint;
			ji.ipj = this;
		}
	}
}
