/*
 * Holds an activation flag that right click toggles, or only sets when canDeactivate is false, and
 * that landing always sets; each update while active adds one to activatedTicks.
 */
using UnityEngine;

public class ItemPropertyActivatable : ItemProperty
{
	public string verb = "Activate";

	public bool _activated;

	/// <summary>
	/// Never reset in this class, so it keeps accumulating across a deactivate and a later
	/// reactivate.
	/// </summary>
	public int activatedTicks;

	public bool canDeactivate = true;

	public ItemPropertyActivatable()
	{

	}

	public void activate()
	{
		_activated = true;
	}

	public override void update()
	{
		base.update();
		if (_activated)
		{
			activatedTicks++;
		}
	}

	public override bool canUse()
	{
		return true;
	}

	public override bool handleRightClick()
	{
		if (canDeactivate)
		{
			_activated = !_activated;
		}
		else
		{
			_activated = true;
		}
		return true;
	}

	public override string useText()
	{
		if (canDeactivate)
		{
			if (!_activated)
			{
				return "右击激活！";
			}
			else
			{
				return "右击取消激活！";
			}
		}
		else
		{
			if (!_activated)
			{
				return "右击激活！";
			}
			else
			{
				return string.Empty;
			}
		}
	}

	public override void landed()
	{
		activate();
	}
}
