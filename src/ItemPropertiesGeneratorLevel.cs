/*
 * Registers level item definitions. Each level piece is kinematic, uses mesh collision, ignores
 * the mouse and gets a level property. Floor tiles also get the floor flag, and the height piece
 * gets a height property. Grass entries are only made kinematic and mouse-ignoring. The helpers
 * work through the inherited ip field, which create sets to the newest definition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemPropertiesGeneratorLevel : ItemPropertiesGenerator {
	public static List<string> newGrass = new List<string>() { "grassnew" };
	public override void generate() {
		List<string> levelPieces = new List<string>() { "smallwall3x3",
			"edgeflat3x3", "floorflat3x3", "edge45flat3x3", "floor30", "floor45", "floor45ramp", "floor30ramp",
			"floordown30", "floordown45", "deepcreek", "shallowcreek", "rockwall", "rockwall45", "rockwallsingle",
			"longrockwall", "rockwallplatform", "steppingstone1", 					"steppingstone2", "floorflatskinny",
			"bigwall1", "bigwall2", "bigwall3", "bigwall4", "bigwall5",
			"sandwall1", "sandwall1", "sandwall2", "sandwall3", "sandwall4", "sandwall5", "grassclump1",
			"bridge1", "bridge2", "tree1", "tree2", "tree3", "pondnew", "waterfalltile",
			"rubble1", "rubble2", "rubble3", "rubble4", "rubble5", "edgedipflat3x3", "edgedip3x3"
		};
		foreach (string lp in levelPieces) {
			createLevelPiece(lp);
		}
		
		List<string> floorTiles = new List<string>() { "floorflat", "floorflat3x2", "floorflata3x3", "floorflat3x3" };
		foreach (string ft in floorTiles) {
			createFloorTile(ft);
		}
		createHeightPiece("heightpiece");
		
		// Grass is created directly rather than through createLevelPiece, so it gets neither mesh
		// collision nor a level property.
		foreach (string gc in newGrass) {
			ip = create(gc);
			ip.kinematic = true;
			ip.ignoreMouse = true;
		}
	}
	public void createHeightPiece(string name) {
		createLevelPiece(name);
		// Relies on createLevelPiece having just set ip to this piece's definition.
		ip.addProperty(new ItemPropertyLevelHeight());
	}
	public void createFloorTile(string ft) {
		createLevelPiece(ft);
		// Finds the level property that createLevelPiece just added to this same definition.
		ItemPropertyLevel ipl = ip.getProperty("Level") as ItemPropertyLevel;
		ipl.floor = true;
	}
	public void createLevelPiece(string lp) {
		ip = create(lp);
		ip.kinematic = true;
		ip.collisionMethod = ItemProperties.collisionMethodMesh;
		ip.ignoreMouse = true;
		ItemPropertyLevel classicPiece = new ItemPropertyLevel();
		// Grass clumps still get a level property but are not flagged as level pieces here.
		if (lp.Contains("grassclump") == false) {
			classicPiece.levelPiece = true;
		}
		ip.addProperty(classicPiece);
	}}
