/*
 * One injury on an item, kept as a severity. On the player, severity falls by 1 each update while
 * the player is content. The injury is marked for removal once severity drops below 0. Its icon
 * appears above severity 5 and fills at severity/100.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemPropertyDamage : ItemProperty {
	
	public ItemPropertyAnimal animal;
	public string location;
	public bool treated = false;
	
	public float severity = 20f;
	
	public override string[] exceptFields()
	{
		return ArrayTools.concat(base.exceptFields(), new string[]{"display"});
	}
	
	public virtual float limpAmount()
	{
		return 0;
	}
	
	public bool paused()
	{
		return GameManager.isPaused();
	}
	
	public override void update()
	{
		// Only the player heals. On other items update leaves severity unchanged.
		if (item.hasProperty("Player"))
		{
			if (Player.current.content())
			{
				severity --;
				
				if (severity < 0)
				{
					_shouldRemove = true;
				}
			}
			
			// Above severity 20, a non-empty progress text is logged to the journal on every
			// update.
			if (severity > 20f && progressText() != string.Empty)
					JournalTabLog.log(progressText());
		}
	}
		
	public virtual void applyDamage(ItemPropertyDamage other)
	{
		// Merging adds severities: 20 plus 30 gives 50.
		this.severity += other.severity;
	}
	
	public virtual string displayName()
	{
		return string.Empty;
	}
	
	public override string getTypeName()
	{
		// Appending location makes the same damage class at different locations count as different
		// types, such as one per limb.
		return this.GetType().Name + location;
	}
	
	public virtual string progressText()
	{
		return string.Empty;
	}
	
	public override bool showIcon()
	{
		return severity > 5;
	}
	
	public override float iconProgress()
	{
		// Severity 50 gives progress 0.5; values past 100 exceed 1.
		return severity / 100;
	}
	
	public override string iconName()
	{
		return getTypeName();
	}
	
	public override bool allowPropertyStacking()
	{
		return true;
	}
}
