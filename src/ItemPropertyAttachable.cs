/*
 * Holds an attach class string; its editor update does nothing.
 */
using UnityEngine;

public class ItemPropertyAttachable : ItemProperty {

	public string attachClass = string.Empty;

	public override void editorUpdate(){
	}

}
