/*
 * Small emotion icons shown above animals. create clones a named template object from the scene,
 * and a lazily built name table maps emote names to indices.
 */
using UnityEngine;

public class Emoticon  {
	public string name;
	public GameObject gameObject;
	public int ticks = 0;
	
	public static string[] emotes;
	
	public static void setupEmotes(){
		if (emotes==null){
			emotes = new string[0];
			// Names are added in groups of eight, and empty strings pad the unused slots.
			addEmotes("surprised", "looking", "running", "attacking", string.Empty, string.Empty, string.Empty, string.Empty);
		}
	}
	
	public static void addEmotes(string a, string b, string c, string d, string e, string f, string g, string h){
		emotes = ArrayTools.concat(emotes, new string[]{a,b,c,d,e,f,g,h});
	}
	
	public static int getEmoticonIndex(string name){
		for (int i=0; i<emotes.Length; i++){
			if (emotes[i]==name)
				return i;
		}
		return -1;
	}

	public void update() {

	}
	
	public void destroy(){
		Object.Destroy(gameObject);
	}
	
	public static Emoticon create(string name){
		setupEmotes();
		Emoticon e = new Emoticon();
		
		// name must be non-empty. "running" becomes "Emote-Running", and a template missing from
		// the scene falls back to Emote-Surprised.
		string gameObjectName = "Emote-"+char.ToUpper(name[0])+name.Substring(1);
		if (GameObject.Find(gameObjectName)==null)
			gameObjectName = "Emote-Surprised";
		e.gameObject = Object.Instantiate(GameObject.Find(gameObjectName)) as GameObject;
		e.name = name;
		
		if (e.gameObject.animation!=null)
			e.gameObject.animation.Play();
		
		return e;
	}
}
