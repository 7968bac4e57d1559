/*
 * Wraps a Unity WWW download started by request(url); callers poll finished(), and data() yields
 * the text only once done without error, otherwise an empty string.
 */
using UnityEngine;

public class HttpRequest{
	public UnityEngine.WWW www;
	
	public HttpRequest(){
	}
	
	public bool finished(){
		return www.isDone;
	}
	
	public string data(){
		if(www.isDone && www.error == null){
			return www.text;
		}else{
			return string.Empty;
		}
	}
	
	public static HttpRequest request(string url){
		HttpRequest req = new HttpRequest();
		req.www = new WWW(url);
		return req;
	}
}
