/*
 * A falling rain or hail drop placed above and around the player. On start it registers in a
 * shared list, adds a rigidbody and a wide box collider, and destroys itself if nothing lies
 * below. Each frame it pins z, faces along its velocity and nudges itself forward, ending its fall
 * when stalled, too low or below the level; FixedUpdate adds wind. Ending a fall spawns a splash
 * and either destroys the drop or moves it back above the player. A hit notifies every property of
 * the struck root item, and hail also triggers the item's temperature handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class RainDrop : MonoBehaviour {
	public bool hail = false;
	/// <summary>
	/// Cap compared with allRaindrops.Count; while it is 0, any started drop counts as too many, so
	/// none are recycled.
	/// </summary>
	public static int maxDrops = 0;
	/// <summary>
	/// Keyed by Collision so that OnCollisionEnter handles each entry only once.
	/// </summary>
	public Dictionary<Collision, bool> dealt = new Dictionary<Collision, bool>();
	public static List<RainDrop> allRaindrops = new List<RainDrop>();
	/// <summary>
	/// Ground hit found by the raycast in Start, reused by hit to decide whether the drop landed on
	/// it.
	/// </summary>
	private RaycastHit hitInfo;
	public void reposition() {
		transform.position = Player.current.transform.position + UnityEngine.Vector3.up * UnityEngine.Random.Range(30f, 50f);
		// Horizontal offset spans -20..40, so more drops start to the right of the player than to
		// the left.
		transform.position += UnityEngine.Vector3.right * UnityEngine.Random.Range(-20f, 40f);
		GameObjectTools.setVelocity(rigidbody, Vector3.zero);
	}
	void OnDestroy() {
		allRaindrops.Remove(this);
	}
	void Start() {
		allRaindrops.Add(this);
		reposition();
		gameObject.AddComponent("Rigidbody");
		BoxCollider bc = gameObject.AddComponent("BoxCollider") as BoxCollider;
		if (hail == true) {
			bc.material = Resources.Load("PhysicsHail") as PhysicMaterial;
			transform.localScale *= UnityEngine.Random.Range(0.5f, 1f);
		}
		Vector3 s = bc.size;
		// Box widened to 5 on x.
		s.x = 5f;
		bc.size = s;
		rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
		if (hail == false) {
			// Rain is kept upright, while hail can tumble.
			rigidbody.constraints |= RigidbodyConstraints.FreezeRotation;
		}
		rigidbody.mass = 0.0001f;
		// A drop with nothing below it is removed at once; otherwise hitInfo keeps the surface
		// below.
		if (Physics.Raycast(new Ray(transform.position, Vector3.down), out hitInfo) == false) {
			UnityEngine.Object.Destroy(gameObject);
		}
	}
	private int ticks = 0;
	private int lastMoved = 0;
	private Vector3 lastPosition;
	void Update() {
		if (Vector3.Distance(transform.position, lastPosition) < 0.1f) {
			lastMoved ++;
		} else {
			lastMoved = 0;
		}
		// Moving less than 0.1 per frame for more than 20 frames in a row counts as stalled.
		if (lastMoved > 20) {
			destroy();
		}
		lastPosition = transform.position;
		
		Vector3 v = transform.position;
		v.z = 10f;
		transform.position = v;
		Vector3 vel = rigidbody.velocity;
		vel.z = 0;
		GameObjectTools.setVelocity(rigidbody, vel);
		// Points the drop along its travel direction before the step below.
		transform.LookAt(transform.position + rigidbody.velocity * 100);
		ticks ++;
		// Translate works in local space by default, so this 0.1 step follows the drop's facing
		// set by LookAt, not world down.
		transform.Translate(Vector3.down * 0.1f);
		if (tooLow()) {
			
			hit();
		}
		if (transform.position.y < Level.current.levelMinY - 5f) {
			destroy();
		}
	}
	
	private bool tooLow() {
		// The 0.4 margin ends the fall just before the drop reaches the splash level.
		if (transform.position.y - 0.4f < WaterController.current.splashLevelFor(transform.position.x)) {
			return true;
		}
		if (transform.position.y < CachedAccess.guiCamera.transform.position.y - 5f) {
			return true;
		}
		if (transform.position.y > 1000f || transform.position.y < -1000f) {
			return true;
		}
		return false;
	}
	void FixedUpdate() {
		Level.current.addWindForceX(rigidbody, 0.0002f);
	}
	public bool underWater() {
		return WaterController.current.levelFor(transform.position.x) > transform.position.y;
	}
	public void OnCollisionEnter(Collision c) {
		if (dealt.ContainsKey(c) == false) {
			hitCollider(c.collider);
		}
		dealt[c] = true;
	}
	public static bool tooMany() {
		if (allRaindrops.Count > maxDrops) {
			return true;
		}
		return false;
	}
	public bool shouldDestroy() {
		// In caves, for hail, or over the cap, drops are destroyed; otherwise destroy recycles
		// them through reposition.
		if (Level.current.inCave()) {
			return true;
		}
		if (hail) {
			return true;
		}
		if (allRaindrops.Count > maxDrops) {
			return true;
		}
		return false;
	}
	public void destroy() {
		Particles.spawnOnce("RainSplash", gameObject.transform.position + Vector3.up * 0.5f);
		if (shouldDestroy()) {
			UnityEngine.Object.Destroy(gameObject);
		} else {
			reposition();
		}
	}
	public void hit() {
		// Worked out before destroy, because recycling moves the drop and would change its height.
		bool below = transform.position.y - 0.4f < hitInfo.point.y && hitInfo.collider != null;
		destroy();
		if (below) {
			hitCollider(hitInfo.collider);
		}
	}
	public void hitCollider(Collider col) {
		if (col.gameObject != null) {
			GameObject go = col.gameObject;
			// Climbs to the root so the top-level item's properties receive the hit.
			while (go.transform.parent != null) {
				go = go.transform.parent.gameObject;
			}
			Item hit = go.GetComponent("Item") as Item;
			if (hit != null) {
				foreach (ItemProperty b in hit.properties) {
					b.handleRainDrop();
				}
				if (hail == true && hit.hasProperty("Temperature")) {
					ItemPropertyTemperature ipt = hit.getProperty("Temperature") as ItemPropertyTemperature;
					ipt.handleHail();
				}
				destroy();
			}
			Block hitb = go.GetComponent("Block") as Block;
			if (hitb != null) {
				destroy();
			}
			if (go.name == "Split") {
				destroy();
			}
		}
	}}
