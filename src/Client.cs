using UnityEngine;
using System.Net;

using System.Net.Sockets;

public class Client : MultiBase {
	
	public static int currentClientPort = 1338;
	
	public override void init() {
		base.init();
		
		connection = new UDPConnection();
		

		// Ports are tried upward from 1339; the counter is static, so a later client starts past
		// the last port tried.
		while(true) {
			currentClientPort++;
			if(connection.bind("127.0.0.1", currentClientPort)) {
				break;
			}
		}

		Debug.Log (connection.client);
		sendHandshake();
	}
	
	public void sendHandshake() {
		UDPMessage udm = new UDPMessage();
		udm.setBytesFromString("handshake");
		udm.endPoint = serverEndPoint();
		connection.sendMessage(udm);
	}

	public void sendKeepalive() {
		UDPMessage udm = new UDPMessage();
		udm.setBytesFromString("keepalive");
		udm.endPoint = serverEndPoint();
		connection.sendMessage(udm);
	}
	
	public static IPEndPoint serverEndPoint() {
		return new IPEndPoint(IPAddress.Parse("127.0.0.1"), 1337);
	}
	
	public override void update() {
		base.update();

		if(ticks % 50 == 0)
			sendKeepalive();
	}
}
