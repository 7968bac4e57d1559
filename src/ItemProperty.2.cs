using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies settings field by field from one item description onto another, overwriting every listed
/// field on the target.
/// </summary>
public class CopyFields 
{
	/// <summary>
	/// Overwrites cb with ca's settings. Position, rotation, scale, id, layer, zdepth, collider
	/// definition and hierarchy are not copied here, so cb keeps its own placement and identity.
	/// </summary>
	public static void copyFrom(ItemProperties ca, ItemDefinition cb)
	{
		// The properties reference is assigned, not cloned, so both objects share one properties
		// collection afterwards.
		cb.properties = ca.properties;
		
		// and for now all of the others...
		
		cb.displayName = ca.displayName;
		cb.displayDescription = ca.displayDescription;
		
		cb.impactSound = ca.impactSound;
		cb.dragSound = ca.dragSound;
		cb.startDragSound = ca.startDragSound;
		cb.destroySound = ca.destroySound;
		cb.ambientSound = ca.ambientSound;
		cb.pickupSound = ca.pickupSound;
		cb.hitSound = ca.hitSound;
		cb.breakSound = ca.breakSound;
		cb.pullOutSound = ca.pullOutSound;
		
		cb.name = ca.name;
		cb.mass = ca.mass;
		cb.ignoreCollisionWithPlayer = ca.ignoreCollisionWithPlayer;
		cb.idleRotation = ca.idleRotation;
		cb.carryMode = ca.carryMode;
		cb.carrySpeed = ca.carrySpeed;
		cb.carryExclusive = ca.carryExclusive;
		cb.kinematicUntilDragged = ca.kinematicUntilDragged;
		cb.kinematic = ca.kinematic;
		cb.glow = ca.glow;
		cb.collisionOffset = ca.collisionOffset;
		cb.collisionScale = ca.collisionScale;
		cb.carryOffset = ca.carryOffset;
		cb.carryRotation = ca.carryRotation;
		cb.density = ca.density;
		cb.useLength = ca.useLength;
		cb.useTrigger = ca.useTrigger;
		cb.colliderEnabled = ca.colliderEnabled;
		cb.defaultGroundRotation = ca.defaultGroundRotation;
		cb.ignoreAllCollisions = ca.ignoreAllCollisions;
		cb.baseColor = ca.baseColor;
		cb.useAnimation = ca.useAnimation;
		cb.idleAnimation = ca.idleAnimation;
		cb.mouseLook = ca.mouseLook;
		cb.createRigidbody = ca.createRigidbody;
		cb.draggable = ca.draggable;
		cb.dragUsingPhysics = ca.dragUsingPhysics;
		cb.randomRotation = ca.randomRotation;
		cb.material = ca.material;
		cb.createInBackground = ca.createInBackground;
		cb.affectedByGravity = ca.affectedByGravity;
		cb.drag = ca.drag;
		cb.carryHandle = ca.carryHandle;
		cb.faceMouse = ca.faceMouse;
		cb.ignoreMouse = ca.ignoreMouse;
		cb.metaObject = ca.metaObject;
		cb.windModifier = ca.windModifier;
		cb.constrainPosition = ca.constrainPosition;
		cb.constrainRotation = ca.constrainRotation;
		cb.driftMultiplier = ca.driftMultiplier;
		cb.craftingScreenScaleMultiplier = ca.craftingScreenScaleMultiplier;
		cb.repeatUse = ca.repeatUse;
	}
		
	public static void copyFrom(ItemDefinition ca, ItemDefinition cb)
	{
		cb.properties = ca.properties;
		
		cb.idleRotation = ca.idleRotation;
		
		// Copy the following
		
		cb.position = ca.position;
		cb.rotation = ca.rotation;
		cb.scale = ca.scale;
		
		cb.displayName = ca.displayName;
		cb.displayDescription = ca.displayDescription;
		
		cb.impactSound = ca.impactSound;
		cb.dragSound = ca.dragSound;
		cb.startDragSound = ca.startDragSound;
		cb.destroySound = ca.destroySound;
		cb.ambientSound = ca.ambientSound;
		cb.pickupSound = ca.pickupSound;
		cb.hitSound = ca.hitSound;
		cb.breakSound = ca.breakSound;
		cb.pullOutSound = ca.pullOutSound;
		
		cb.name = ca.name;
		cb.zdepth = ca.zdepth;
		cb.layer = ca.layer;
		cb.dragUsingPhysics = ca.dragUsingPhysics;
		cb.dragPhysicsMax = ca.dragPhysicsMax;
		cb.dragPhysicsForce = ca.dragPhysicsForce;
		cb.ignoreCollisionWithPlayer = ca.ignoreCollisionWithPlayer;
		cb.ignoreAllCollisions = ca.ignoreAllCollisions;
		cb.mass = ca.mass;
		cb.kinematic = ca.kinematic;
		cb.glow = ca.glow;
		cb.carryMode = ca.carryMode;
		cb.carrySpeed = ca.carrySpeed;
		cb.carryExclusive = ca.carryExclusive;
		cb.carryOffset = ca.carryOffset;
		cb.carryRotation = ca.carryRotation;
		cb.kinematicUntilDragged = ca.kinematicUntilDragged;
		cb.collisionOffset = ca.collisionOffset;
		cb.collisionScale = ca.collisionScale;
		cb.useLength = ca.useLength;
		cb.useTrigger = ca.useTrigger;
		cb.density = ca.density;
		cb.colliderEnabled = ca.colliderEnabled;
		cb.defaultGroundRotation = ca.defaultGroundRotation;
		// Copying id means both definitions share an identity after this call.
		cb.id = ca.id;
		cb.baseColor = ca.baseColor;
		cb.useAnimation = ca.useAnimation;
		cb.idleAnimation = ca.idleAnimation;
		cb.mouseLook = ca.mouseLook;
		cb.faceMouse = ca.faceMouse;
		cb.createRigidbody = ca.createRigidbody;
		cb.draggable = ca.draggable;
		cb.randomRotation = ca.randomRotation;
		cb.material = ca.material;
		cb.createInBackground = ca.createInBackground;
		cb.colliderDefinition = ca.colliderDefinition;
		cb.affectedByGravity = ca.affectedByGravity;
		cb.drag = ca.drag;
		cb.carryHandle = ca.carryHandle;
		cb.parentModelForLoading = ca.parentModelForLoading;
		// The hierarchy object is shared by reference; later reconciling of one definition changes
		// what the other sees.
		cb.heirachy = ca.heirachy;
		cb.ignoreMouse = ca.ignoreMouse;
		cb.metaObject = ca.metaObject;
		cb.windModifier = ca.windModifier;
		cb.constrainPosition = ca.constrainPosition;
		cb.constrainRotation = ca.constrainRotation;
		cb.driftMultiplier = ca.driftMultiplier;
		cb.craftingScreenScaleMultiplier = ca.craftingScreenScaleMultiplier;
		cb.shouldFloatInWater = ca.shouldFloatInWater;
		cb.craftingScreenDepth = ca.craftingScreenDepth;
		cb.solidInCraftingScreen = ca.solidInCraftingScreen;
		cb.repeatUse = ca.repeatUse;
	}
}
/// <summary>
/// A stackable wound at a named body location. Severity runs from 0 upward, with 100 filling the
/// icon bar.
/// </summary>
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
	
	/// <summary>
	/// Severity drops by one per update only while the player is content. Once it goes below zero
	/// the property flags itself for removal.
	/// </summary>
	public override void update()
	{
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
			
			// While severity is above 20, a non-empty progress text is logged to the journal on
			// every update.
			if (severity > 20f && progressText() != string.Empty)
					JournalTabLog.log(progressText());
		}
	}
		
	public virtual void applyDamage(ItemPropertyDamage other)
	{
		// Stacking adds severities, so two 20-point wounds become one 40-point wound.
		this.severity += other.severity;
	}
	
	public virtual string displayName()
	{
		return string.Empty;
	}
	
	/// <summary>
	/// Appending the location keeps wounds of one type at different locations apart, both as
	/// property names and as icons.
	/// </summary>
	public override string getTypeName()
	{
		return this.GetType().Name + location;
	}
	
	public virtual string progressText()
	{
		return string.Empty;
	}
	
	public override bool showIcon()
	{
		// The icon shows only above 5 severity, so wounds that have nearly healed disappear before
		// they are removed.
		return severity > 5;
	}
	
	public override float iconProgress()
	{
		// Example: a severity of 35 fills the bar to 0.35. Values above 100 are clamped by
		// IconDisplay.setProgress.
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

/// <summary>
/// Keeps one IconDisplay per player property whose icon is visible. Each IconDisplay links to its
/// property and the property links back through display.
/// </summary>
public class IconManager
{
	public static IconManager current;
	
	public int ticks = 0;
	
	public List<IconDisplay> icons = new List<IconDisplay>();
	
	public IconManager()
	{
		current = this;
	}
	
	/// <summary>
	/// Assumes the static instance exists. Destroys every icon before dropping the list so that no
	/// UI objects are left on screen.
	/// </summary>
	public static void reset()
	{
		foreach(IconDisplay ic in current.icons)
		{
			ic.destroy();
		}
		
		current.icons = new List<IconDisplay>();
	}
	
	public void update()
	{
		ticks ++;
		
	// In the main menu every icon is torn down and nothing else runs, because the player's
	// properties may not be valid there.
	if (MainMenu.inMainMenu)
	{
		if (icons.Count > 0)
		{
			foreach(IconDisplay id in icons)
			{
				id.destroy();
			}

			icons = new List<IconDisplay>();
		}
		
		return;
	}
		
		bool debug = false;
		string expected = string.Empty;
		
		foreach(ItemProperty i in Player.current.item.properties)
		{
			expected += ":::"+i.iconName() + "," + i.showIcon() + "," + i.iconSlot() + "," + i.iconProgress();
			if (i.showIcon())
			{
				// An icon is created on the first tick that it should show. Progress and the
				// warning mark only begin on the next tick.
				if (i.display == null)
				{
					IconDisplay id = new IconDisplay();
					id.name = i.iconName();
					id.init();
					id.property = i;
					
					icons.Add(id);
					i.display = id;
				}
				else
				{
					i.display.setProgress(i.iconProgress());
					
					// Any wound gets the warning mark once the player's total damage passes 50. A
					// total-damage icon always has it.
					if ((i is ItemPropertyDamage) && Player.current.getDamage() > 50)
					{
						i.display._exclamation = true;
					}
					else if (i is ItemPropertyDamageTotal)
					{
						i.display._exclamation = true;
					}
					else if (i.displayExclamation())
					{
						i.display._exclamation = true;
					}
					else
					{
						i.display._exclamation = false;
					}
				}
			}
		}
		
		if (debug)
			Debug.Log(expected);
		
		float left = 0.6f;
		
		List<IconDisplay> norem = new List<IconDisplay>();
		
		expected = string.Empty;
		
		foreach(IconDisplay i in icons)
		{
			if (debug)
				expected += ":::" + i.property.iconName();
			
			// Icons are laid out right to left starting at x 15.4, and each visible icon moves the
			// next one 1.6 units further left.
			i.x = 16.0f - left;
			
			if (MainMenu.inMainMenu || GameConfig.hideUI)
			{
				i.x = 10000;
			}
			
			// Icons whose property is hidden or gone are only collected here and removed after the
			// loop, because removing them during the foreach would break the enumeration.
			if (!i.property.showIcon() || !Player.current.item.hasSpecificProperty(i.property))
			{
				norem.Add(i);
			}
			
			if (i.visible)
			{
				left += 1.6f;
			}
			
			i.update();
			
			if (i.property != null)
			{
				if (i.property.iconName().Length > 15)
				{
					i.nameDisplay.textSize = 0.2f;
				}
				
				i.nameDisplay.setText(i.property.iconName());
				
				// The icon slot indexes a 10-by-10 atlas. Example: slot 28 gives column 8 and row
				// 2, so the UVs are 0.8–0.9 and 0.2–0.3.
				int piv = i.property.iconSlot();
				
				int x = piv % 10;
				int y = (piv - (piv % 10)) / 10;
				
				i.displayObject.setUVs(0.1f * x,0.1f * y,0.1f * (x+1),0.1f * (y+1));
			}
		}
		
		if (debug)
			Debug.Log(expected);
		
		foreach(IconDisplay i in norem)
		{
			icons.Remove(i);
			i.destroy();
			i.property.display = null;
		}
	}
}
/// <summary>
/// One tooltip line. Lines are drawn in ascending order value, and a negative order hides the line.
/// </summary>
public class ToolTipLine
{
	public string line;
	public int order = orderDescription;
	public Color color = Color.white;
	public int alignOverride = -100;
	public float size = 1;
	
	public static int orderTitle = 100;
	public static int orderDescription = 200;
	public static int orderDamage = 500;
	public static int orderPreUse = 900;
	public static int orderUse = 1000;
	
	public static int comp(ToolTipLine a, ToolTipLine b)
	{
		// The subtraction is safe from overflow only while orders stay small, like the constants
		// defined here.
		return a.order - b.order;
	}
	
	public static List<ToolTipLine> sortLines(List<ToolTipLine> lines)
	{
		List<ToolTipLine> newLines = new List<ToolTipLine>();
	
		foreach(ToolTipLine l in lines)
		{
			newLines.Add(l);
		}
		
		// The sort runs on a copy so that the caller's list keeps its order. List.Sort is not
		// stable, so lines with equal order may swap places.
		newLines.Sort(comp);
		
		return newLines;
	}
	
	public static ToolTipLine fromString(string text)
	{
		ToolTipLine l = new ToolTipLine();
		l.line = text;
		return l;
	}
	
	public static List<ToolTipLine> fixLines(List<ToolTipLine> lines)
	{
		List<ToolTipLine> newLines = new List<ToolTipLine>();
		
		foreach(ToolTipLine l in lines)
		{
			// Lines with a negative order are dropped from the result.
			if (l.order >= 0)
				newLines.Add(l);
		}
		
		lines = newLines;
		
		return sortLines(lines);
	}
	
	public static List<ToolTipLine> fromText(string text)
	{
		List<ToolTipLine> strs = new List<ToolTipLine>();
		
		return strs;
	}
	
	public static List<ToolTipLine> fromStringArray(string[] text)
	{
		List<ToolTipLine> lines = new List<ToolTipLine>();
		
		foreach(string line in text)
		{
		}
		
		return lines;
	}
	
	public static ToolTipLine header(string name)
	{
		ToolTipLine f = ToolTipLine.fromString(name);
		f.order = orderTitle;
		f.size = 1.5f;
		
		return f;
	}
	
	public static ToolTipLine body(string text)
	{
		ToolTipLine f = ToolTipLine.fromString(text);
		f.order = orderDescription;
		
		return f;
	}
	
	public static ToolTipLine usePadding()
	{
		ToolTipLine f = ToolTipLine.fromString(string.Empty);
		f.order = orderPreUse;
		
		return f;
	}
	
	public static ToolTipLine use(string text)
	{
		ToolTipLine f = ToolTipLine.fromString(text);
		f.order = orderUse;
		f.color = Color.red;
		
		return f;
	}
	
	public static List<ToolTipLine> fromValues(string header, string body, string use = "")
	{
		List<ToolTipLine> lines = new List<ToolTipLine>();
		
		lines.Add(ToolTipLine.header(header));
		lines.Add(ToolTipLine.body(body));
		
		// The padding and use lines are added only when use text is given. The blank line at
		// orderPreUse separates the use line from the body.
		if (use != string.Empty)
		{
			lines.Add(usePadding());
			lines.Add(ToolTipLine.use(use));
		}
		
		return lines;
	}
}
/// <summary>
/// Shows the player's overall damage. The icon appears above 50 and its bar is full at 100.
/// </summary>
public class ItemPropertyDamageTotal : ItemProperty
{
	public float damage;
	
	public override void update()
	{
		ItemPropertyAnimal pa = (item.getProperty("动物") as ItemPropertyAnimal);
		
		if (pa == null)
		{
			Debug.Log("动物为空");
			// Without the animal property, damage is not refreshed and keeps its last value.
			return;
		}
		
		damage = Player.current.getDamage();
	}
	
	public override string iconName()
	{
		return "昏倒";
	}
	
	public override bool showIcon()
	{
		return damage > 50;
	}
	
	public override float iconProgress()
	{
		return damage / 100.0f;
	}
	
	public override int iconSlot()
	{
		return 28;
	}
	
	public override string iconToolTipName()
	{
		return "昏倒";
	}
	
	public override string iconToolTipBody()
	{
		return "这条显示了你的受伤总数 - 一旦充满，你就会昏倒";
	}
}
