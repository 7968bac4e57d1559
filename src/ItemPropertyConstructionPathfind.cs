/*
 * Detaches construction items that no longer connect, through chains of touching items, to a root,
 * meaning an attached item that is in construction or touches a block. pathfind gathers every item
 * with both properties, rebuilds each one's colliding lists, floods marks outward from the roots,
 * and then sets both attached and kinematic to false on attached, unmarked items outside
 * construction.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemPropertyConstructionPathfind : ItemProperty
{
    public static int lastPathfind = 0;
    public bool marked = false;
    public List<Item> collidingItems = new List<Item>();
    public List<GameObject> collidingGameObjects = new List<GameObject>();

    public override string[] exceptFields()
    {
        // The two collision caches are rebuilt on every pathfind and are added to the base
        // exclusions.
        return ArrayTools.concat(base.exceptFields(), new string[] { "collidingItems", "collidingGameObjects"});
    }

    public override void update()
    {
        base.update();
    }

    public static void pathfind()
    {
        List<Item> constructionPathfindings = new List<Item>();
        foreach(Item i in Item.allItems) {
            if(!i.hasProperty("ConstructionPathfind")) {
                continue;
            }
            if(!i.hasProperty("Construction")) {
                continue;
            }
            constructionPathfindings.Add(i);
        }
        // All lists must be cleared before any are filled, because updateCollidingItems also
        // appends to the other item's list; interleaving the two steps would wipe entries added
        // earlier.
        foreach(Item i in constructionPathfindings) {
            ItemPropertyConstructionPathfind property = i.getProperty("ConstructionPathfind") as ItemPropertyConstructionPathfind;
            property.resetCollidingItems();
        }
        foreach(Item i in constructionPathfindings) {
            ItemPropertyConstructionPathfind property = i.getProperty("ConstructionPathfind") as ItemPropertyConstructionPathfind;
            // Marks are cleared on all items before any marking starts, since mark recurses into
            // other items.
            property.marked = false;
            property.updateCollidingItems();
        }
        foreach(Item i in constructionPathfindings) {
            ItemPropertyConstructionPathfind property = i.getProperty("ConstructionPathfind") as ItemPropertyConstructionPathfind;
            if(property.root()) {
                property.mark();
            }
        }
        foreach(Item i in constructionPathfindings) {
            ItemPropertyConstructionPathfind property = i.getProperty("ConstructionPathfind") as ItemPropertyConstructionPathfind;
            // Items inside a construction are not detached even when unmarked.
            if(!property.marked && !i.inConstruction()) {
                ItemPropertyConstruction construction = i.getProperty("Construction") as ItemPropertyConstruction;
                if(construction.attached) {
                    construction.attached = false;
                    construction.item.definition.kinematic = false;
                }
            }
        }
    }

    public void mark()
    {
        // Setting the flag before recursing, and skipping items already marked, stops cycles of
        // touching items from recursing forever.
        marked = true;
        foreach(Item i in collidingItems) {
            if(i == null) {
                continue;
            }
            if(!i.hasProperty("ConstructionPathfind")) {
                continue;
            }
            ItemPropertyConstructionPathfind property = i.getProperty("ConstructionPathfind") as ItemPropertyConstructionPathfind;
            if(!property.marked) {
                property.mark();
            }
        }
    }

    public ItemPropertyConstruction constructionProperty()
    {
        return item.getProperty("Construction") as ItemPropertyConstruction;
    }

    public bool root()
    {
        if(!constructionProperty().attached) {
            return false;
        }
        if(item.inConstruction()) {
            return true;
        }
        foreach(GameObject obj in collidingGameObjects) {
            if(obj == null) {
                continue;
            }
            if(obj.GetComponent("Block") != null) {
                return true;
            }
        }
        return false;
    }

    public void resetCollidingItems()
    {
        collidingItems = new List<Item>();
        collidingGameObjects = item.helper.collidingObjectsRecursive(true);
    }

    public void updateCollidingItems()
    {
        foreach(GameObject collidingObject in collidingGameObjects) {
            if(collidingObject.GetComponent("Item") != null) {
                Item collidingItem = collidingObject.GetComponent("Item") as Item;
                // Links are recorded both ways, so when A and B both see each other, each list
                // holds the other twice.
                collidingItems.Add(collidingItem);
                if(collidingItem.hasProperty("ConstructionPathfind")) {
                    ItemPropertyConstructionPathfind otherPathfind = collidingItem.getProperty("ConstructionPathfind") as ItemPropertyConstructionPathfind;
                    otherPathfind.collidingItems.Add(item);
                }
            }
        }
    }
}
