// The start: host [--prefs FILE] [--hour H] [INPUT-FILE]. Reads input commands from the file or stdin.
using System;
using System.IO;

namespace Host
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			string prefs = "player.prefs.json", input = null;
			int? hour = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--prefs") prefs = args[++i];
				else if (args[i] == "--hour") hour = int.Parse(args[++i]);
				else input = args[i];
			}
			var player = new Player(prefs, hour);
			using (TextReader reader = input != null ? new StreamReader(input) : Console.In)
				player.Run(reader);
		}
	}
}
