/*
 * Places one scenery model in a level and tints it, and picks anchor nodes for such models.
 * BackgroundDecoration.setup instantiates the model from the scene or from a path, gives it its
 * own materials, and then calls reset to apply the stored transform. setupTextures then tints and
 * textures every child object based on the level's distance from column 53. BackgroundNode turns
 * marker objects into plain position records and removes the markers. findNodeFromList draws one
 * matching node using a seed, and it can remove that node so later draws can't reuse it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundDecoration
{
	public string model;
	public Vector3 position;
	public Vector3 scale;
	public Vector3 rotation;
	/// <summary>
	/// When true, the model comes from the scene, and reset leaves its scale and rotation as they
	/// are.
	/// </summary>
	public bool modelFromScene = false;
	public GameObject gobj;
	public BackgroundDecorationDefinition definition;
	public string seed;
	public int startX = 50;
	public int startY = 50;

	public BackgroundDecoration ()
	{
	}

	public void combineMeshes (BackgroundDecoration other)
	{
		MeshTools.queueMeshCombine (gobj, other.gobj);
	}

	public void setup ()
	{
		// A model that fails to load leaves gobj null, so the method logs it and skips reset.
		if (modelFromScene) {
			gobj = GameObjectTools.instantiateFromScene (model);
		} else {
			gobj = GameObjectTools.instantiateFromPath (model);
		}
		MaterialTools.uniquifyObjectMaterials (gobj);
		if (gobj == null) {
			Debug.Log ("空背景指示：" + model + "," + modelFromScene);
			return;
		}
		reset ();
	}

	public void reset ()
	{
		if (gobj == null) {
			return;
		}
		float lx = (Level.current.getLogicalX () - startX) * 100;
		Vector3 wpos = position;
		gobj.transform.position = wpos;
		if (!modelFromScene) {
			gobj.transform.localScale = scale;
			gobj.transform.eulerAngles = rotation;
		}
		// In the "islanda" context, decorations flagged removeFromStory are moved 10000 units
		// along +X rather than destroyed.
		if (definition.removeFromStory && MainMenu.gameContext == "islanda") {
			gobj.transform.position = Vector3.right * 10000f;
		}
	}

	/// <summary>
	/// Level names are split on '-'. Field 1 is X and field 2 is Y, so "random-050-005" gives X 50
	/// and Y 5.
	/// </summary>
	public static int getY ()
	{
		return int.Parse (Level.current.name.Split ("-".ToCharArray ())[2]);
	}

	public static int getX ()
	{
		return int.Parse (Level.current.name.Split ("-".ToCharArray ())[1]);
	}

	/// <summary>
	/// Gives 1 at column 53 and drops by 0.25 per column away from it. Column 55 gives 0.5, and
	/// column 57 or beyond gives 0 or less.
	/// </summary>
	public float beachDistance ()
	{
		return 1f - Mathf.Abs (getX () - 53) / 4f;
	}

	public void setupTextures ()
	{
		// The cast to int truncates. A beach distance of 0.75 gives 0, and it gives 1 only at
		// column 53, before the seeded 0 to 2 bump and the clamp to 0–4 pick the transition
		// texture.
		int x = (int)beachDistance ();
		float c = Mathf.Clamp01 (beachDistance () + Tools.jenkinsFloat (seed + "fasdf234", -0.2f, 0.2f));
		x += Tools.jenkinsRange (seed + "42349gjhah", 0, 2);
		x = Interpolation.clamp (x, 0, 4);
		List<GameObject> allGameObjects = GameObjectTools.getAllGameObjects (gobj);
		foreach (GameObject go in allGameObjects) {
			if (definition.tiles || definition.colorLikeTerrain) {
				MaterialTools.setSharedTexture (go, "transition000" + x, "_DecalTex");
				if (definition.setColor) {
					MaterialTools.setSharedColor (go, Color.Lerp (new Color (1f, 1f, 1f), new Color (1f, 1f, 1f), c));
				}
			} else {
				if (definition.setColor) {
					MaterialTools.setSharedColor (go, Color.Lerp (new Color (0.8f, 0.8f, 0.7f), new Color (0.6f, 0.5f, 0.5f), c));
				}
			}
		}
	}
}

public class BackgroundNode
{
	public Vector3 position;
	public string nodeClass;

	public BackgroundNode ()
	{
	}

	/// <summary>
	/// Digits are stripped from the name, so "waterfall3" matches the waterfall class. Matching
	/// markers are destroyed once their position is copied, and any other object gives null.
	/// </summary>
	public static BackgroundNode fromGameObject (GameObject go)
	{
		string name = StringTools.stripNumbers (go.name);
		if (name == "waterfall" || name == ("草") || name == ("cave")) {
			BackgroundNode n = new BackgroundNode ();
			n.position = go.transform.position;
			n.nodeClass = name;
			Object.Destroy (go);
			return n;
		}
		return null;
	}

	public bool validForPlacement (BackgroundDecorationDefinition bdd)
	{
		if (nodeClass == bdd.placeOn) {
			// The box is widened by 10000 units down and up, so the vertical placement limits are
			// in effect ignored.
			if (Tools.vectorWithin (position, bdd.positionLow + Vector3.down * 10000f, bdd.positionHigh + Vector3.up * 10000f)) {
				return true;
			}
		}
		return false;
	}

	public static BackgroundNode findNodeFromList (List<BackgroundNode> nodes, BackgroundDecorationDefinition bdd, string rseed)
	{
		// This first pass confirms that at least one node qualifies, because the seeded retry loop
		// below has no other exit.
		bool foundOne = false;
		foreach (BackgroundNode nd in nodes) {
			if (nd.validForPlacement (bdd)) {
				foundOne = true;
				break;
			}
		}
		if (!foundOne) {
			return null;
		}
		int maxAttempts = nodes.Count;
		int attempt = 0;
		while (true) {
			attempt++;
			// Each attempt appends its counter to the seed, so the same seed and list always pick
			// the same node. Invalid picks are simply redrawn.
			int rn = Tools.jenkinsRange (rseed + attempt, 0, maxAttempts);
			BackgroundNode ret = nodes [rn];
			if (ret.validForPlacement (bdd)) {
				if (bdd.consumeNode) {
					nodes.Remove (ret);
				}
				return ret;
			}
		}
	}
}
