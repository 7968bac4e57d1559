/*
 * Player appearance. Each update shows the cape renderer only when clothes is non-empty and hides
 * the chest, leg, head and arm renderers. It shows only the backpack model whose name equals the
 * player state's current inventory type.
 */
using System.Collections.Generic;
using System;

public class ItemPropertyPlayer : ItemPropertyAnimal
{
	public string clothes = string.Empty;
	public List<string> bandages = new List<string>();
	public static UnityEngine.Vector3 startLocation;

	public override void update()
	{
		GameObjectTools.Find("player/man/C:cape").renderer.enabled = clothes != string.Empty;
		GameObjectTools.Find("player/man/C:chest").renderer.enabled = false;
		GameObjectTools.Find("player/man/C:leg").renderer.enabled = false;
		GameObjectTools.Find("player/man/C:head").renderer.enabled = false;
		GameObjectTools.Find("player/man/C:arm").renderer.enabled = false;
		
		string[] panniers = {"backpack_light", "backpack_medium", "backpack_heavy"};
		
		foreach(string p in panniers)
		{
			UnityEngine.GameObject inG = GameObjectTools.findChild(Player.current.gameObject, p);
			
			// If the state, the child or its renderer is missing, that model keeps its current
			// visibility.
			if (PlayerState.playerState != null && inG != null && inG.renderer !=null)
			{
				inG.renderer.enabled = (PlayerState.playerState.currentInventoryType == p);
			}
			
		}
	}
}
