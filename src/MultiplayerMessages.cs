/*
 * Converts control messages to and from JSON text carried as ASCII bytes inside UDP message
 * objects. getUDPMessage always marks the result as multicast, and getControlMessage returns null
 * when decoding fails.
 */
using UnityEngine;
using System.Text;
using System.Net.Sockets;
using System.Net;

public class ControlMessage {

	public static ControlMessage getControlMessage(UDPMessage udm) {
		try {
			return deserialize(udm.bytesToString());
		} catch {
			// Any failure to decode or parse becomes null, and callers treat null as a message to
			// skip.
			return null;
		}
	}

	public static UDPMessage getUDPMessage(ControlMessage cm) {
		UDPMessage u = new UDPMessage();
		u.multicast = true;
		u.setBytesFromString(cm.serialize());
		return u;
	}

	public string serialize() {
		return LitJson.JsonMapper.ToJson(this);
	}

	public static ControlMessage deserialize(string str) {
		return LitJson.JsonMapper.ToObject<ControlMessage>(str);
	}
}


public class UDPMessage {
	public byte[] bytes;
	public IPEndPoint endPoint;

	public bool multicast = false;


	public string bytesToString() {
		// ASCII cannot represent characters above 127, so encoding replaces them with '?'.
		return Encoding.ASCII.GetString(bytes);
	}

	public void setBytesFromString(string str) {
		this.bytes = Encoding.ASCII.GetBytes(str);
	}

	public static UDPMessage fromString(string str, string address, int port) {
		return new UDPMessage	{endPoint = new IPEndPoint(IPAddress.Parse(address), port), // target
			bytes = Encoding.ASCII.GetBytes(str)};
	}
}

public class ControlMessageCreateSyncObject : ControlMessage {
	public string syncSet;
	/// <summary>
	/// Holds a SyncObject already serialized to JSON, nested as a string inside this message's
	/// JSON.
	/// </summary>
	public string obj;
	
}

public class ControlMessageUpdateSyncObject : ControlMessage {
	public string syncSet;
	public string obj;
}
