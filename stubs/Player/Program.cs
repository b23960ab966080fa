// The start of the stand-in Unity player: it runs the game from Title and reads one command a line
// from standard input until quit, the end of input, or the game quits itself.
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		int seed = Environment.TickCount;
		if (args.Length == 2 && args[0] == "--seed") seed = int.Parse(args[1]);
		Player player = new Player(Console.Out, seed);
		player.Start();
		string line;
		while (!player.Quit && (line = Console.ReadLine()) != null)
		{
			player.Run(line);
		}
	}
}
