/*
 * Optional multiplayer test driver, active only when GameConfig.multiplayerTest is set. In the
 * "mtest" context, update waits more than 100 frames, then init starts a session as client or
 * server and registers an "items" sync set. After that, each update advances the session and
 * spawns a local Item for each remote sync object not yet created.
 */
using System;
using UnityEngine;

public class MultiplayerHandler
{
	public static MultiplayerSession ms = null;
	
	public static SyncSet itemSet;

	public static int ticks = 0;

	public static void init()
	{
		if (!GameConfig.multiplayerTest)
		{
			return;
		}
		Debug.Log(System.Environment.CurrentDirectory);
		// The working directory picks the role: a directory containing the fixed path fragment
		// starts a server, and any other starts a client.
		if (!System.Environment.CurrentDirectory.Contains("C:\\projects\\"))
		{
			MultiplayerHandler.ms = new MultiplayerSession();
			MultiplayerHandler.ms.startClient();
        }
		else
		{
			MultiplayerHandler.ms = new MultiplayerSession();
			MultiplayerHandler.ms.startServer();
		}
		MultiplayerHandler.itemSet = new SyncSet("items");
		MultiplayerHandler.ms.addSyncSet(MultiplayerHandler.itemSet);
	}

	public static void update()
	{
		if (!GameConfig.multiplayerTest)
		{
			return;
		}
		if (MultiplayerHandler.ms == null)
		{
			if (MainMenu.gameContext == "mtest")
			{
				MultiplayerHandler.ticks++;
				if (MultiplayerHandler.ticks > 100)
				{
					init();
				}
				else
				{
					return;
				}
			}
			else
			{
				return;
			}
		}
		else
		{
			MultiplayerHandler.ticks++;
		}
		MultiplayerHandler.ms.update();
		foreach (SyncObject syncObject in MultiplayerHandler.itemSet.objs)
		{
			if (!syncObject.local)
			{
				ItemSyncObject itemSyncObject = syncObject as ItemSyncObject;
				// _created is set before spawning so each remote object is spawned once. "player"
				// uses Item.CreateItem and other definitions go through
				// LevelHibernate.unhibernateItem; the new item is then positioned and linked to
				// its sync object.
				if (!itemSyncObject._created)
				{
					itemSyncObject._created = true;
					Item item;
					if (itemSyncObject.definition == "player")
					{
						item = Item.CreateItem("player", 0f, 0f);
					}
					else
					{
						item = LevelHibernate.unhibernateItem(itemSyncObject.definition);
					}
					Debug.Log("尝试创建物品：" + item.name + "," + item.definition.name + "," + item.definition.parentModelForLoading);
					item.transform.position = itemSyncObject.position;
					item.multiplayerHelper.syncObject = itemSyncObject;
				}
			}
		}
	}
}
