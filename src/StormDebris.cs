/*
 * Blows debris on the wind. Start adds a light rigidbody with no gravity and random drag. Each
 * frame pushes the debris with wind, or drags it under water, and destroys it on age, distance
 * from the player or time spent under water.
 */
using UnityEngine;

public class StormDebris : MonoBehaviour {
	public float drag = Random.Range(0.25f, 0.35f);
	public float force = Random.Range(0.2f, 0.4f);
	
	private int ticks = 0;
	private int underwaterTicks = 0;
	
	// Use this for initialization
	void Start () {
		this.gameObject.AddComponent("Rigidbody");
		rigidbody.mass = Random.Range(0.01f, 0.02f);
		rigidbody.useGravity = false;
		rigidbody.drag = drag;
	}
	
	// Update is called once per frame
	void Update () {
		ticks++;

		if(underwater()) {
			underwaterTicks++;
			rigidbody.drag = 1;
		} else {
			Level.current.addWindForce(rigidbody,force,0f);
		}

		// Calm wind pushes ticks past the 400 limit, so the debris is destroyed this same frame.
		if(Level.current.windSpeed < 0.1f) ticks = 800;
		
		if((ticks > 100 && Vector3.Distance(Player.current.transform.position, transform.position) > 20) || ticks > 400 || underwaterTicks > 100) Object.Destroy(this.gameObject);
	}

	public bool underwater() {
		return WaterController.current.levelFor(transform.position.x) > transform.position.y;
	}
}
