// `dotnet run --project host -- INPUT`: starts the game at its first scene and plays the input script (see
// Script.cs) against it, printing the screens it asks for.
using System;
using System.IO;

namespace Solvenex.Host
{
	public static class Program
	{
		/// <summary>Ends the process when the script ends, as the Unity player does, threads the game started
		/// (LAN discovery) included.</summary>
		public static void Main(string[] args)
		{
			Environment.Exit(Run(args));
		}

		static int Run(string[] args)
		{
			if (args.Length != 1)
			{
				Console.Error.WriteLine("usage: dotnet run --project host -- INPUT");
				return 2;
			}
			string[] lines;
			try
			{
				lines = File.ReadAllLines(args[0]);
			}
			catch (IOException e)
			{
				Console.Error.WriteLine(e.Message);
				return 2;
			}
			Player.Boot();
			for (int i = 0; i < lines.Length; i++)
			{
				try
				{
					if (!Script.Run(lines[i], Console.Out))
						break;
				}
				catch (FormatException e)
				{
					Console.Error.WriteLine(args[0] + ":" + (i + 1) + ": " + e.Message);
					return 1;
				}
			}
			return 0;
		}
	}
}
