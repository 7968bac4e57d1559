/*
 * Shared UDP networking for client and server. MultiBase.update advances its tick, releases
 * lag-delayed sends and reads every waiting datagram into messages, refreshing or adding a
 * RemoteConnection for its sender. It then ticks each remote and drops any that stay silent for
 * 500 of their ticks. A remote pings every 100 ticks, and any message from that peer counts as its
 * pong.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;


public class MultiBase {

	public UDPConnection connection;

	public List<RemoteConnection> remotes;

	public List<UDPMessage> messages = null;
	
	public int ticks = 0;

	public virtual void init() {
		remotes = new List<RemoteConnection>();

		messages = new List<UDPMessage>();
	}
	
	public virtual void update() {
		ticks++;
		
		connection.update();
		
		while(connection.hasMessage()) {
			UDPMessage udm = connection.getMessage();
			// A failed receive returns null and refreshes no remote.
			if(udm == null) continue;
			messages.Add(udm);
			
			refreshRemotes(udm);
			
		}

		// Inactive remotes are collected first and removed afterwards, because a List cannot
		// change while foreach walks it.
		List<RemoteConnection> remove = null;

		foreach(RemoteConnection rc in remotes) {
			rc.update();
			if(!rc.active) {
				if(remove == null) remove = new List<RemoteConnection>();
				remove.Add(rc);
			}
		}
		
		
		if(remove != null) {
			foreach(RemoteConnection rc in remove) {
				remotes.Remove(rc);
			}
		}
	}


	public void sendMessage(UDPMessage udm) {
		// Multicast rewrites this one message's endPoint for each remote in turn. When tunnelling,
		// every message goes to the server endpoint instead.
		if(udm.multicast && !UDPConnection.tunnelling) {
			foreach(RemoteConnection rc in remotes) {
				udm.endPoint = rc.address;
				connection.sendMessage(udm);
			}
		} else {
			if(UDPConnection.tunnelling) udm.endPoint = Client.serverEndPoint();
			connection.sendMessage(udm);
			
		}
	}



	/// <summary>
	/// Senders are matched by address and port. A known sender gets lastPong set to its own tick
	/// count, and an unknown one becomes a new remote.
	/// </summary>
	public void refreshRemotes(UDPMessage msg) {
		foreach(RemoteConnection c in remotes) {
			if(addressesEqual(c.address, msg.endPoint)) { 
				c.lastPong = c.ticks;
				return;
			}
		}

		RemoteConnection rc = new RemoteConnection();
		rc.address = msg.endPoint;
		rc.lastPong = rc.ticks;
		rc.multiBase = this;
		remotes.Add(rc);
	}

	public bool addressesEqual(IPEndPoint ipa , IPEndPoint ipb) {
		return (ipa.Address.Equals(ipb.Address) && ipa.Port == ipb.Port);
	}
}

public class UDPConnection {
	public UdpClient client;

	public IPEndPoint listenPort;
	
	public static bool lagTesting = false;
	public static bool tunnelling = false;

	public static int lagLow = 20;
	public static int lagHigh = 25;

	public List<QueuedMessage> queuedMessages = new List<QueuedMessage>();

	public void init() {
	}
	
	public bool bind(string addr, int port) {
		try {
			// Listens on IPAddress.Any at the given port, and addr plays no part. A bind that
			// throws, such as on a port already in use, returns false.
			listenPort = new IPEndPoint(IPAddress.Any, port);
			
			client = new UdpClient(listenPort);
			Debug.Log ("倾听：" + listenPort + "," + port);
			return true;
		} catch {
			return false;
		}
	}
	
	public void sendMessage(UDPMessage message) {
		// The queued copy shares the same byte array and is held for 20 to 24 updates, because
		// Random.Range on ints excludes its upper bound.
		if(lagTesting) {
			QueuedMessage qm = new QueuedMessage();
			qm.m = new UDPMessage();
			qm.m.bytes = message.bytes;
			qm.m.endPoint = message.endPoint;

			qm.lag = Random.Range(lagLow, lagHigh);
			queuedMessages.Add(qm);
		} else {
			_sendMessage(message);
		}
	}

	public void _sendMessage(UDPMessage message) {
		client.Send(message.bytes, message.bytes.Length, message.endPoint);
	}
	
	public bool hasMessage() {
		return client.Available > 0;
	}
	
	public UDPMessage getMessage() {
		
		if(!hasMessage()) return null;
		
		try {
			UDPMessage udm = new UDPMessage();
			
			IPEndPoint endPoint = new IPEndPoint(IPAddress.Any, 0);
			
			byte[] data = client.Receive(ref endPoint);
			
			udm.bytes = data;
			
			udm.endPoint = endPoint;

			return udm;
		} catch {
			return null;
		}
		
	}

	public virtual void update() {
		if(queuedMessages.Count > 0) {
			List<QueuedMessage> toRemove = null;

			foreach(QueuedMessage m in queuedMessages) {
				m.lag--;
				// lag counts down once per update, so a message queued with lag 20 is sent on the
				// 21st update.
				if(m.lag < 0) {
					if(toRemove == null) toRemove = new List<QueuedMessage>();

					_sendMessage(m.m);

					toRemove.Add(m);
				}
			}

			if(toRemove != null) {
				foreach(QueuedMessage m in toRemove) {
					queuedMessages.Remove(m);
				}
			}
		}
	}
}

public class RemoteConnection {
	public MultiBase multiBase;
	
	public IPEndPoint address;
	public int lastPong;
	public int nextPing;
	public int ticks;
	public bool active = true;
	
	public void update() {
		ticks++;
		
		if(ticks > nextPing) {
			nextPing = ticks + 100;
			UDPMessage ping = new UDPMessage();
			ping.setBytesFromString("ping");
			ping.endPoint = address;
			
			multiBase.connection.sendMessage(ping);
		}
		
		// A peer stays active while fewer than 500 of its ticks have passed since its last
		// message.
		active = ticks < lastPong+500;
	}
}

public class Server : MultiBase {
	
	public override void init() {
		base.init();
		
		connection = new UDPConnection();
		
		connection.bind("127.0.0.1", 1337);
	}
	
	public override void update() {
		base.update();

	}
}

public class QueuedMessage {
	public UDPMessage m;
	public int lag;
}

public class Message : SyncObject {

}
