/*
 * Darkens or tints the view with a black cube in front of the camera, whose colour and alpha are
 * blended each frame from named fade and flash modifiers. Callers address modifiers by a reason
 * string through getModifier, which creates them on first use. Update combines the modifiers,
 * applies screen shake and derives cameraFadeVolume from the overlay's opacity. Start builds the
 * cube, parents this object to the first camera and publishes itself as current.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraControl : MonoBehaviour
{
	#region Public Fields

	public static CameraControl current;

	public GameObject fadeObject;

	public float cameraFadeVolume;

	public bool disableFlashing = false;

	public ScreenShake shake = new ScreenShake();

	/// <summary>
	/// Order matters: Update layers each modifier over the ones before it, so later entries win
	/// where colours overlap.
	/// </summary>
	public List<CameraControlFadeModifier> modifiers = new List<CameraControlFadeModifier>();

	#endregion Public Fields

	#region Public Methods

	/// <summary>
	/// Linear search by exact name. On a miss a new modifier is appended and returned, so this
	/// never returns null and even read-only queries such as getFade grow the list.
	/// </summary>
	public CameraControlFadeModifier getModifier(string name)
	{
		foreach (CameraControlFadeModifier modifier in this.modifiers)
		{
			if (modifier.name == name)
			{
				return modifier;
			}
		}
		CameraControlFadeModifier newModifier = new CameraControlFadeModifier();
		newModifier.name = name;
		this.modifiers.Add(newModifier);
		return newModifier;
	}

	#endregion Public Methods

	#region Private Methods

	void Start()
	{
		this.fadeObject = GameObject.CreatePrimitive(PrimitiveType.Cube);
		this.fadeObject.name = "淡出物体";
		this.fadeObject.renderer.material.color = Color.black;
		this.fadeObject.transform.localScale = new Vector3(8f, 8f, 0.1f);
		this.fadeObject.transform.parent = this.transform;
		this.fadeObject.transform.localPosition = Vector3.forward * 1f;
		this.fadeObject.layer = GameConfig.layerSpecialUI;
		UIRenderGroup.defaultRenderGroup().addGameObject(this.fadeObject);
		this.transform.parent = Camera.allCameras[0].transform;
		DestroyImmediate(this.fadeObject.collider);
		current = this;
		// Runs Update once so the overlay colour and visibility apply at once rather than waiting
		// for the next frame.
		this.Update();
	}

	#endregion Private Methods

	#region Public Methods

	public float getFade(string reason)
	{
		CameraControlFadeModifier mod = this.getModifier(reason);
		return mod.fade;
	}

	public void setFade(string reason, float fade)
	{
		if (fade < 0f)
		{
			fade = 0f;
		}		
		CameraControlFadeModifier mod = this.getModifier(reason);
		mod.fade = fade;
	}

	public float extraBloomIntensity()
	{
		float value = 0f;
		foreach (CameraControlFadeModifier mod in this.modifiers)
		{
			value += mod.flashBloom;
		}
		return value;
	}

	public bool isFadingExtreme(float amount = 0.95f)
	{
		foreach (CameraControlFadeModifier mod in this.modifiers)
		{
			if (mod.fade > amount)
			{
				return true;
			}
		}
		return false;
	}

	public bool isFading()
	{
		foreach (CameraControlFadeModifier mod in this.modifiers)
		{
			if (mod.fade > 0f)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Ignored while flashing is disabled or while this reason's previous flash still has ticks
	/// left, so repeated calls do not restart a running flash.
	/// </summary>
	public void flash(string reason, Color col, float amount)
	{
		if (this.disableFlashing)
		{
			return;
		}
		CameraControlFadeModifier mod = this.getModifier(reason);
		if (mod.flashTicks > 0f)
		{
			return;
		}
		mod.flashAmount = amount;
		mod.flashColor = col;
		mod.flashTicks = 1f;
		mod.flashLength = 10f;
		mod.flashFadeAudio = false;
	}

	#endregion Public Methods

	#region Private Methods

	private void Update()
	{
		// Holding Left Shift and Left Control and pressing W turns flashes off for this instance;
		// nothing here turns them back on.
		if (Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.W))
		{
			this.disableFlashing = true;
		}
		if (Time.frameCount >= 5)
		{
			#region Main Camera
            CachedAccess.mainCamera.camera.farClipPlane = 10000f;
			CachedAccess.mainCamera.camera.clearFlags = CameraClearFlags.Skybox;
			#endregion
			#region Inventory Camera
            CachedAccess.inventoryCamera.camera.farClipPlane = 10000f;
			#endregion
			#region GUI Camera
            CachedAccess.guiCamera.camera.farClipPlane = 1000f;
			#endregion
			#region Map Camera
            CachedAccess.mapCamera.camera.farClipPlane = 1000f;
			#endregion
		}
		this.shake.update();
		this.camera.transform.position += this.shake.getShake() / 2f;
		Color color = Color.black;
		float alpha = 0f;
		bool anyFaded = false;
		bool maxFaded = false;
		foreach (CameraControlFadeModifier mod in this.modifiers)
		{
			mod.update();
			if (mod.fade > 0f)
			{
				anyFaded = true;
				if (mod.name != "swaplevel")
				{
					maxFaded = true;
				}
			}
			float modAlpha = mod.getAlpha();
			// Each modifier pulls the colour towards its own by its alpha, and alphas combine as 1
			// minus the product of (1 - a); e.g. two modifiers at 0.5 give 1 - 0.5 * 0.5 = 0.75.
			color = (color * (1f - modAlpha)) + (mod.getColor() * modAlpha);
			alpha = 1f - ((1f - alpha) * (1f - mod.getAlpha()));
		}
		// Any active fade forces the colour to black, so flash colours only show when no modifier
		// is fading.
		if (anyFaded)
		{
			color = Color.black;
		}
		// Only fades from reasons other than "swaplevel" lower the volume: at alpha 0.75 it
		// becomes 0.25.
		if (maxFaded)
		{
			this.cameraFadeVolume = 1f - alpha;
		}
		else
		{
			this.cameraFadeVolume = 1f;
		}
		color.a = alpha;
		this.fadeObject.renderer.material.color = color;
		this.fadeObject.renderer.material.shader = Shader.Find("Transparent/Diffuse");
		if (alpha <= 0.01f)
		{
			this.fadeObject.renderer.enabled = false;
			return;
		}
		this.fadeObject.renderer.enabled = true;
	}
	#endregion Private Methods
}
