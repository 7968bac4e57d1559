// The start's scene: the objects that the Unity scene held, as blank placeholders with the components
// that the game's code finds and reads (see the README).
using System.Collections.Generic;
using UnityEngine;

public static class Scene
{
	// Clips the game plays on the player's model by name (PlayerAnimation, Animator, item definitions).
	static readonly string[] clips = {
		"idle", "walk", "run", "limp", "crawl", "crawl_idle", "jump_start", "jump_cycle", "swim", "tread_water",
		"dive_in", "dive_cycle", "dive_out", "climbing", "climb_rope_vertical", "climbhalt", "hang", "hang_out",
		"hang_onehand", "hang_onehand_out", "impact", "impact_small", "impact_medium", "impact_large", "dead",
		"death", "point_in", "point_cycle", "recoil", "throw", "swing", "strike_axe", "strike_pickaxe", "aim",
		"shoot", "selected", "windy", "mover", "Up", "Down", "disturbleft", "disturbright", "growl", "拿走001"
	};

	// Objects found by name that need nothing but a transform.
	static readonly string[] plain = {
		"MainMenuObject", "Plane002", "Empty", "WaterfallTop", "WaterfallBottom", "HeatHaze"
	};

	public static void Build()
	{
		Camera main = MakeCamera("Main Camera", 0);
		MakeCamera("Inventory Camera", 1);
		Camera bloom = MakeCamera("Bloom Camera", 2);
		Camera map = MakeCamera("Map Camera", 3);
		MakeCamera("GUI Camera", 4);
		bloom.gameObject.AddComponent("CameraControl");
		map.gameObject.AddComponent("CameraScissor");

		new GameObject("GameInterface").AddComponent("GameInterface");

		GameObject player = new GameObject("player");
		player.AddComponent<Rigidbody>();
		CapsuleCollider capsule = player.AddComponent<CapsuleCollider>();
		capsule.material = new PhysicMaterial();
		// The height Player.updateCollider keeps while standing, so a resumed standing player fits where it was saved.
		capsule.height = 1f;
		// Narrower than the body is tall: the side rays (Player.objectsToSide) reach 0.8 from the centre at scale 2.1.
		capsule.radius = 0.25f;
		GameObject man = Child(player, "man");
		Animation animation = man.AddComponent<Animation>();
		foreach (string clip in clips)
			animation.AddClip(new AnimationClip(), clip);
		foreach (string part in new[] { "C:cape", "C:chest", "C:leg", "C:head", "C:arm", "backpack_light", "backpack_medium", "backpack_heavy" })
			Child(man, part).AddComponent<SkinnedMeshRenderer>();
		foreach (string bone in new[] { "C:Jnt_Spine1", "C:Jnt_Spine2", "C:Jnt_Spine3", "C:Jnt_Neck", "C:Jnt_R_Finger" })
			Child(man, bone);
		// The point of the hands that a hanging player holds a rope or ladder by (ItemPropertyHanging.update).
		Child(man, "climbingnode").transform.localPosition = new Vector3(0f, 0.5f, 0f);
		foreach (string bone in new[] { "bellybone", "chestbone" })
			Child(man, bone).AddComponent<MeshRenderer>();
		foreach (string particles in new[] { "RunParticles", "RunUnderwaterParticles" })
		{
			GameObject emitter = Child(player, particles);
			emitter.AddComponent<ParticleEmitter>();
			emitter.AddComponent<ParticleAnimator>();
		}
		player.AddComponent("WaterObject");
		player.AddComponent("Player");

		new GameObject("MainMenu").AddComponent("MainMenu");
		new GameObject("AudioListener").AddComponent("AudioListenerUpdator");

		foreach (string name in new[] { "PlayerLight", "FireLight", "BackingLight", "ForwardLight", "LightningLight" })
			new GameObject(name).AddComponent<Light>();
		// The text bases draw large font sizes at a tenth of the character size, so that an 18-glyph journal
		// line fits its page.
		foreach (string name in new[] { "TextBase", "TextBaseHandwriting" })
		{
			GameObject text = new GameObject(name);
			text.AddComponent<TextMesh>().characterSize = 0.1f;
			text.AddComponent<MeshRenderer>().enabled = false;
		}
		foreach (string name in plain)
			new GameObject(name);
		foreach (string name in new[] { "water", "fogObject", "ItemBacking", "LightGlow", "RainDrop", "Hail", "StormDebris" })
			new GameObject(name).AddComponent<MeshRenderer>();
		for (int i = 1; i <= 3; i++)
			Child(new GameObject("OceanClose-water" + i), "oceanclosewater").AddComponent<MeshRenderer>();
		foreach (string name in new[] { "OceanClose-watersparkle-particles", "BubbleParticles", "GlowWormParticles", "StoneImpact", "WoodImpact", "MetalImpact",
			"FireParticles", "SmokeParticles", "SmoulderingParticles", "ForgeFireParticles", "ForgeSmokeParticles", "ForgeSmoulderingParticles", "FuseLit" })
			new GameObject(name).AddComponent<ParticleEmitter>();
		new GameObject("Particles");
	}

	static Camera MakeCamera(string name, float depth)
	{
		Camera camera = new GameObject(name).AddComponent<Camera>();
		camera.depth = depth;
		camera.transform.position = new Vector3(0f, 0f, -10f);
		return camera;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}
}
