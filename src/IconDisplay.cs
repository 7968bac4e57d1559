/*
 * Draws a status icon for an item property, with a name label, a two-layer progress bar and a
 * blinking exclamation mark, all linked to the icon through UI.setGroupLink. init() must run
 * before update() or setProgress(), because both write to the UI objects it creates. Each update()
 * repositions every piece relative to x and y, and it refreshes the icon tooltip from the property
 * every 50 ticks. destroy() removes the pieces and clears the property's display reference.
 */
using System;

public class IconDisplay
{
	public UI displayObject;
	public UI progressBar;
	public UI progressBarOnTop;
	public UI nameDisplay;
	public UI exclamation;
	
	public string name;
	
	public ItemProperty property;
	public ItemPropertyDamage itemPropertyDamage;
	
	/// <summary>
	/// Counts update() calls; it drives the exclamation blink and the tooltip refresh.
	/// </summary>
	public int ticks = 0;
	
	public float x = 15.5f;
	public float y = 0.5f;
	
	public bool visible = true;
	public bool _exclamation;
	/// <summary>
	/// Full width of the progress bar; the bar's height is half of this.
	/// </summary>
	public float progressSize = 1.0f;
	
	public void destroy()
	{
		displayObject.destroy();
		progressBar.destroy();
		progressBarOnTop.destroy();
		nameDisplay.destroy();
		exclamation.destroy();
		
		if (property != null)
		{
			property.display = null;
		}
	}
	
	public void init()
	{
		displayObject = UI.create();
		displayObject.setTexture("icons/baseicons");
		displayObject.setUVs(0,0,0.1f,0.1f);
		displayObject.x = 15.5f;
		displayObject.y = 0.5f;
		displayObject.setAlphaOnMouseOver = true;
		displayObject.useApproximateMouseOver = true;
		
		progressBar = UI.create();
		progressBar.setTexture("gui/bar-empty");
		progressBar.x = 13.5f;
		progressBar.y = 0.5f;
		progressBar.width = progressSize;
		progressBar.height = progressSize / 2f;
		progressBar.setAlphaOnMouseOver = true;
		progressBar.useApproximateMouseOver = true;
		
				
		progressBarOnTop = UI.create();
		progressBarOnTop.setTexture("gui/bar-full");
		progressBarOnTop.x = 13.5f;
		progressBarOnTop.y = 0.5f;
		progressBarOnTop.height = progressSize / 2f;
		// The filled overlay starts at zero width, so the bar reads as empty until setProgress
		// runs.
		progressBarOnTop.width = 0f;
		progressBarOnTop.setAlphaOnMouseOver = true;
		progressBarOnTop.useApproximateMouseOver = true;
		progressBarOnTop.update();
		
		nameDisplay = UI.create();
		nameDisplay.textSize = 0.35f;
		nameDisplay.setText(name);
		nameDisplay.x = 14.5f;
		nameDisplay.y = 1.0f;
		nameDisplay.setAlphaOnMouseOver = true;
		nameDisplay.useApproximateMouseOver = true;
		
		exclamation = UI.create();
		exclamation.setTexture("icons/iconexclamation");
		exclamation.setTile(0,0,2,1);
		exclamation.x = 13.5f;
		exclamation.y = 0.5f;
		exclamation.width = 0.5f;
		exclamation.height = 0.5f;
		exclamation.setAlphaOnMouseOver = true;
		exclamation.useApproximateMouseOver = true;
		
		UI.setGroupLink(displayObject,new UI[]{progressBar,progressBarOnTop,nameDisplay,exclamation});
	}
	
	public bool shouldDisplayExclamation()
	{
		return _exclamation;
	}
	
	public void update()
	{
		displayObject.x = x - 0.75f;
		displayObject.y = y - 0.2f;
		displayObject.width = 0.65f;
		displayObject.height = 0.65f;
		
		progressBar.x = x;
		progressBar.y = y - 0.2f;
		// The overlay is shifted left by half the unfilled fraction of progressSize; with prog 0.5
		// and progressSize 1, it sits 0.25 left of the empty bar.
		progressBarOnTop.x = progressBar.x - (1.0f - prog) * (progressSize / 2f);
		progressBarOnTop.y = progressBar.y;
		
		nameDisplay.x = x - 0.1f;
		nameDisplay.y = y + 0.05f;
		
		if (shouldDisplayExclamation())
		{
			exclamation.x = x - 0.6f;
			exclamation.y = y - 0.2f;
			// The exclamation shows tile 1 for ticks 0 to 9 of every 20 and tile 0 for ticks 10 to
			// 19.
			exclamation.setTile((ticks % 20) < 10 ? 1 : 0,0);
		}
		else
		{
			// The exclamation is hidden by moving it to x 10000 rather than by changing visible.
			exclamation.x = 10000;
		}
		
		// A two-line name is moved by 0.15 in y.
		if (nameDisplay.text.Contains("\n"))
		{
			nameDisplay.y += 0.15f;
		}
		
		displayObject.visible = visible;
		progressBar.visible = visible;
		progressBarOnTop.visible = visible;
		nameDisplay.visible = visible;
		
		// property must be non-null here, because this runs on the first update and then every
		// 50th one.
		if ((ticks % 50) == 0)
			displayObject.toolTip = property.iconToolTips();
		
		ticks ++;
	}
	
	private float prog;
	
	public void setProgress(float _prog)
	{
		prog = _prog;
		
		// The value is clamped to 0..1, so setProgress(1.5) gives a full-width overlay with no
		// left offset.
		if (prog < 0)
			prog = 0;
		
		if (prog > 1)
			prog = 1;
		
		progressBarOnTop.width = prog * progressSize;
		progressBarOnTop.x = x - (1.0f - prog) * (progressSize / 2f);
	}
	
}
