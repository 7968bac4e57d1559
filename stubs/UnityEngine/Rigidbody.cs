// Stand-in for Unity's UnityEngine (not the real engine): Rigidbody values; Physics.Simulate moves the body.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		public RigidbodyConstraints constraints;
		// Applied at the next step: acceleration over the step, impulse at once; torque is only kept.
		internal Vector3 acceleration, impulse, torque;

		public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.Force) acceleration += force / mass;
			else if (mode == ForceMode.Acceleration) acceleration += force;
			else if (mode == ForceMode.Impulse) impulse += force / mass;
			else impulse += force;
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position) => AddForce(force);

		public void AddTorque(Vector3 torque) => this.torque += torque;
	}
}
