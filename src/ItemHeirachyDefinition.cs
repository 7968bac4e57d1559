/*
 * Records a GameObject's children by name, local position and item definition, and later rebuilds
 * that child set on an object. setup() stores names only, while reconcileForSaving() replaces the
 * list with a full snapshot and serializes each child Item's definition. apply() walks the live
 * children: those with no record are destroyed, and recorded ones get their definition, position
 * and a child lock. It then creates any recorded children that have a definition but no live
 * match. It does nothing when gameContext is "editor", and it ends by resetting CachedAccess
 * around disabling collisions across the whole hierarchy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

   public class ItemHeirachyDefinition
    {
       public List<ItemHeirachyChild> children = new List<ItemHeirachyChild>();
       
       public void setup(GameObject go)
       {
           // setup() appends without clearing, and each entry gets only a name; exists,
           // localPosition and definition keep the defaults of ItemHeirachyChild.
           List<GameObject> children = GameObjectTools.getChildrenList(go);
           
           foreach(GameObject child in children)
           {
              ItemHeirachyChild here = new ItemHeirachyChild();
              here.name = child.name;
              
              this.children.Add(here);
           }
       }
       
       public void reconcileForSaving(GameObject go)
       {
            // The list is cleared first, so repeated saves replace the snapshot instead of
            // appending to it.
            children.Clear();
           
           List<GameObject> _children = GameObjectTools.getChildrenList(go);
           
           foreach(GameObject child in _children)
           {
              ItemHeirachyChild here = new ItemHeirachyChild();
              here.name = child.name;
              here.exists = true;
              here.localPosition = child.transform.localPosition;
              
              if (here != null && child.GetComponent("Item") != null)
              {
                  Item childItem = child.GetComponent("Item") as Item;
                  
                  if (childItem != null)
                  {
                    // The child's definition is readied for serialization before it is stored, so
                    // the snapshot holds the child's current state.
                    childItem.readyDefinitionForSerialization();
                    
                    here.definition = childItem.definition;
                  }
              }
              
              this.children.Add(here);
           }
       }
       
       /// <summary>
       /// A linear search by name that returns the first match, or null when no record has that
       /// name.
       /// </summary>
       public ItemHeirachyChild getHeirachyChild(string name)
       {
            foreach(ItemHeirachyChild child in children)
            {
                if (child.name == name)
                {
                    return child;
                }
            }
            
            return null;
       }
       
       public void apply(GameObject go)
       {
           if (MainMenu.gameContext == "editor")
               return;
           
           List<GameObject> alreadyPresent = GameObjectTools.getChildrenList(go);
           // Marks the records matched by a live child, so the second loop creates only the ones
           // that are left.
           Dictionary<ItemHeirachyChild,bool> usedChildren = new Dictionary<ItemHeirachyChild,bool>();
           
           // First check what is missing
           foreach(GameObject child in alreadyPresent)
           {
                ItemHeirachyChild has = getHeirachyChild(child.name);
                
                if (has != null)
                {
                    usedChildren[has] = true;
                    
                    // A record with exists false leaves the live child untouched, but it still
                    // counts as used, so it is not created again.
                    if (!has.exists)
                    {
                        continue;
                    }
                    
                    if (has.definition != null)
                    {
                        MeshTools.fixLocalScale( child );
                        Item.ApplyDefinitionToGameObject(child,has.definition);
                        
                        // Remove the rigidbody
                        if (child.rigidbody != null)
                        {
                            // The rigidbody is removed before the ItemPropertyChildLock is added
                            // to the child's Item.
                            UnityEngine.Object.DestroyImmediate(child.rigidbody);
                        }
                        
                        Item ii = child.GetComponent("Item") as Item;
                        ii.addProperty(new ItemPropertyChildLock());
                    }

                   // A recorded x at or below -99999 leaves the child's current position in place.
                   if (has.localPosition.x > -99999)
                   {
                       child.transform.localPosition = has.localPosition;
                   }
                }
                else
                { // remove
                    UnityEngine.Object.DestroyImmediate(child);
                }
           }
           
           // Place in the missing objects
           foreach(ItemHeirachyChild child in children)
           {
                if (!usedChildren.ContainsKey(child))
                {
                    if (child.definition != null)
                    {
                       Item part = Item.CreateItemByDefinition(child.definition);
                            // The parent is set before the local position, so that position is
                            // taken relative to go.
                            part.transform.parent = go.transform;
                        
                        if (child.localPosition.x > -9999)
                        {
                            part.transform.localPosition = child.localPosition;
                        }
                        
                        part.addProperty(new ItemPropertyChildLock());
                    }
                }
           }
           
           CachedAccess.reset(go,true);
           
           // Workaround for the editor shakiness
           
           List<GameObject> allOf= GameObjectTools.getAllGameObjects(go);
           
           // Collisions are turned off among all objects in go's hierarchy, and CachedAccess is
           // reset on both sides of this step.
           GameObjectTools.IgnoreCollisionBetweenGroup(allOf);
           
           CachedAccess.reset(go,true);
       }
    }
