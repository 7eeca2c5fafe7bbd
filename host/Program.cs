/*
 * Reads the options, builds a GameHost on the full data path and seed, starts the named scene (the
 * first scene when none is given) and runs commands until quit or end of input; an unknown option
 * prints the usage and returns 2.
 */
using System;
using System.IO;

/// <summary>
/// The start: options, then commands (one a line) from --script FILE or standard input.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string data = "data", scene = null, script = null;
		int seed = 1;
		for (int i = 0; i < args.Length; i++)
		{
			// An option given last reads null as its value.
			string value = i + 1 < args.Length ? args[i + 1] : null;
			switch (args[i])
			{
			case "--data": data = value; i++; break;
			case "--seed": seed = int.Parse(value); i++; break;
			case "--scene": scene = value; i++; break;
			case "--script": script = value; i++; break;
			default:
				Console.Error.WriteLine("usage: Host [--data DIR] [--seed N] [--scene NAME] [--script FILE]");
				return 2;
			}
		}
		var host = new GameHost(Path.GetFullPath(data), seed);
		host.Start(scene);
		using (TextReader input = script != null ? File.OpenText(script) : Console.In)
			host.Run(input);
		return 0;
	}
}
