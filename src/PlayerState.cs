/*
 * Keeps one static snapshot of the player and moves it between the live game and a JSON file
 * through LitJson. savePlayerState copies level, position, inventories, properties, time and
 * weather into the snapshot and writes it. loadPlayerState reads the file back into the static,
 * and applyPlayerState then pushes it onto the player and level. Milestones are logged once per
 * snapshot, when first reached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

public class PlayerState
{
	/// <summary>
	/// The snapshot that load, save, apply and milestone use; null until loaded or first saved.
	/// </summary>
	public static PlayerState playerState;

	public enum SpecialDamageMessageIcons { ColdStep1 = 5, ColdStep2 = 6, ColdStep3 = 7, Drowning = 20, Asphyxia = 21 }

	public string currentLevel = string.Empty;

	public Vector3 currentPosition = Vector3.zero;

	public List<FlexibleInventoryItem> flexibleItems = new List<FlexibleInventoryItem>();

	public List<FlexibleInventoryItem> handItems = new List<FlexibleInventoryItem>();

	public List<FlexibleInventoryItem> inventoryItems = new List<FlexibleInventoryItem>();

	public List<FlexibleInventoryItem> quickSlotItems = new List<FlexibleInventoryItem>();

	public List<string> items = new List<string>();

	public List<string> milestones = new List<string>();

	public float time;

	public string weather = string.Empty;

	public int weatherTicks;

	public int weatherMaxTicks;

	public string id = Tools.getRandomString(8);

	public string carryingItem = string.Empty;

	public List<ItemProperty> playerProperties = new List<ItemProperty>();

	public string currentInventoryType = "backpack_light";

	public string currentInventoryItem = string.Empty;

	public CampfireInformation campfireInformation = new CampfireInformation();

	public float weight = 0.5f;

	public float weightTarget = 0.5f;

	public bool inventoryLocked;

	public string randomSeed;

	public List<string> craftedRecipes = new List<string>();

	public Mod currentMod;

	public void resetRandomSeed()
	{
		if (RandomIsland.current != null)
		{
			RandomIsland.current.resetJenkinsSeed();
		}
		// Unity's integer Range excludes the maximum, so the seed is a decimal string from 0 to
		// 999999.
		this.randomSeed = UnityEngine.Random.Range(0, 1000000).ToString();
	}

	public PlayerState()
	{
		this.resetRandomSeed();
	}

	public static string playerStatePath(string name = "player")
	{
		return LevelHibernate.getLevelPath(string.Empty) + name + ".txt";
	}

	public static void loadPlayerState()
	{
		// Nothing is read in the editor context.
		if (MainMenu.gameContext == "editor")
		{
			return;
		}
		LevelHibernate.readyPath();
		if (File.Exists(PlayerState.playerStatePath("player")))
		{
			try
			{
				string json = File.ReadAllText(PlayerState.playerStatePath("player"));
				PlayerState.playerState = JsonMapper.ToObject<PlayerState>(json);
			}
			catch (Exception exception)
			{
				// On failure the static keeps whatever it held before.
				Logging.logError("loadPlayerState " + exception.StackTrace);
			}
			// The island map gets its deserialized call only when every link in the chain is
			// present.
			if (PlayerState.playerState != null && PlayerState.playerState.currentMod != null && PlayerState.playerState.currentMod.randomIsland != null && PlayerState.playerState.currentMod.randomIsland.map != null)
			{
				PlayerState.playerState.currentMod.randomIsland.map.deserialized();
			}
		}
	}

	/// <summary>
	/// Requires playerState to be set, e.g. by loadPlayerState.
	/// </summary>
	public static void applyPlayerState()
	{
		Player current = Player.current;
		GameDebug.ghettoStackPush("PlayerState");
		// The level is switched first, so the position and inventories apply in the new level.
		current.SwitchToLevel(PlayerState.playerState.currentLevel, false);
		GameDebug.ghettoStackPop();
		current.transform.position = PlayerState.playerState.currentPosition;
		MainMenu.inMainMenu = false;
		Player.current.resetHandInterface();
		Player.current.handInterface.inventories[0].fi.deserialize(PlayerState.playerState.handItems);
		Player.current.inventoryInterface.inventories[0].fi.deserialize(PlayerState.playerState.inventoryItems);
		// Quick slots are matched by index; slots beyond the saved count are left alone.
		for (int i = 0; i < Player.current.quickInterface.inventories.Count; i++)
		{
			if (i < PlayerState.playerState.quickSlotItems.Count)
			{
				FlexibleInventory fi = Player.current.quickInterface.inventories[i].fi;
				List<FlexibleInventoryItem> list = new List<FlexibleInventoryItem>();
				list.Add(PlayerState.playerState.quickSlotItems[i]);
				fi.deserialize(list);
			}
		}
		if (PlayerState.playerState.carryingItem != string.Empty)
		{
			Item item = LevelHibernate.unhibernateItem(PlayerState.playerState.carryingItem);
			// A carried item is recreated two units above the player.
			item.transform.position = Player.current.transform.position + Vector3.up * 2f;
		}
		current.resetProperties();
		foreach (ItemProperty current2 in PlayerState.playerState.playerProperties)
		{
			// Properties flagged removeWhenReset are skipped. Each other property replaces any
			// property with the same type name, and known types are also bound to the player's
			// matching field.
			if (!current2.removeWhenReset())
			{
				if (current.item.hasProperty(current2.getTypeName()))
				{
					current.item.removeProperty(current.item.getProperty(current2.getTypeName()));
				}
				current.item.addProperty(current2);
				if (current2 is ItemPropertyBreathing)
				{
					current.breathing = (current2 as ItemPropertyBreathing);
				}
				if (current2 is ItemPropertyHunger)
				{
					current.hunger = (current2 as ItemPropertyHunger);
				}
				if (current2 is ItemPropertyThirst)
				{
					current.thirst = (current2 as ItemPropertyThirst);
				}
				if (current2 is ItemPropertyTemperature)
				{
					current.temperature = (current2 as ItemPropertyTemperature);
				}
				if (current2 is ItemPropertyWetness)
				{
					current.wetness = (current2 as ItemPropertyWetness);
				}
				if (current2 is ItemPropertyHanging)
				{
					current.propertyHanging = (current2 as ItemPropertyHanging);
				}
			}
		}
		current.campfireInformation = PlayerState.playerState.campfireInformation;
		Level.totalTicks = PlayerState.playerState.time;
		// E.g. saved time 3.25 gives total ticks 3.25 and ticks 0.25, the fraction of the current
		// day.
		Level.ticks = PlayerState.playerState.time % 1f;
		if (PlayerState.playerState.weather != string.Empty)
		{
			// The name is the type string written by savePlayerState, resolved back to a type to
			// create an instance.
			LevelWeatherAdditional additionalWeather = Activator.CreateInstance(Type.GetType(PlayerState.playerState.weather)) as LevelWeatherAdditional;
			Level.current.setWeather(additionalWeather, -1);
			Level.additionalWeather.ticks = PlayerState.playerState.weatherTicks;
			Level.additionalWeather.switchTime = PlayerState.playerState.weatherMaxTicks;
		}
		else
		{
			Level.current.setWeather(null, -1);
		}
		// The same two saved counters feed both the additional weather and the weather controller.
		LevelWeatherController.ticks = PlayerState.playerState.weatherTicks;
		LevelWeatherController.nextSwitch = PlayerState.playerState.weatherMaxTicks;
	}

	public static void savePlayerState()
	{
		LevelHibernate.readyPath();
		if (PlayerState.playerState == null)
		{
			PlayerState.playerState = new PlayerState();
		}
		PlayerState.playerState.currentLevel = Level.current.name;
		PlayerState.playerState.currentPosition = Player.current.transform.position;
		PlayerState.playerState.items = new List<string>();
		PlayerState.playerState.campfireInformation = Player.current.campfireInformation;
		PlayerState.playerState.handItems = Player.current.handInterface.inventories[0].fi.serialize();
		PlayerState.playerState.inventoryItems = Player.current.inventoryInterface.inventories[0].fi.serialize();
		PlayerState.playerState.quickSlotItems = new List<FlexibleInventoryItem>();
		// One entry per quick slot, null for an empty slot, so indices line up again on load.
		for (int i = 0; i < Player.current.quickInterface.inventories.Count; i++)
		{
			List<FlexibleInventoryItem> list = Player.current.quickInterface.inventories[i].fi.serialize();
			if (list.Count > 0)
			{
				PlayerState.playerState.quickSlotItems.Add(list[0]);
			}
			else
			{
				PlayerState.playerState.quickSlotItems.Add(null);
			}
		}
		PlayerState.playerState.playerProperties = new List<ItemProperty>();
		foreach (ItemProperty current in Player.current.item.properties)
		{
			PlayerState.playerState.playerProperties.Add(current);
		}
		PlayerState.playerState.time = Level.totalTicks;
		if (Level.additionalWeather != null)
		{
			// The weather name is only written while an additional weather exists.
			PlayerState.playerState.weather = Level.additionalWeather.GetType().ToString();
		}
		PlayerState.playerState.weatherTicks = LevelWeatherController.ticks;
		PlayerState.playerState.weatherMaxTicks = LevelWeatherController.nextSwitch;
		PlayerState.playerState.carryingItem = string.Empty;
		// A carried item is saved only while it is really being dragged and can be right-clicked.
		if (Item.currentDragging != null && Item.currentDragging.isReallyDragging() && Item.currentDragging.canRightClick())
		{
			PlayerState.playerState.carryingItem = Item.currentDragging.serialize();
		}
		File.WriteAllText(PlayerState.playerStatePath("player"), JsonMapper.ToJson(PlayerState.playerState));
		if (RandomIsland.current != null)
		{
			// On random islands, the seed goes to a separate "seed" file next to the player file.
			File.WriteAllText(PlayerState.playerStatePath("seed"), RandomIsland.current.jenkinsSeed);
		}
	}

	public bool hasBeenCrafted(string recipe)
	{
		foreach (string current in this.craftedRecipes)
		{
			if (current == recipe)
			{
				return true;
			}
		}
		return false;
	}

	public static void miscMilestone(string val)
	{
		PlayerState.milestone("misc", val);
	}

	public static void milestone(string milestone, string val)
	{
		// With no snapshot loaded, milestones are silently dropped.
		if (PlayerState.playerState == null)
		{
			return;
		}
		// The key joins category and value, e.g. "misc" and "journaltab" give "miscjournaltab".
		string item = milestone + val;
		if (!PlayerState.playerState.milestones.Contains(item))
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("gameEvent", "milestone");
			dictionary.Add("milestone", milestone);
			dictionary.Add("milestone_value", val);
			Logging.logSpecific(dictionary);
			PlayerState.playerState.milestones.Add(item);
		}
	}

	public void addRecipeCrafted(string recipe)
	{
		PlayerState.milestone("recipe", recipe);
		PlayerState.miscMilestone("craft");
		// Repeat crafts append the recipe again, while its milestone is logged only the first
		// time.
		this.craftedRecipes.Add(recipe);
	}
}
