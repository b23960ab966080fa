// Starts the GameServer stand-in: GameServer PORT [MAP_FOLDER]. It serves until it is stopped.
using System;
using System.IO;
using System.Threading;

public static class Program
{
	public static void Main(string[] args)
	{
		string maps = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "Resources", "map");
		GameServer server = new GameServer(int.Parse(args[0]), maps);
		server.Start();
		Console.WriteLine("GameServer listening on http://127.0.0.1:" + server.Port);
		Thread.Sleep(Timeout.Infinite);
	}
}
