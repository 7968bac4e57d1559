/*
 * Recipe parts decide which items a recipe accepts and what items it produces. Ingredients answer
 * matches for a candidate item. Results build new items from the applied ones through
 * createResults, which by default wraps a single create call, and postProcessModel lets a part
 * adjust an item. The base matches by a property type, by exact definition name, or by the name's
 * listed variations, while subclasses replace this with property or hierarchy checks. Several
 * results clone or detach child objects of the hierarchy and call CachedAccess.reset after
 * changing it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class RecipeIngredient : RecipeObject
{
	public int min=1;
	public int max=1;
	public RecipeIngredient()
	{
	}

	public static RecipeIngredient create( System.Object name )
	{
		RecipeIngredient ret = new RecipeIngredient();
		ret.setParameters( name );
		return ret;
	}
}

public class RecipeResult : RecipeObject
{
	public RecipeResult()
	{
	}

	public static RecipeResult create( System.Object name )
	{
		RecipeResult ret = new RecipeResult();
		ret.setParameters( name );
		return ret;
	}

	public virtual List<Item> createResults( List<Item> appliedItems )
	{
		List<Item> ret = new List<Item>();
		ret.Add( create( appliedItems ) );
		return ret;
	}
	public virtual Item create( List<Item> appliedItems ) 
	{
		return Item.CreateItem( name, 0, 0 );
	}
}

public class RecipeObject
{
	public ItemProperty propertyMatch = null;

	public string name=string.Empty;
	public string display=string.Empty;

	public RecipeObject()
	{
	}

	/// <summary>
	/// A string sets both names: "plank_*" gives name "plank_" and display "plank_1". Any other
	/// value is kept as propertyMatch and leaves name empty.
	/// </summary>
	public void setParameters( System.Object param ) 
	{
		if( param is string ) {
			string ss = param as string;
			name = ss.Replace("*","");
			display = ss.Replace("*","1");
		} else {
			propertyMatch = param as ItemProperty;
		}
	}
	public virtual void postProcessModel( Item i ) 
	{
	}
	/// <summary>
	/// A set propertyMatch decides alone; otherwise an exact definition name match wins, then any
	/// variation listed in ItemProperties for this name.
	/// </summary>
	public virtual bool matches( Item i )
	{
		if( propertyMatch != null ) {

			// Strips the prefix so that a type name such as ItemPropertySharp becomes the property
			// key Sharp.
			string n = propertyMatch.getTypeName().Replace("ItemProperty",
				string.Empty );
			return i.hasProperty( n );
		} 
		if( i.definition.name == name ) { return true; }

		ItemProperties p = ItemProperties.getProperties( name );
		if( p != null && p.variations != null ) 
		{
			foreach( string s in p.variations ) {
				if( s == i.definition.name ){
					return true;
				}
			}
		}

		return false;
	}
	public virtual string getDisplayName()
	{
		return name;
	}
}

public class RecipeIngredientSharp : RecipeIngredient
{
	public RecipeIngredientSharp()
	{
		display = "recipe_sharp";
	}

	public override bool matches( Item i )
	{
		return i.hasProperty("Sharp");
	}

	public override string getDisplayName()
	{
		return "Sharp";
	}
}

public class RecipeIngredientHasChild : RecipeIngredient
{
	public RecipeIngredientHasChild()
	{
		display = "recipe_pullapart_spear";
	}

	public override bool matches( Item i ) 
	{
		return getValidPullObjects( i ).Count > 0;
	}

	/// <summary>
	/// Scans the objects returned by getAllGameObjects, skipping the item's own object, and keeps
	/// those whose Item has the AnimalFish property.
	/// </summary>
	public static List<Item> getValidPullObjects( Item i ) 
	{
		List<Item> v = new List<Item>();
		List<GameObject> ao = GameObjectTools.getAllGameObjects( i.gameObject );
		foreach( GameObject o in ao ) {
			if( o != i.gameObject ) {
				if( o.GetComponent("Item") != null ) {	
					Item k = o.GetComponent("Item") as Item;
					if( validPullObject( k ) == true ) {
						v.Add( k );
					}
				}
			}
		}
		return v;
	}

	public static bool validPullObject( Item i ) 
	{
		return i.hasProperty("AnimalFish");
	}
}

public class RecipeResultChildSplit : RecipeResult
{
	public RecipeResultChildSplit()
	{
		display = "recipe_pullapart_object";
	}

	/// <summary>
	/// Each applied item is cloned, and the clone goes into the result together with every fish
	/// object found in it; each fish object is detached and its rotation zeroed.
	/// </summary>
	public override List<Item> createResults( List<Item> appliedItems )
	{
		List<Item> ret = new List<Item>();
		foreach( Item i in appliedItems ) {
			Item clonedItem = LevelHibernate.cloneItem( i );
			ret.Add( clonedItem );
		
			// The list is taken before the hierarchy changes, so detaching below doesn't disturb
			// the loop.
			List<Item> pulledItems = RecipeIngredientHasChild.getValidPullObjects( clonedItem );
			CachedAccess.reset( clonedItem.gameObject, true );
			foreach( Item pulledItem in pulledItems ) {
				pulledItem.transform.parent = null;
				pulledItem.transform.eulerAngles = Vector3.zero; 
				ret.Add( pulledItem );
			}
		}
		return ret;
	}
}

public class RecipeIngredientCarcass : RecipeIngredient
{
	public RecipeIngredientCarcass()
	{
		display="recipe_butcher_animal" ;
	}
	public override bool matches( Item i )
	{
		// Only top-level items qualify; an item held under another object is rejected.
		if( i.transform.parent != null ) {
			return false;
		}
		if( i.hasProperty("动物") ) {
			ItemPropertyAnimal ip = i.getProperty("动物") as ItemPropertyAnimal;
			if( ip.carcass != string.Empty ) {
				return true;
			}
		}
		return false;
	}
}

public class RecipeResultCarcassSplit : RecipeResult
{
	public RecipeResultCarcassSplit()
	{
		display = "recipe_butcher_guts";
	}

	/// <summary>
	/// The carcass item is a container: its child Items are detached and returned, and the
	/// container itself is destroyed, so only the parts remain.
	/// </summary>
	public override List<Item> createResults( List<Item> appliedItems )
	{
		List<Item> ret = new List<Item>();
		foreach( Item i in appliedItems ) {
			ItemPropertyAnimal ip = i.getProperty("动物") as ItemPropertyAnimal;
			if( ip != null && ip.carcass != string.Empty ) 
			{
				Item carcassItem = Item.CreateItem( ip.carcass, 0, 0 );
				List<GameObject>ao = GameObjectTools.getAllGameObjects( carcassItem.gameObject );
				CachedAccess.reset( carcassItem.gameObject, true );
				foreach( GameObject o in ao ) {
					Item childItem = o.GetComponent("Item") as Item;
					if( childItem != null && childItem != carcassItem ) {
						childItem.transform.parent = null;
						ret.Add( childItem );
					}
				}
				carcassItem.destroy();
			}
		}
		return ret;
	}
}

public class RecipeIngredientTreePiece : RecipeIngredient
{
	public RecipeIngredientTreePiece()
	{
		display = "treepiece";
	}
	public override bool matches( Item i ) 
	{
		return i.hasProperty("树");
	}
}
public class RecipeResultSpikeTrap : RecipeResult
{
	public RecipeResultSpikeTrap()
	{
		display = "spikes";
	}
	
	/// <summary>
	/// Fills placeholder children whose names contain "Object" with clones of the applied items in
	/// order, stopping when the items run out. With three placeholders and two items, the third
	/// placeholder stays.
	/// </summary>
	public override Item create( List<Item> appliedItems )
	{
		 Item ret = Item.CreateItem("spikes",0,0);

		CachedAccess.reset( ret.gameObject, true );
		List<GameObject> ao = GameObjectTools.getAllGameObjects( ret.gameObject );
		
		int c = 0;
		List<ItemPropertyStatWeaponDamage> iwd = new List<ItemPropertyStatWeaponDamage>();
		foreach( GameObject o in ao ) {
			if( c >= appliedItems.Count ) {
				break;
			}
			if( o.name.Contains("Object") ) {
				Item i = LevelHibernate.cloneItem( appliedItems[c] );
				i.definition.ignoreAllCollisions = true;
				i.transform.parent = o.transform.parent;
				i.transform.localPosition = o.transform.localPosition + Vector3.down * 0.1f;
				// The clone ends at the placeholder's local x and z, with y set to 0.
				Vector3 k = i.transform.localPosition;
				k.y = 0;
				i.transform.localPosition = k;
				i.transform.localEulerAngles = new Vector3(0,0,90);
				i.addProperty( new ItemPropertyChildLock() );
				foreach( ItemProperty ip in i.properties ) {
					if( ip is ItemPropertyStatWeaponDamage ) {
						iwd.Add( ip as ItemPropertyStatWeaponDamage ); 
					}
				}
				// The object is unparented before DestroyImmediate; ao is a separate list, so
				// removing objects doesn't break the loop.
				o.transform.parent = null;
				UnityEngine.Object.DestroyImmediate(o);
				c++;
				CachedAccess.reset( ret.gameObject, true );
			}
		}
		// All weapon damage found on the placed clones is folded into one property on the trap.
		ItemPropertyStatWeaponDamage stackedDamage = ItemPropertyStatWeaponDamage.stackProperties( iwd );
		Debug.Log( stackedDamage.low + "," + stackedDamage.high );
		ret.addProperty( stackedDamage );
		CachedAccess.reset( ret.gameObject, true );

		// Parts of the trap don't collide with each other.
		GameObjectTools.IgnoreCollisionBetweenGroup( GameObjectTools.getAllGameObjects( ret.gameObject) );
		CachedAccess.reset( ret.gameObject, true );
		return ret;
	}
}

public class RecipeResultPlanks : RecipeResult
{
	public RecipeResultPlanks()
	{
		name = "plank_4";
		display = "plank_4";
	}

	/// <summary>
	/// The first tree item decides. Its children named as integers are counted, doubled and clamped
	/// to 1..6: 2 gives plank_4, 4 gives 8 and so plank_6, and none gives plank_1. Without a tree
	/// item the result is plank_4.
	/// </summary>
	public override Item create( List<Item> appliedItems )
	{
		foreach( Item i in appliedItems ) {

			if( i.hasProperty("树") ) {
				List<GameObject> ao = GameObjectTools.getAllGameObjects( i.gameObject );
				int numObjects = 0;
				foreach( GameObject o in ao ) {
					string s = o.name;
					int v = 0;
					if( int.TryParse(s, out v ) == true ) {
						numObjects ++;
					}
				}
				numObjects *=2;
				numObjects = Interpolation.clamp( numObjects, 1, 6 );
				return Item.CreateItem("plank_" + numObjects.ToString(),0,0);
			}
		}

		return Item.CreateItem("plank_4",0,0);
	}
}

public class RecipeIngredientPlank : RecipeIngredient
{
	public RecipeIngredientPlank()
	{
		display = "plank_4";
	}
	public override bool matches( Item i ) 
	{
		return i.definition.name.Contains("plank");
	}
}

public class RecipeResultSpear : RecipeResult
{
	public RecipeResultSpear()
	{
		display = "wooden_pole";
	}
	public override void postProcessModel( Item i ) 
	{
		i.definition.displayName = "Spear";
		i.definition.displayDescription = "Weapon";
	}
	public override Item create( List<Item> appliedItems )
	{
		 Item ret = Item.CreateItem("wooden_pole",0,0);
		ret.definition.displayName="Spear";
		CachedAccess.reset( ret.gameObject, true );
		// Each sharp item is cloned and fixed 1.5 units along the pole's local x with its collider
		// off, and its weapon damage properties are copied onto the pole.
		foreach( Item i in appliedItems ) {
			if( i.hasProperty("Sharp") ) {
				Item k = LevelHibernate.cloneItem( i );
				k.gameObject.transform.parent = ret.transform;
				k.transform.localPosition = new Vector3(1.5f,0,0);
				k.transform.localEulerAngles = Vector3.zero;
				k.definition.colliderEnabled=false;
				k.addProperty( new ItemPropertyChildLock() );
				foreach( ItemProperty ips in k.properties ) {
					if( ips is ItemPropertyStatWeaponDamage ) {
						ret.addProperty( ips.clone() );
					}
				}
			}
		}
		CachedAccess.reset( ret.gameObject, true );
		return ret;
	}
}

public class RecipeResultWoodBlocks : RecipeResult
{
	public RecipeResultWoodBlocks()
	{
		name = "woodblock";
		display = "woodblock";
	}

	/// <summary>
	/// Works like planks, but the count is not doubled and the last tree item wins: 3 integer-named
	/// children give 3 woodblocks, and no tree item gives 1.
	/// </summary>
	public override List<Item> createResults( List<Item> appliedItems )
	{
		int count = 1;
		foreach( Item i in appliedItems ) {
			if( i.hasProperty("树") ) {
				List<GameObject> ao = GameObjectTools.getAllGameObjects( i.gameObject );
				int numObjects = 0;
				foreach( GameObject o in ao ) {
					string s = o.name;
					int v = 0;
					if( int.TryParse(s, out v ) == true ) {
						numObjects ++;
					}
				}
				numObjects = Interpolation.clamp( numObjects, 1, 6 );
				count = numObjects;
			}
		}
		List<Item> ret = new List<Item>();
		Debug.Log( "制作数量：" + count );
		for( int c=0; c<count; c++ ) {
			ret.Add( Item.CreateItem("woodblock",0,0) );
		}
		return ret;
	}
}

public class RecipeIngredientMaterial : RecipeIngredient
{
	public string material;
	public RecipeIngredientMaterial( string mat )
	{
		material = mat;
		display = "mineralrock1";
	}
	public override bool matches( Item i ) 
	{
		if( i.hasProperty("Material") ) {
			ItemPropertyMaterial ip = i.getProperty("Material") as ItemPropertyMaterial;
			// Compares the primary material's name with the one given to the constructor.
			if( ip.getPrimaryMaterialType().name == material ) {
				return true;
			}
		}
		return false;
	}
	public override void postProcessModel( Item i ) 
	{
		// The chosen material is pushed onto the produced item's default material.
		ItemPropertyDefaultMaterial ip = i.getProperty("DefaultMaterial") as ItemPropertyDefaultMaterial;
		ip.overrideApply( material );
	}
}
