/*
 * Keeps named sets of objects in step across peers. Each session tick polls the connection and
 * lets every set advance its objects, sending an update for each one that is local and dirty. It
 * then turns each received message into a create or an update. Objects carry the creating
 * session's id, so a peer ignores its own echoes, and a server rebroadcasts every message it
 * applies. addSyncSet must run before addObject, because addObject reads the session.
 */
using UnityEngine;
using System.Collections.Generic;

using LitJson;

using System.Reflection;

public class SyncObject {

	public string owner = string.Empty;

	public bool local;

	public bool dirty = false;

	/// <summary>
	/// A random integer from 0 to 999999 as text, which update messages use to find the matching
	/// object.
	/// </summary>
	public string id = Random.Range(0,1000000).ToString();

	public int ticks;

	/// <summary>
	/// Fields named here are skipped by fieldWiseCopy, so an incoming update never overwrites
	/// receiver-side state; overrides can add more names.
	/// </summary>
	public virtual string[] exceptFields() {
		return new string[] {"dirty", "local", "ticks"};
	}

	public string serialize() {
		return LitJson.JsonMapper.ToJson(this);
	}

	public static SyncObject deserialize(string str) {
		SyncObject so =  LitJson.JsonMapper.ToObject<SyncObject>(str);
		return so;
	}

	public virtual void addedHook() {
	}

	public virtual void updatedHook() {
	}

	public virtual void update() {
		ticks++;
	}
}

public class MultiplayerSession {

	public MultiBase connection;
	public bool server = false;

	public string id = Random.Range(0,1000000).ToString();

	public int ticks;

	public List<SyncSet> syncSets = new List<SyncSet>();

	public void startClient() {
		connection = new Client();
		connection.init();
	}

	public void startServer() {
		connection = new Server();
		connection.init();
		server = true;
	}

	public void update() {
		connection.update();


		foreach(SyncSet ss in syncSets) {
			ss.update();
		}

		// Every queued message is handled before the queue is cleared, and messages that fail to
		// parse are dropped.
		if(connection.messages.Count > 0) {
			foreach(UDPMessage udm in connection.messages) {
				if(ControlMessage.getControlMessage(udm) != null) {
					handleControlMessage(ControlMessage.getControlMessage(udm));
				}
			}

			connection.messages.Clear();
		}

		ticks++;
	}

	public void sendControlMessage(ControlMessage cm) {
		UDPMessage udm = ControlMessage.getUDPMessage(cm);

		connection.sendMessage(udm);
	}

	public void handleControlMessage(ControlMessage cm) {

		if(cm is ControlMessageCreateSyncObject) {
			ControlMessageCreateSyncObject ccs = cm as ControlMessageCreateSyncObject;

			SyncObject syncObject =  SyncObject.deserialize(ccs.obj);
			syncObject.local = false;


			// This session created the object, so the broadcast has come back to its sender and is
			// ignored.
			if(syncObject.owner == id) return;

			syncObject.addedHook();

			getSyncSet(ccs.syncSet).objs.Add(syncObject);

			// The server relays the create so that each client also sees objects made by other
			// clients.
			if(server) this.sendControlMessage(cm);
		}

		if(cm is ControlMessageUpdateSyncObject) {
			ControlMessageUpdateSyncObject cus = cm as ControlMessageUpdateSyncObject;
			SyncObject syncObject =  SyncObject.deserialize(cus.obj);
			syncObject.local = false;

			if(syncObject.owner == id) return;

			bool found = false;

			// The copy goes into every entry with a matching id, not only the first one.
			foreach(SyncObject so in getSyncSet(cus.syncSet).objs) {
				if(so.id == syncObject.id) {
					fieldWiseCopy(syncObject, so);
					so.updatedHook();
					found = true;
				}
			}

			// An update for an unknown id is handled as a create.
			if(!found) {
				syncObject.addedHook();
				getSyncSet(cus.syncSet).objs.Add(syncObject);
			}

			

			if(server) this.sendControlMessage(cm);
		}
	}

	/// <summary>
	/// Copies each public field through reflection, using the source's runtime type and skipping
	/// the names from src.exceptFields().
	/// </summary>
	public void fieldWiseCopy(SyncObject src, SyncObject dest) {
		string[] exceptFields = src.exceptFields();

		System.Type theType = src.GetType();
		FieldInfo[] theFieldInfo = theType.GetFields();

		foreach (FieldInfo f in theFieldInfo) {
			if(!ef(f.Name, exceptFields)) {
				f.SetValue(dest, f.GetValue(src));
			}
		}
	}

	/// <summary>
	/// Tests whether name is in fields; for example, "ticks" in {"dirty", "local", "ticks"} is
	/// true.
	/// </summary>
	public bool ef(string name, string[] fields) {
		foreach(string s in fields) {
			if(name == s) return true;
		}

		return false;
	}

	/// <summary>
	/// Returns the first set with that name, or null if none has it.
	/// </summary>
	public SyncSet getSyncSet(string name) {
		foreach(SyncSet ss in syncSets) {
			if(ss.name == name) return ss;
		}

		return null;
	}

	public void addSyncSet(SyncSet ss) {
		ss.multiplayerSession = this;
		syncSets.Add(ss);
	}

}

public class SyncSet {
	public MultiplayerSession multiplayerSession;
	public List<SyncObject> objs;

	public string name;

	public SyncSet(string _name) {
		name = _name;
		objs = new List<SyncObject>();
	}

	public void addObject(SyncObject so) {
		objs.Add(so);

		// The owner and local flag are set before serialize, so the broadcast JSON carries this
		// session's id as its owner.
		so.owner = multiplayerSession.id;
		so.local = true;
		so.addedHook();

		ControlMessageCreateSyncObject cms = new ControlMessageCreateSyncObject();
		cms.obj = so.serialize();
		cms.syncSet = name;
		multiplayerSession.sendControlMessage(cms);
	}

	public void update() {
		foreach(SyncObject o in objs) {
			o.update();
			// dirty is cleared before sending, so one change produces one update until the object
			// is marked dirty again.
			if(o.local && o.dirty) {
				o.dirty = false;

				ControlMessageUpdateSyncObject cus = new ControlMessageUpdateSyncObject();
				cus.obj = o.serialize();
				cus.syncSet = name;

				multiplayerSession.sendControlMessage(cus);
			}
		}
	}
}
