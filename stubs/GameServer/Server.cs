// Stand-in for the game's HTTP server. It listens on 127.0.0.1 only and takes the requests that the
// game sends to its .example hosts through the http_proxy setting: the time-attack ranking
// (save.php) from the players it has stored, and the level files (POPMON/<n>.txt) for test mode.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class GameServer
{
	class Ranked
	{
		public string id;
		public string nick;
		public int timeScore;
	}

	readonly TcpListener listener;
	readonly string mapFolder;
	readonly Dictionary<string, Ranked> players = new Dictionary<string, Ranked>();

	public GameServer(int port, string mapFolder)
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		this.mapFolder = mapFolder;
	}

	public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

	public void Start()
	{
		listener.Start();
		Task.Run(Accept);
	}

	public void Stop() { listener.Stop(); }

	async Task Accept()
	{
		while (true)
		{
			TcpClient client;
			try
			{
				client = await listener.AcceptTcpClientAsync();
			}
			catch (Exception)
			{
				return;
			}
			_ = Task.Run(() => Serve(client));
		}
	}

	async Task Serve(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string request = await reader.ReadLineAsync();
			while (!string.IsNullOrEmpty(await reader.ReadLineAsync()))
			{
			}
			string[] parts = (request ?? "").Split(' ');
			int status = 404;
			string body = "not found";
			if (parts.Length == 3 && parts[0] == "GET")
			{
				Uri uri = new Uri(new Uri("http://localhost/"), parts[1]);
				body = Answer(uri.AbsolutePath, Query(uri.Query), out status);
			}
			byte[] content = Encoding.UTF8.GetBytes(body);
			string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n";
			await stream.WriteAsync(Encoding.ASCII.GetBytes(head));
			await stream.WriteAsync(content);
		}
	}

	static Dictionary<string, string> Query(string query)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		foreach (string pair in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] kv = pair.Split('=', 2);
			values[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
		}
		return values;
	}

	string Answer(string path, Dictionary<string, string> query, out int status)
	{
		status = 200;
		lock (players)
		{
			if (path.EndsWith("/save.php")) return Save(query);
		}
		string level = Path.Combine(mapFolder, Path.GetFileName(path));
		if (path.Contains("/POPMON/") && path.EndsWith(".txt") && File.Exists(level)) return File.ReadAllText(level);
		status = 404;
		return "not found";
	}

	/// <summary>
	/// change: stores or updates the player. timeRank: each stored player, best first, as
	/// id,nick,score| and then the number of stored scores above timeScore. timeRankSingle: that
	/// number alone.
	/// </summary>
	string Save(Dictionary<string, string> q)
	{
		string state = q.GetValueOrDefault("state", "");
		if (state == "change")
		{
			string id = q.GetValueOrDefault("id", "");
			players[id] = new Ranked { id = id, nick = q.GetValueOrDefault("nick", ""), timeScore = Number(q, "timeScore") };
			return "success";
		}
		int above = players.Values.Count(p => p.timeScore > Number(q, "timeScore"));
		if (state == "timeRankSingle") return above.ToString();
		if (state == "timeRank")
		{
			return string.Concat(players.Values.OrderByDescending(p => p.timeScore).Select(p => p.id + "," + p.nick + "," + p.timeScore + "|")) + above;
		}
		return "unknown state";
	}

	static int Number(Dictionary<string, string> q, string key)
	{
		int value;
		return int.TryParse(q.GetValueOrDefault(key, ""), out value) ? value : 0;
	}
}
