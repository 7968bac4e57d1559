/*
 * Adds water behaviour to an object by comparing its height each frame with the water level at its
 * x. Each time it crosses the surface, it may disturb the water, spawn a splash and play a sound.
 * While its collider straddles the surface it spawns surface particles, and during its first 99
 * submerged frames it leaves a trail. Both effects apply only at z 9 or more. Particle names are
 * set on the first Update.
 */
using UnityEngine;

public class WaterObject : MonoBehaviour {
	
	public string particlesName;
	public string underwaterTrailName;
	public bool playSplash = true;

	/// <summary>
	/// Like lastSwitched and lastDisturbed, this counter is incremented every Update and reset when
	/// its event fires, so it counts the frames since that event.
	/// </summary>
	public int lastSplashed = 0;
	
	public bool big = false;
	
	int ticks = 0;
	int randTicks = 0;
	
	public bool lastAboveWater = false;
	
	public int splashTicks = 0;
	
	int lastSwitched = 0;
	
	public bool boundsCalculated = false;
	public float boundsMin;
	public float boundsMax;

	public bool bigSplash;
		
	/// <summary>
	/// Counts consecutive frames below the water line and is reset to 0 on any frame above it.
	/// </summary>
	public int underWaterCount = 0;
	
	public bool init = false;
	
	public int lastDisturbed = 0;

	public Vector3 lastPosition;
	
	void Start () {
		ticks = 0;
		randTicks = UnityEngine.Random.Range(1,10000);
	}
	
	void Update () {
		
		float waterLevelHere = WaterController.current.levelFor(transform.position.x);
				
		ticks++;
		randTicks++;
		lastSplashed++;
		lastSwitched++;
		lastDisturbed++;
		
		if (!init) {
			
			init = true;
			
			if (big) {
				particlesName = "WaterParticlesBig";
				underwaterTrailName = "WaterTrailBig";
			} else {
				particlesName = "WaterParticles";
				underwaterTrailName = "WaterTrail";
			}
			
			if (this.GetComponent("Player") != null) {
				bigSplash = true;
			} else {
				bigSplash = false;
			}
		}
		
		bool aboveWater = transform.position.y > waterLevelHere;

		if (aboveWater) {
			underWaterCount = 0;
		} else {
			underWaterCount++;
		}

		Vector3 surfacePosition = transform.position;
		surfacePosition.y = waterLevelHere;
		
		// On frame 5, an object within 0.5 of the surface starts the surf ambience.
		if (ticks == 5) {
			if (Mathf.Abs(transform.position.y - waterLevelHere) < 0.5f) {
				Audio.setSoundPlaying("ambience_oceansurf_**", gameObject, true, 1);
			}
		}
		
		// The test fires on a change in either direction, entering or leaving the water.
		if (lastAboveWater != aboveWater) {
			// hit the water
			
			surfacePosition = transform.position;
			surfacePosition.y = waterLevelHere;
			
			Vector3 thisPositionSurface = gameObject.transform.position;
			thisPositionSurface.y = waterLevelHere;
			
			// No splash happens in the first 30 frames. canSplash also rules out dummy, inventory
			// and kinematic items.
			if (ticks > 30 && canSplash()) {
		
				if (transform.position.z > 9) {
					if (Vector3.Distance(lastPosition, thisPositionSurface) > 0.01f) {
						lastSplashed = 0;
		
						if (rigidbody != null) {
							float p = 1;
							
							// Downward speed becomes a positive strength, so falling at 20 gives p
							// 2, which is then scaled by mass. Rising through the surface gives a
							// negative p.
							p = -rigidbody.velocity.y / 10f;
							
							if (transform.position.z > 0) { // not on land
								if (transform.position.z < 20) { // not too high
									// This limits disturbances to one per 30 frames.
									if (lastDisturbed > 30) {
											lastDisturbed = 0;
											WaterController.current.disturbanceLayer.addDisturbance(gameObject.transform.position.x, p * rigidbody.mass);
									}
								}
							}
							
						}

						// Splash particles need a vertical speed above 10 in either direction. The
						// player gets its own effect.
						bool bigSplashAmount = rigidbody == null ? false : Mathf.Abs(rigidbody.velocity.y) > 10;
						if (bigSplashAmount) {
							if (bigSplash) {
								Particles.spawnOnce("WaterSplashPlayer", thisPositionSurface);
							} else {
								Particles.spawnOnce("WaterSplash", thisPositionSurface);
							}
						}
							
						// The sound plays only for small objects within 5 units of the player, at
						// most once per 20 frames.
						if (!big && lastSwitched > 20 && playSplash) {
							if (Vector3.Distance(gameObject.transform.position, Player.current.transform.position) < 5) {
								Audio.playSound("water_splash_**", gameObject);
								lastSwitched = 0;
							}
						}
					}
				}
			}		
		}
		
		lastAboveWater = aboveWater;
		
		// Without a collider the flag stays false, so the lookup repeats on the next frame.
		if (!boundsCalculated) {
			Collider c = CachedAccess.getCollider(gameObject);
			if (c != null) {
				Bounds b = c.bounds;
				boundsMin = b.min.y - transform.position.y;
				boundsMax = b.max.y - transform.position.y;
				boundsCalculated = true;
			} else {
				boundsMin = transform.position.y;
				boundsMax = transform.position.y;
			}
		}

		bool inWater = false;
		
		// The object is in the water when the surface lies between its bottom and its top. For
		// example, y 3 with offsets -1 and 1 against a level of 3.5 counts as in the water.
		if (transform.position.y + boundsMax > waterLevelHere) {
			if (transform.position.y + boundsMin < waterLevelHere) {
				inWater = true;
			}
		}

		if (transform.position.z < 9) { // not water
			inWater = false;
		}
		
		if (inWater) {
			Particles.spawnOnce(particlesName, gameObject.transform.position + Vector3.right * UnityEngine.Random.Range(-0.5f, 0.5f));
		}
		
		// The trail runs from the first submerged frame to frame 99 of an unbroken dive.
		if (underWaterCount > 0 && underWaterCount < 100) {
			if (transform.position.z > 9) {
				Particles.spawnOnce(underwaterTrailName, gameObject.transform.position + Vector3.right * UnityEngine.Random.Range(-0.5f, 0.5f));
			}
		}
		
		// Stored for the next frame's distance check at a surface crossing.
		lastPosition = transform.position;
	}

	/// <summary>
	/// Objects without an Item component can always splash.
	/// </summary>
	public bool canSplash () {
		if (gameObject.GetComponent("Item") != null) {
			Item i = gameObject.GetComponent("Item") as Item;
			if (i.dummy) {
				return false;
			}
			if (i.inInventory()) {
				return false;
			}
			if (i.definition.kinematic) {
				return false;
			}
		}
		return true;
	}
}
