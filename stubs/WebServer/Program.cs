// Stand-in for the game's web server (not the real server): answers the update check with the version
// given on the command line and prints one line per telemetry request. The game reaches it through
// http_proxy. Usage: WebServer <version> <human_version> [port, 0 or none for a free one]
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public static class Program
{
	static string answer;

	public static int Main(string[] args)
	{
		Console.OutputEncoding = new UTF8Encoding(false);
		answer = "{\"version\":" + float.Parse(args[0], CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)
			+ ",\"human_version\":" + JsonSerializer.Serialize(args[1]) + "}";
		TcpListener listener = new TcpListener(IPAddress.Loopback, args.Length > 2 ? int.Parse(args[2]) : 0);
		listener.Start();
		Console.WriteLine("listening on http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			Task.Run(() => Serve(client));
		}
	}

	static void Serve(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string line = reader.ReadLine();
			if (line == null)
				return;
			while (!string.IsNullOrEmpty(reader.ReadLine()))
				;
			// A proxy request carries the absolute URI; a direct one only the path.
			Uri uri = new Uri(new Uri("http://127.0.0.1/"), line.Split(' ')[1]);
			string[] path = uri.AbsolutePath.Trim('/').Split('/');
			string body = "";
			int status = 200;
			if (path.Length == 5 && path[0] == "games" && path[2] == "version")
			{
				Console.WriteLine("update check: key " + path[3] + ", version " + path[4]);
				body = answer;
			}
			else if (path.Length == 5 && path[0] == "games" && path[2] == "log")
			{
				string query = Uri.UnescapeDataString(uri.Query.TrimStart('?')).Replace("\r", " ").Replace("\n", " ");
				string gameEvent = "";
				foreach (string pair in query.Split('&'))
					if (pair.StartsWith("gameEvent="))
						gameEvent = pair.Substring(10);
				Console.WriteLine("telemetry " + gameEvent + ": " + query);
			}
			else
				status = 404;
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found")
				+ "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
