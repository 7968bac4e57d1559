/*
 * Manages particle effects cloned from template GameObjects found by name. Templates named with
 * numeric suffixes (name1, name2, …) are treated as linked effects: create builds one Particles
 * for each, and points parentParticles at the root, whose frequency, size, offsets and local flag
 * drive them all. Static update calls _update on each instance and destroys any flagged for
 * removal. spawnOnce instead fires a single burst from the template itself.
 */
using UnityEngine;
using System.Collections.Generic;

using LitJson;

public class Particles {

	public string name;
	public GameObject parent;
	public GameObject particles;

	public bool fadeOut;
	public int fadeOutTicks;
	public int fadeOutTime;

	public Particles parentParticles;

	public Vector3 positionOffset = Vector3.zero;
	public Vector3 localOffset = Vector3.zero;

	public static List<Particles> allParticles = new List<Particles>();

	public bool _toRemove;
	public float _minEmission;
	public float _maxEmission;
	public float _minSize;
	public float _maxSize;

	public float frequency = 1;
	public float size = 1;

	public bool local = false;

	public Vector3 originalPosition = Vector3.zero;

	/// <summary>
	/// Only attaching is handled, so false returns at once. An existing effect has its fade
	/// restarted; a new one is removed once fadeOutTicks exceeds 1, so it lives only while this
	/// keeps being called.
	/// </summary>
	public static void setParticlesAttached(string name, GameObject go, bool attached) {

		if(!attached) {
			return;
		}

		for(int i = 1; i < 10; i++) {
			if(GameObjectTools.staticCachedFind(name + i.ToString()) != null) {
				setParticlesAttached(name + i.ToString(), go, attached);
			} else {
				if(i >= 2) break;
			}
		}

		if(getParticles(name,go) != null) {
			Particles p = getParticles(name,go);
			p.fadeOutTicks = 0;
		} else {
			Particles p = create(name, go);
			p.fadeOut = true;
			p.fadeOutTime = 1;
		}
	}

	public static Dictionary<string, GameObject> particleMap = new Dictionary<string, GameObject>();

	/// <summary>
	/// Misses are cached too, so a name not found once stays null in the map.
	/// </summary>
	public static GameObject find(string name) {
		if(!particleMap.ContainsKey(name)) {
			particleMap[name] = GameObject.Find(name);
		}
		return particleMap[name];
	}

	public static string[] intToString = new string[] {"0","1","2","3","4","5","6","7","8","9","10"};

	public static void spawnOnce(string name, Vector3 position) {
		if(Tools.isNanOrInfinity(position)) {
			Debug.Log ("Null spawn attempting: " + name + "," + position);
		}
		GameObject particle = find(name);
		if(particle == null) return;

		// The template itself is moved and emits, then emission is switched off so it gives only
		// this burst.
		particle.transform.position = position;

		ParticleEmitter pa = CachedAccess.getParticleEmitter(particle);
		ParticleSystem ps = CachedAccess.getParticleSystem(particle);

		if(pa != null) {
			pa.Emit();
			pa.emit = false;
		}

		if(ps != null) {
			ps.Emit(1);
			ps.enableEmission = false;
		}

		for(int i = 1; i < 10; i++) {
			if(find (name + intToString[i]) != null) {
				GameObject particle2 = find (name + intToString[i]);
				if(particle2.particleEmitter != null && particle.particleEmitter != null) particle2.particleEmitter.worldVelocity = particle.particleEmitter.worldVelocity;
				spawnOnce(name + intToString[i], position);
			} else if(i >= 2) break;
		}
	}

	/// <summary>
	/// Spawns one unit toward negative z from the collider's bounds centre, or from the transform
	/// position when there is no collider.
	/// </summary>
	public static void spawnOnce(string name, GameObject go) {

		if(go.collider != null) {
			spawnOnce(name, go.collider.bounds.center + Vector3.back);
		} else {
			spawnOnce(name, go.transform.position + Vector3.back);
		}
		
	}

	public static Particles create(string name, GameObject go) {
		Particles p = new Particles();
		// A root points at itself; the children created just below are repointed to this instance.
		p.parentParticles = p;

		// A missing name1 does not stop the scan, but any gap from 2 upward does: fire1 and fire3
		// without fire2 yield only fire1.
		for(int i = 1; i < 10; i++)
			if(GameObject.Find(name + i.ToString()) != null) {
				Particles p2 = create(name + i.ToString(), go);
				p2.parentParticles = p;
			} else if(i >= 2) break;

		p.name = name;
		p.parent = go;
		GameObject particles2 = GameObject.Find(name);
		p.particles = GameObject.Instantiate(particles2) as GameObject;

		// The template's world position is kept and added to the position computed in _update.
		p.originalPosition = particles2.transform.position;

		if(p.particles.particleEmitter != null) {
			p.particles.particleEmitter.emit = true;
			p.particles.particleEmitter.emitterVelocityScale = 0f;

			// Base emission and size are stored so that _update can rescale them each tick by the
			// root's frequency and size.
			p._minEmission = p.particles.particleEmitter.minEmission;
			p._maxEmission = p.particles.particleEmitter.maxEmission;

			p._minSize = p.particles.particleEmitter.minSize;
			p._maxSize = p.particles.particleEmitter.maxSize;
		}

		if(p.particles.GetComponent("ParticleSystem") != null) {
			ParticleSystem ps = p.particles.GetComponent("ParticleSystem") as ParticleSystem;
			ps.Emit(1);
			p._minEmission = ps.emissionRate;
			p._maxEmission = ps.emissionRate;

			ps.enableEmission = true;
		}

		allParticles.Add(p);

		p._update();

		return p;
	}

	public static void update() {
		List<Particles> remove = null;

		foreach(Particles p in allParticles) {
			p._update();
			if(p._toRemove) {
				if(remove == null) remove = new List<Particles>();
				remove.Add(p);
			}
		}

		if(remove != null) {
			foreach(Particles p in remove) {
				p.destory();
				allParticles.Remove(p);
			}
		}
	}

	public static Particles getParticles(string name, GameObject go) {
		foreach(Particles p in allParticles) {
			if(p.name == name && p.parent == go) {
				return p;
			}
		}

		return null;
	}

	public void destory() {
		if(particles == null) return;

		// Remove parents.
		if(particles.transform.parent != null) {
			CachedAccess.reset(particles.transform.parent.gameObject, true);
		}

		particles.transform.parent = null;

		GameObject.DestroyImmediate(particles);
	}

	public void _update() {
		if(particles == null || parent == null) {
			_toRemove = true;
			return;
		}

		// A child is dropped once its root's clone is gone.
		if(parentParticles.particles == null) {
			_toRemove = true;
			return;
		}

		if(particles.particleEmitter != null) {
			particles.particleEmitter.minEmission = _minEmission * parentParticles.frequency;
			particles.particleEmitter.maxEmission = _maxEmission * parentParticles.frequency;

			particles.particleEmitter.minSize = _minSize * parentParticles.size;
			particles.particleEmitter.maxSize = _maxSize * parentParticles.size;

			particles.particleEmitter.useWorldSpace = !parentParticles.local;
		}



		particles.layer = parent.layer;

		// With localOffset (0,1,0) on an unrotated, unit-scale parent at (5,0,0), zero
		// positionOffset and the template at (0,0,2), the effect sits at (5,1,2).
		particles.transform.position =  parent.transform.TransformPoint(parentParticles.localOffset) + parentParticles.positionOffset + originalPosition;

		// Local effects are parented to the object so they move with it; others are unparented
		// each tick. CachedAccess.reset runs on the object that gains or loses the child.
		if(parentParticles.local) {
			particles.transform.parent = parent.transform;
			if(parent.transform != null) CachedAccess.reset(parent, true);
		} else {
			// Remove parents.
			if(particles.transform.parent != null) {
				CachedAccess.reset(particles.transform.parent.gameObject, true);
			}

			particles.transform.parent = null;
		}

	

		if(fadeOut) {
			fadeOutTicks++;
			if(fadeOutTicks > fadeOutTime) _toRemove = true;
		}


	}
}
