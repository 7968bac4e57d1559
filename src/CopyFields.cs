/*
 * Two overloads that copy item settings member by member into an ItemDefinition. One copies from
 * an ItemProperties and the other from another ItemDefinition. Each line reads one member of ca
 * and writes the matching member of cb, so the order of the assignments does not matter. A member
 * missing from either list is left as it was on cb.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CopyFields 
{
	/// <summary>
	/// Copies the settings that ItemProperties and ItemDefinition share. No position, rotation,
	/// scale, id, layer or zdepth is copied here, so cb keeps its own values for those.
	/// </summary>
	public static void copyFrom(ItemProperties ca, ItemDefinition cb)
	{
		// The properties member is assigned straight across, like every other member here.
		cb.properties = ca.properties;
		
		// and for now all of the others...
		
		cb.displayName = ca.displayName;
		cb.displayDescription = ca.displayDescription;
		
		cb.impactSound = ca.impactSound;
		cb.dragSound = ca.dragSound;
		cb.startDragSound = ca.startDragSound;
		cb.destroySound = ca.destroySound;
		cb.ambientSound = ca.ambientSound;
		cb.pickupSound = ca.pickupSound;
		cb.hitSound = ca.hitSound;
		cb.breakSound = ca.breakSound;
		cb.pullOutSound = ca.pullOutSound;
		
		// The name is copied along with the behaviour settings, so cb ends up with the same name
		// as ca.
		cb.name = ca.name;
		cb.mass = ca.mass;
		cb.ignoreCollisionWithPlayer = ca.ignoreCollisionWithPlayer;
		cb.idleRotation = ca.idleRotation;
		cb.carryMode = ca.carryMode;
		cb.carrySpeed = ca.carrySpeed;
		cb.carryExclusive = ca.carryExclusive;
		cb.kinematicUntilDragged = ca.kinematicUntilDragged;
		cb.kinematic = ca.kinematic;
		cb.glow = ca.glow;
		cb.collisionOffset = ca.collisionOffset;
		cb.collisionScale = ca.collisionScale;
		cb.carryOffset = ca.carryOffset;
		cb.carryRotation = ca.carryRotation;
		cb.density = ca.density;
		cb.useLength = ca.useLength;
		cb.useTrigger = ca.useTrigger;
		cb.colliderEnabled = ca.colliderEnabled;
		cb.defaultGroundRotation = ca.defaultGroundRotation;
		cb.ignoreAllCollisions = ca.ignoreAllCollisions;
		cb.baseColor = ca.baseColor;
		cb.useAnimation = ca.useAnimation;
		cb.idleAnimation = ca.idleAnimation;
		cb.mouseLook = ca.mouseLook;
		cb.createRigidbody = ca.createRigidbody;
		cb.draggable = ca.draggable;
		cb.dragUsingPhysics = ca.dragUsingPhysics;
		cb.randomRotation = ca.randomRotation;
		cb.material = ca.material;
		cb.createInBackground = ca.createInBackground;
		cb.affectedByGravity = ca.affectedByGravity;
		cb.drag = ca.drag;
		cb.carryHandle = ca.carryHandle;
		cb.faceMouse = ca.faceMouse;
		cb.ignoreMouse = ca.ignoreMouse;
		cb.metaObject = ca.metaObject;
		cb.windModifier = ca.windModifier;
		cb.constrainPosition = ca.constrainPosition;
		cb.constrainRotation = ca.constrainRotation;
		cb.driftMultiplier = ca.driftMultiplier;
		cb.craftingScreenScaleMultiplier = ca.craftingScreenScaleMultiplier;
		cb.repeatUse = ca.repeatUse;
	}
		
	/// <summary>
	/// Copies what the first overload copies, plus placement (position, rotation, scale, zdepth,
	/// layer), drag physics limits, id, collider and loading data, and crafting-screen and water
	/// settings. Only customDragFields and similar members not listed here differ afterward.
	/// </summary>
	public static void copyFrom(ItemDefinition ca, ItemDefinition cb)
	{
		cb.properties = ca.properties;
		
		// idleRotation is set here ahead of the placement block; since no line reads cb, this
		// position has no effect on the result.
		cb.idleRotation = ca.idleRotation;
		
		// Copy the following
		
		cb.position = ca.position;
		cb.rotation = ca.rotation;
		cb.scale = ca.scale;
		
		cb.displayName = ca.displayName;
		cb.displayDescription = ca.displayDescription;
		
		cb.impactSound = ca.impactSound;
		cb.dragSound = ca.dragSound;
		cb.startDragSound = ca.startDragSound;
		cb.destroySound = ca.destroySound;
		cb.ambientSound = ca.ambientSound;
		cb.pickupSound = ca.pickupSound;
		cb.hitSound = ca.hitSound;
		cb.breakSound = ca.breakSound;
		cb.pullOutSound = ca.pullOutSound;
		
		cb.name = ca.name;
		cb.zdepth = ca.zdepth;
		cb.layer = ca.layer;
		cb.dragUsingPhysics = ca.dragUsingPhysics;
		cb.dragPhysicsMax = ca.dragPhysicsMax;
		cb.dragPhysicsForce = ca.dragPhysicsForce;
		cb.ignoreCollisionWithPlayer = ca.ignoreCollisionWithPlayer;
		cb.ignoreAllCollisions = ca.ignoreAllCollisions;
		cb.mass = ca.mass;
		cb.kinematic = ca.kinematic;
		cb.glow = ca.glow;
		cb.carryMode = ca.carryMode;
		cb.carrySpeed = ca.carrySpeed;
		cb.carryExclusive = ca.carryExclusive;
		cb.carryOffset = ca.carryOffset;
		cb.carryRotation = ca.carryRotation;
		cb.kinematicUntilDragged = ca.kinematicUntilDragged;
		cb.collisionOffset = ca.collisionOffset;
		cb.collisionScale = ca.collisionScale;
		cb.useLength = ca.useLength;
		cb.useTrigger = ca.useTrigger;
		cb.density = ca.density;
		cb.colliderEnabled = ca.colliderEnabled;
		cb.defaultGroundRotation = ca.defaultGroundRotation;
		// Copying id means the two definitions end up with the same id.
		cb.id = ca.id;
		cb.baseColor = ca.baseColor;
		cb.useAnimation = ca.useAnimation;
		cb.idleAnimation = ca.idleAnimation;
		cb.mouseLook = ca.mouseLook;
		cb.faceMouse = ca.faceMouse;
		cb.createRigidbody = ca.createRigidbody;
		cb.draggable = ca.draggable;
		cb.randomRotation = ca.randomRotation;
		cb.material = ca.material;
		cb.createInBackground = ca.createInBackground;
		// colliderDefinition, parentModelForLoading and heirachy are copied only by this overload.
		cb.colliderDefinition = ca.colliderDefinition;
		cb.affectedByGravity = ca.affectedByGravity;
		cb.drag = ca.drag;
		cb.carryHandle = ca.carryHandle;
		cb.parentModelForLoading = ca.parentModelForLoading;
		cb.heirachy = ca.heirachy;
		cb.ignoreMouse = ca.ignoreMouse;
		cb.metaObject = ca.metaObject;
		cb.windModifier = ca.windModifier;
		cb.constrainPosition = ca.constrainPosition;
		cb.constrainRotation = ca.constrainRotation;
		cb.driftMultiplier = ca.driftMultiplier;
		cb.craftingScreenScaleMultiplier = ca.craftingScreenScaleMultiplier;
		// These three members are also copied only by this overload, and not from ItemProperties.
		cb.shouldFloatInWater = ca.shouldFloatInWater;
		cb.craftingScreenDepth = ca.craftingScreenDepth;
		cb.solidInCraftingScreen = ca.solidInCraftingScreen;
		cb.repeatUse = ca.repeatUse;
	}
}
