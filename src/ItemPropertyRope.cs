/*
 * Represents one link of a climbable rope chain, joined to its neighbours through nextLink and
 * lastLink. Each link hides its own renderer. A link with showDisplay instantiates a skinned rope
 * display and, every update, walks the chain forward from itself, placing one bone per link at a
 * smoothed midpoint, aiming it at the next link, and hiding leftover display parts where the chain
 * ends. Removing the link destroys its display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemPropertyRope : ItemPropertyClimbable
{
	public string lastLinkId = string.Empty;

	public string nextLinkId = string.Empty;

	public ItemPropertyRope nextLink;

	public ItemPropertyRope lastLink;

	public bool hanging;

	public static bool hackYourOwn = false;

	public float delay;

	public GameObject display;

	public float maxDist = 0.5f;

	public Vector3 lastInterpolatedPosition;

	public GameObject[] bonesArray;

	public GameObject[] notBonesArray;

	public bool showDisplay;

	public ItemPropertyRope()
	{

	}

	/// <summary>
	/// These references are excluded from field serialization; addedOrUnserialized restores the two
	/// links from lastLinkId and nextLinkId.
	/// </summary>
	public override string[] exceptFields()
	{
		return ArrayTools.concat<string>(base.exceptFields(), new string[]
		{
			"nextLink",
			"lastLink",
			"display",
			"bonesArray",
			"notBonesArray"
		});
	}

	public override void removed()
	{
		if (display != null)
			UnityEngine.Object.Destroy(display);
	}

	public override void addedOrUnserialized()
	{
		base.addedOrUnserialized();

		// A link is resolved only while still unset and its id names a live item; otherwise it
		// stays null and the chain ends there.
		if (nextLink == null && nextLinkId != string.Empty) {
			if (Item.getItemById(nextLinkId) != null) {
				nextLink = Item.getItemById(nextLinkId).getProperty("Rope") as ItemPropertyRope;
			}
		}

		if (lastLink == null && lastLinkId != string.Empty) {
			if (Item.getItemById(lastLinkId) != null) {
				lastLink = Item.getItemById(lastLinkId).getProperty("Rope") as ItemPropertyRope;
			}
		}
	}

	public void updateDisplay()
	{
		if (showDisplay && display == null)
		{
			this.display = UnityEngine.Object.Instantiate(ResourcesTools.Load("ropedisplay")) as GameObject;
			List<GameObject> gameObjects = GameObjectTools.getAllGameObjects(this.display);
			Debug.Log(gameObjects.Count);
			foreach (GameObject part in gameObjects)
			{
				SkinnedMeshRenderer skinnedMeshRenderer = part.GetComponent("SkinnedMeshRenderer") as SkinnedMeshRenderer;
				if (skinnedMeshRenderer != null)
				{
					skinnedMeshRenderer.updateWhenOffscreen = true;
				}
			}
		}
		if (display != null)
		{
			display.transform.position = item.transform.position;
			// Built once and cached: parts whose name contains Bone become bones in discovery
			// order, and all other parts are kept in reverse order for hiding later.
			if (bonesArray == null)
			{
				List<GameObject> gameObjects = GameObjectTools.getAllGameObjects(display);
				List<GameObject> lBones = new List<GameObject>();
				List<GameObject> lNotBones = new List<GameObject>();
				
				foreach (GameObject part in gameObjects)
				{
					if (part.name.Contains("Bone"))
					{
						lBones.Add(part);
					}
					else
					{
						lNotBones.Add(part);
					}
				}
				lNotBones.Reverse();
				bonesArray = lBones.ToArray();
				notBonesArray = lNotBones.ToArray();
				
			}
			int boneIndex = 0;
			ItemPropertyRope next = this;
			while (next != null)
			{
				// Stops when the display has fewer bones than links, or at a neighbour whose item
				// has been destroyed.
				if (boneIndex >= bonesArray.Length)
				{
					break;
				}
				bonesArray[boneIndex].transform.position = next.item.transform.position;
				if (next.lastLink != null && next.lastLink.item == null)
				{
					break;
				}
				if (next.nextLink != null && next.nextLink.item == null)
				{
					break;
				}
				if (next.lastLink != null && next.nextLink != null)
				{
					Vector3 currentPosition = next.item.transform.position;
					// For an interior link, nearpos averages both neighbours and the bone sits
					// halfway between the link and that average: link (0,0) with neighbours (0,2)
					// and (2,0) gives nearpos (1,1) and bone (0.5,0.5).
					Vector3 nearpos = (next.lastLink.item.transform.position * 1f + next.nextLink.item.transform.position * 1f) / 2f;
					Vector3 midpoint = (currentPosition + nearpos) / 2f;
					bonesArray[boneIndex].transform.position = midpoint / 2f + next.lastInterpolatedPosition / 2f;
					next.lastInterpolatedPosition = midpoint;
					bonesArray[boneIndex].transform.position = midpoint;
				}
				if (next.nextLink != null)
				{
					bonesArray[boneIndex].transform.LookAt(next.nextLink.item.transform.position, Vector3.forward);
					bonesArray[boneIndex].transform.Rotate(new Vector3(0f, 90f, 0f));
				}
				bonesArray[boneIndex].transform.position += Vector3.up * 0.25f;
				// Each link's mesh bounds are recomputed only when randTicks is a multiple of 100.
				if (randTicks % 100 == 0)
				{
					(next.item.gameObject.GetComponent("MeshFilter") as MeshFilter).mesh.RecalculateBounds();
				}
				boneIndex++;
				next = next.nextLink;
				// After the last link, non-bone parts from boneIndex on are hidden: with 4 links
				// and 10 such parts, indices 4 to 9 are disabled.
				if (next == null)
				{
					for (int i = boneIndex; i < notBonesArray.Length; i++)
					{
						if (notBonesArray[i].renderer != null)
						{
							notBonesArray[i].renderer.enabled = false;
						}
					}
				}
			}
		}
	}

	public override void update()
	{
		base.update();

		// Each link's own renderer is hidden; the display object draws the rope instead.
		item.renderer.enabled = false;

		updateDisplay();

		this.item.definition.ignoreCollisionWithPlayer = true;
		if (Player.current.playerMovement.hangingItem != null && Player.current.playerMovement.hangingItem.hasProperty("Rope"))
		{
			this.item.definition.ignoreCollisionWithPlayer = true;
		}
	}

	public override void handlePlayerHit(Player player)
	{
	}

	public override bool ignoreDepth()
	{
		return true;
	}

	public override bool canIgnoreCollision()
	{
		return true;
	}

	/// <summary>
	/// Only the player's property keeps physics with the rope; every other property is ignored.
	/// </summary>
	public override bool ignorePhysicsProperty(ItemProperty other)
	{
		if (other is ItemPropertyPlayer)
		{
			return false;
		}
		return true;
	}

	public override Item getNextItem()
	{
		if (nextLink != null)
		{
			return nextLink.item;
		}
		return null;
	}

	public override Item getLastItem()
	{
		if (lastLink != null)
		{
			return lastLink.item;
		}
		return null;
	}
}
