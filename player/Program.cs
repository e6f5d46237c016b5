using System;
using System.IO;

namespace GamePlayer
{
	/// <summary>Starts the game at its first scene, "Intro", and runs the commands read from a file or standard input.</summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
			Commands commands = Commands.Start();
			string line;
			while (!commands.Quit && (line = input.ReadLine()) != null) commands.Execute(line);
			return commands.Failed ? 1 : 0;
		}
	}
}
