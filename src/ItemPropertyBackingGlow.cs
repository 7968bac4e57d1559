/*
 * Draws an additive glow quad behind the item. update lazily clones the scene's "ItemBacking"
 * object, then tints it with alpha when alpha is above 0 and hides it otherwise. lateUpdate
 * re-pins it after the item moves, and removed destroys it.
 */
using UnityEngine;

public class ItemPropertyBackingGlow : ItemProperty
{
	public GameObject backing;
	public float alpha;
	public override string[] exceptFields ()
	{
		// backing is a runtime clone recreated on demand, so it joins the base exclusions.
		return ArrayTools.concat(base.exceptFields(), new string[]{"backing"});
	}	
	public override void update ()
	{
		if(backing==null){
			backing = GameObject.Instantiate(GameObject.Find("ItemBacking")) as GameObject;
			
			
			
			backing.renderer.material.shader=Shader.Find("Particles/Additive");
			Vector3 localScale = Vector3.one*2.0f;
			
					// Scaling z to 0.01 flattens the clone into a thin plate.
					localScale.z=0.01f;
			backing.transform.localScale=localScale;
			
		}
		
		
		if(alpha>0){

			backing.renderer.enabled=true;
		Material m = backing.renderer.sharedMaterial;
			Color c = new Color(1.0f, 1.0f, 1.0f, alpha)	;

			
			m.SetColor("_TintColor", c);
		
			
			backing.transform.position = item.transform.position+Vector3.forward*0.25f;
		}else{
				backing.renderer.enabled=false;
		}
	}
	
	
	public override void lateUpdate ()
	{
		if(backing!=null){
			backing.transform.position = item.transform.position+Vector3.forward*0.25f;
		}
	}
	
	
	public override void removed ()
	{
		if(backing!=null){
			GameObject.Destroy(backing);
			backing=null;
		}
		base.removed ();
	}
	
	public void setAlpha(float newAlpha){
		
		alpha=newAlpha;
	}
}
