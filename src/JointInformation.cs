/*
 * Pairs a saved joint configuration with its live joint and owning property, both rebuilt after
 * load.
 */
using UnityEngine;

public class JointInformation
{

	public JointConfiguration jointConfiguration;
	public ConfigurableJoint joint;
	public ItemPropertyJoint ipj;
	public Quaternion defaultPosition;
	public string[] exceptFields(){
		
		return new string[]{"joint","ipj"};
	}
}
