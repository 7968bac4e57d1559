/*
 * Holds a link back to the animal that added it, which is excluded through exceptFields. Its
 * update only checks whether the player is within 10 units.
 */
using UnityEngine;

public class ItemPropertyProtect : ItemProperty {
		
	public ItemPropertyAnimal animal;
	
	public override void update () {
		if (Vector3.Distance(item.gameObject.transform.position, Player.current.transform.position) < 10) {
					
		}
		
	}
	
    public override string[] exceptFields () {
        return ArrayTools.concat<string>(base.exceptFields(), new string[] {
            "animal"
        });
    }
}
