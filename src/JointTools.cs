/*
 * Helpers that build and configure ConfigurableJoint components. They create a joint with a
 * forward axis and zero anchor, lock or limit linear and angular motion, add a slerp position
 * motor, connect the joint to another object's rigidbody and set a break force. In the editor,
 * connect also records each joint in a shared dictionary keyed by the connected object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class JointTools {
    public static Dictionary<GameObject, List<ConfigurableJoint>> jointsList = new Dictionary<GameObject, List<ConfigurableJoint>>();

    public static ConfigurableJoint configurableJoint(GameObject obj) {
        ConfigurableJoint joint = obj.AddComponent("ConfigurableJoint") as ConfigurableJoint;
        joint.axis = Vector3.forward;
        joint.anchor = Vector3.zero;
        return joint;
    }

    public static void limitMotion(ConfigurableJoint joint, float limit) {
        joint.xMotion = ConfigurableJointMotion.Limited;
        joint.yMotion = ConfigurableJointMotion.Limited;
        joint.zMotion = ConfigurableJointMotion.Limited;
        SoftJointLimit linearLimit = joint.linearLimit;
        linearLimit.limit = limit;
        // The spring of 9999999 and damper of 200 make the limit a stiff, damped boundary rather
        // than a hard stop.
        linearLimit.spring = 9999999;
        linearLimit.damper = 200;
        joint.linearLimit = linearLimit;
    }

    public static void lockMotion(ConfigurableJoint joint) {
        joint.xMotion = ConfigurableJointMotion.Locked;
        joint.yMotion = ConfigurableJointMotion.Locked;
        joint.zMotion = ConfigurableJointMotion.Locked;
    }
    public static void lockAngularMotion(ConfigurableJoint joint) {
        joint.angularXMotion = ConfigurableJointMotion.Locked;
        joint.angularYMotion = ConfigurableJointMotion.Locked;
        joint.angularZMotion = ConfigurableJointMotion.Locked;
    }
    public static void limitAngularMotion(ConfigurableJoint joint, float amount) {
        joint.angularXMotion = ConfigurableJointMotion.Limited;
        joint.angularYMotion = ConfigurableJointMotion.Limited;
        joint.angularZMotion = ConfigurableJointMotion.Limited;

        // Fresh limits are used, so their other values stay at defaults; e.g. amount 30 gives an x
        // range of -30 to 30 and a limit of 30 for y and z.
        SoftJointLimit limit = new SoftJointLimit();
        limit.limit = amount;
        SoftJointLimit limit2 = new SoftJointLimit();
        limit2.limit = -amount;

        joint.lowAngularXLimit = limit2;
        joint.highAngularXLimit = limit;
        joint.angularYLimit = limit;
        joint.angularZLimit = limit;
    }

    public static void motorJoint(ConfigurableJoint joint, float amount, float springAmount = 200, float damperAmount = 10) {
        JointDrive slerpDrive = new JointDrive();
        slerpDrive.maximumForce = amount;
        slerpDrive.positionSpring = springAmount;
        slerpDrive.positionDamper = damperAmount;
        // Slerp mode drives the whole rotation at once in position mode, capped at maximumForce.
        joint.rotationDriveMode = RotationDriveMode.Slerp;
        slerpDrive.mode = JointDriveMode.Position;
        joint.slerpDrive = slerpDrive;
    }

    public static void connect(ConfigurableJoint joint, GameObject other) {
        // The joint is recorded against the object it connects to, not the one it sits on.
        addToJointsList(other, joint);
        joint.connectedBody = other.rigidbody;
    }

    public static void finalize(ConfigurableJoint joint) {

    }

    public static void breakForce(ConfigurableJoint joint, float force) {
        joint.breakForce = force;
    }

    static void addToJointsList(GameObject obj, ConfigurableJoint joint) {
        // Outside the editor nothing is recorded; the list for an object is created when its first
        // joint is added.
        if (!GameConfig.isEditor()) {
            return;
        }
        if (!jointsList.ContainsKey(obj)) {
            jointsList.Add(obj, new List<ConfigurableJoint>());
        }
        jointsList[obj].Add(joint);
    }

}
