/*
 * Turns a UI element into a clickable button with a child text label. createButton builds it
 * through setupButton. Each update keeps the label's alpha matched to the button, plays hover and
 * click sounds while the button is on the active layer, and briefly widens the label after a
 * click.
 */
using UnityEngine;

public class Button : UI
{
	public UI textDisplay = null;

	public int buttonHitTicks = 0;
	
	public bool lastFrameCorrectLayer = false;
	public bool lastFrameMouseOver = false;
	
	public int lastPlayedMouseOver = 0;
	
	public static Button createButton()
	{
		Button button = new Button();
		button.setupButton();
		return button;
	}
	
	public void setupButton(string txt = " ")
	{
		setup ();
		setAlphaOnMouseOver = true;
		
		textDisplay = UI.create();
		textDisplay.textSize = 0.5f;
		textDisplay.maxLength = 50;
		textDisplay.setText(txt);
		
		textDisplay.setParent (this);
		
		displayObject.name = "Button";
		
		
		setTexture("icons/button");
	}
	
	public override void destroy ()
	{
		base.destroy ();
		if(textDisplay != null)
		{
			textDisplay.destroy ();
		}
	}

	public override void setup()
	{
		base.setup ();
		
		setAlpha(0.0f);
	}
	
	/// <summary>
	/// Hides UI.create, so calling create through Button logs an error and returns null;
	/// createButton is the way to build a button.
	/// </summary>
	public static new UI create()
	{
		Debug.Log ("Error creating a button");
		return null;
	}
	
	public override void hide ()
	{
		base.hide ();
		textDisplay.hide();
	}
	
	public override void show (bool isVisible = true)
	{
		base.show (isVisible);
		
		textDisplay.show(isVisible);
	}
	
	public override void inFrontOfFade ()
	{
		base.inFrontOfFade ();
		
		if(textDisplay != null)
		{
			textDisplay.inFrontOfFade ();
		}
	}
	
	public override void update()
	{
		textDisplay.setAlpha (lastAlpha);
		// Input is handled if the button was on the right layer in this update or the previous
		// one.
		if(lastFrameCorrectLayer || correctLayer())
		{
			if(mHit())
			{
				buttonHitTicks = 1;
				Audio.playSound("button_mhit_**", Player.current.gameObject);
			}
			
			// The hover sound needs the mouse to have just entered and more than 30 counted
			// updates since the last one; the counter only advances while on the layer and starts
			// at 0.
			if(mOver() && !lastFrameMouseOver && lastPlayedMouseOver > 30)
			{
				Audio.playSound("button_mover_**", Player.current.gameObject);
				lastPlayedMouseOver = 0;
			}
			lastPlayedMouseOver++;
			
			lastFrameMouseOver = mOver();
		}
		
		lastFrameCorrectLayer = correctLayer();
		
		if(buttonHitTicks > 0)
		{
			// Ticks 1 to 10 pass 0.1 to 1.0 into Interpolation.buttonHit, widening the label by a
			// tenth of the result; at 11 the counter resets and the width goes back to 1.
			textDisplay.width = 1.0f + Interpolation.buttonHit(buttonHitTicks/10.0f)*0.1f;
			
			buttonHitTicks++;
			
			if(buttonHitTicks > 10)
			{
				buttonHitTicks = 0;
			}
		}
		else
		{
			textDisplay.width = 1.0f;
		}
		
		base.update();
	}
}
