/*

 These are helper static functions to simplify mouse button usage within the game

 */
using UnityEngine;

public class MouseTools
{
	/// <summary>
	/// Counts updates since the mouse last moved. Every counter here counts calls to update, so
	/// update must run once per tick before any query.
	/// </summary>
	public static int lastMoved = 0;
	public static Vector3 lastMousePosition;
	public static int buttonCount = 8;
	
	/// <summary>
	/// Static initializers run in order, so these arrays take their size from buttonCount's
	/// starting value; changing buttonCount later does not resize them.
	/// </summary>
	public static int[] stateTicks = new int[buttonCount];
	
	public static bool[] down = new bool[buttonCount];
	
	public static int[] lastClicked = new int[buttonCount];
    public static int[] lastReleased = new int[buttonCount];
	
	public static int clickLength = 10;
	
	public static void update()
	{
		if(Input.mousePosition != lastMousePosition)
		{
			lastMoved=0;
		}
		else
		{
			lastMoved++;
		}
		
		lastMousePosition = Input.mousePosition;
		
		for(int i = 0; i < buttonCount; i++)
		{
			bool mouseDown = Input.GetMouseButton(i);
			
            lastClicked[i]++;
            lastReleased[i]++;

			// lastClicked and lastReleased are incremented first and reset on a change, so a value
			// of 0 means the press or release happened in this update.
			if(mouseDown != down[i])
			{
				stateTicks[i] = 0;

				if(mouseDown)
					lastClicked[i] = 0;
				else
					lastReleased[i] = 0;
			}
			else
			{
				stateTicks[i]++;
			}
			
			down[i] = mouseDown;
		}
		
	}
	
	public static int mouseWheelRotation()
	{
		// Multiplies the scroll axis by 10 and truncates toward zero, so 0.25 gives 2 and anything
		// smaller than 0.1 gives 0.
		float scroll =  Input.GetAxis("鼠标滚轴")*10;
		return (int)scroll;
	}
	
	/// <summary>
	/// A click is a release in this update that follows a press held for fewer than clickLength
	/// updates; a press held for 5 updates clicks, one held for 12 does not.
	/// </summary>
	public static bool mouseClicking(int i)
	{
		if((!down[i])&&(lastClicked[i]<clickLength) && (lastReleased[i] == 0))
		{
			return true;
		}
		return false;
	}
	
	public static Vector3 gameMousePosition()
	{
		Camera camera = CachedAccess.mainCamera;
		Vector3 screenPos = Input.mousePosition;
		screenPos.z = 10 - camera.transform.position.z;
		Vector3 position = camera.ScreenToWorldPoint(screenPos);
		
		return position;
	}
	
	public static Vector3 UIMousePosition()
	{
		Camera camera = CachedAccess.mainCamera;
		Vector3 screenPos = camera.ScreenToViewportPoint(Input.mousePosition);
		screenPos.x *= 16.0f;
		if(GameConfig.sixteenByNine())
		{
			screenPos.y *= 9.0f;
		}
		else
		{
			screenPos.y *= 10.0f;
		}
		return screenPos;
	}
	
	/// <summary>
	/// A press counts as a drag only after the button has been held for clickLength updates, so a
	/// short press is a click and never a drag.
	/// </summary>
	public static bool mouseDownForDragging(int i)
	{
		if(down[i])
		{
			if(stateTicks[i] >= clickLength)
			{
				return true;
			}
		}
		return false;
	}
	
	public static float mouseDistance(GameObject gobj)
	{
		Camera camera = CachedAccess.mainCamera;
		Camera camera2 = CachedAccess.guiCamera;
		
		
		Vector3 delta = camera.WorldToViewportPoint(gobj.transform.position);
		Vector3 mdelta = camera.ScreenToViewportPoint(Input.mousePosition);
		
		if(gobj.layer == GameConfig.layerUI || gobj.layer == GameConfig.layerSpecialUI)
		{
			delta = camera2.WorldToViewportPoint(gobj.transform.position);
		
		}
		
		delta.z = 0;
		mdelta.z = 0;
		
		return Vector3.Distance(delta,mdelta);
	}
	
	public static bool mouseCloseTo(GameObject gobj, float dist)
	{
		return mouseDistance(gobj) < dist;
	}

    public static bool mouseJustReleased(int i)
    {
        if ((!down[i]) && (lastReleased[i] == 0))
        {
            return true;
        }
        return false;
    }
}
