/*
 * Scrolls a material's texture offset each frame at uvAnimationRate units per second.
 */
using UnityEngine;

public class scrollingUVs : MonoBehaviour {
	public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
	public string textureName = "_MainTex";
	public int materialIndex;
	public Material mat;
	private Vector2 uvOffset = Vector2.zero;

	void LateUpdate() 
	{
		uvOffset += (uvAnimationRate * Time.deltaTime);
		// The offset still grows while the renderer is disabled.
		if(renderer.enabled)
		{
			if(mat == null) mat = renderer.materials[materialIndex];
			// Sets the offset on the shared material, so every renderer using it scrolls together.
			renderer.sharedMaterials[materialIndex].SetTextureOffset(textureName, uvOffset);
		}
	}
}
