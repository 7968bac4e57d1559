/*
 * Campfire property that leaves its display out of the base field list and destroys that display
 * when removed.
 */
using UnityEngine;

public class ItemPropertyCampfire : ItemProperty {
    public int neighbours = 0;

    public bool leading = false;

    public override string[] exceptFields()
    {
        return ArrayTools.concat(base.exceptFields(), new string[] { "display" });
    }

    public override void removed()
    {
        if(display != null)
        {
            display.destroy();
        }
    }

    public override void update()
    {
    }

}
