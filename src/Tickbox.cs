/*
 * A labelled checkbox: a transparent container that parents a text label and a two-tile gadget
 * image. Clicking the gadget toggles enabled unless freeze is set, and bind keeps enabled in step
 * with an outside bool.
 */
using UnityEngine;

public class Tickbox : UI{
	public bool enabled;
	public UI text;
	public UI gadget;
	public bool freeze;
	public bool boundBool;
	public Tickbox(){}
	public static Tickbox createTickbox(string text){
		Tickbox t = new Tickbox();
		t.setup();
		t.text = UI.create();
		t.text.textSize /= 3.0f;
		t.text.maxLength = 100;
		t.text.baseColor = Color.black;
		t.text.setText(text,-1);
		t.text.updateLocation(true);
		t.width = 0.5f;
		t.height = 0.5f;
		t.baseAlpha = 0;
		t.text.setParent(t);
		t.gadget = UI.create();
		t.gadget.setup();
		t.gadget.setTexture("gui/tickbox");
		t.gadget.setTile(0,0,2,1);
		t.gadget.setParent(t);
		t.gadget.width = 0.25f;
		t.gadget.height = 0.25f;
		// Puts the gadget left of the label, its centre half of each width plus a 0.05 gap from
		// the label's centre.
		t.gadget.parentOffsetX = -t.text.width / 2.0f - t.gadget.width / 2.0f - 0.05f;
		(t.gadget.displayObject).name = "Tickbox Gadget";
		t.width = t.text.width + t.gadget.width + 0.3f;
		t.height = Mathf.Max(t.gadget.height,t.text.height);
		return t;
	}
	public override void update (){
		base.update ();
		gadget.setTile(enabled ? 1 : 0,0);
		gadget.name = "Tickbox Gadget";
		if (gadget.mHit() && !freeze){
			enabled = !enabled;
		}
		gadget.useApproximateMouseOver = useApproximateMouseOver;
	}
	/// <summary>
	/// Adopts oldVal only when it differs from the last bound value, so outside changes win;
	/// otherwise a click's toggle stands and is returned. For example, with false bound, a user
	/// click makes bind(false) return true.
	/// </summary>
	public bool bind(bool oldVal){
		if (boundBool != oldVal){
			enabled = oldVal;
		}
		boundBool = enabled;
		return enabled;
	}
}
