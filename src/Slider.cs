/*
 * A horizontal slider made from a backing, a draggable gadget, and a label, with its value held in
 * prog from 0 to 1. During the first two ticks, bind seeds prog from the caller's value; after
 * that it returns prog, so a caller can write bind(x) back into x on every frame. update lays out
 * the parts and, while the left button is held over the backing, sets prog from the mouse.
 */
using UnityEngine;

public class Slider : UI
{
	public UI backing;

	public UI gadget;

	public UI text;

	public float prog;

	public float gadgetExtent = 1.2f;

	public static Slider createSlider()
	{
		Slider slider = new Slider();
		slider.name = "slider";
		slider.setup();
		slider.backing = UI.create();
		slider.backing.setTexture("gui/slider-backing");
		slider.backing.displayObject.name = "backing";
		slider.children.Add(slider.backing);
		slider.gadget = UI.create();
		slider.gadget.setTexture("gui/slider-gadget");
		slider.gadget.width = 0.3f;
		slider.gadget.height = 0.3f;
		slider.children.Add(slider.gadget);
		slider.text = UI.create();
		slider.children.Add(slider.text);
		slider.width = 1.5f;
		slider.height = 0.5f;
		UI.setGroupLink(slider, new UI[]
		{
			slider.backing,
			slider.gadget,
			slider.text
		});
		return slider;
	}

	public float bind(float oldVal)
	{
		if (this.ticks < 2)
		{
			// During the first two ticks the slider takes the outside value instead of overriding
			// it, so the caller's existing setting is shown.
			this.prog = oldVal;
			return oldVal;
		}
		return this.prog;
	}

	public override void destroy()
	{
		base.destroy();
		this.backing.destroy();
		this.text.destroy();
		this.gadget.destroy();
	}

	public override void setAlpha(float alpha)
	{
		// The slider's own quad is kept invisible, and the requested alpha is passed to the parts.
		// The null check covers calls made before createSlider assigns the parts, which happens
		// after setup.
		base.setAlpha(0f);
		this.lastSetAlpha = alpha;
		if (this.backing == null)
		{
			return;
		}
		this.backing.setAlpha(alpha);
		this.text.setAlpha(alpha);
		this.gadget.setAlpha(alpha);
	}

	public override void update()
	{
		base.update();
		this.backing.x = this.x;
		this.backing.y = this.y;
		this.backing.width = this.width;
		this.backing.height = this.height;
		// With gadgetExtent 1.2, prog 0 puts the gadget at x - 0.6 and prog 1 puts it at x + 0.6.
		this.gadget.x = this.x + (this.prog - 0.5f) * this.gadgetExtent;
		this.gadget.y = this.y;
		this.text.x = this.x;
		this.text.y = this.y + this.height * 0.7f;
		if (this.backing.mOver() && Input.GetMouseButton(0))
		{
			// A relative x of 0 gives 0.5, and a relative x of 0.5 gives (0.7 + 1) / 2 = 0.85.
			// Clamp01 pins positions past either end to 0 or 1.
			this.prog = (this.mouseRelativePosition().x * 1.4f + 1f) / 2f;
			this.prog = Mathf.Clamp01(this.prog);
		}
	}
}
