/*
 * Holds a text string and extends the base exceptFields list with "display".
 */
using UnityEngine;

public class ItemPropertyTalkbox : ItemProperty {
	
	public	string text;
	
	public ItemPropertyTalkbox()
	{
	}
	
	public override string[] exceptFields()
	{
		return ArrayTools.concat(base.exceptFields(),new string[]{"display"});
	}
	
	public override void update()
	{
	}

	public override void removed()
	{
	}
}
