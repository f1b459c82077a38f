// The start: does the host's part (scenes, frames, input, screen) and reads commands from standard input.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		bool android = Array.IndexOf(args, "--android") >= 0;
		var shell = new Shell(android);
		shell.Start();
		Console.Write(shell.Screen());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit") break;
			Console.WriteLine("> " + line.Trim());
			Console.Write(shell.Run(line));
		}
		return 0;
	}
}
