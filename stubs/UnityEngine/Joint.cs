// Stand-in for Unity's UnityEngine (not the real engine): joints keep the values set on them; nothing is solved.
namespace UnityEngine
{
	/// <summary>
	/// Unity also defines Free; this stub, like the drive-mode enums below, keeps fewer members.
	/// </summary>
	public enum ConfigurableJointMotion { Locked = 0, Limited = 1 }

	public enum JointDriveMode { Position = 1 }

	public enum RotationDriveMode { Slerp = 1 }

	public struct JointSpring
	{
		public float spring, damper;
	}

	public struct JointDrive
	{
		public JointDriveMode mode;
		public float positionSpring, positionDamper, maximumForce;
	}

	public struct SoftJointLimit
	{
		public float limit, spring, damper;
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor, axis = Vector3.right;
		public float breakForce = float.PositiveInfinity;
	}

	public class FixedJoint : Joint { }

	public class CharacterJoint : Joint { }

	public class HingeJoint : Joint
	{
		public JointSpring spring;
		public bool useSpring;
	}

	public class ConfigurableJoint : Joint
	{
		public ConfigurableJointMotion xMotion, yMotion, zMotion, angularXMotion, angularYMotion, angularZMotion;
		public SoftJointLimit linearLimit, lowAngularXLimit, highAngularXLimit, angularYLimit, angularZLimit;
		public JointDrive slerpDrive;
		public RotationDriveMode rotationDriveMode;
	}
}
