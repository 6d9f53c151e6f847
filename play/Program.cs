using System;
using UnityEngine;

/// <summary>
/// Starts the game on the scene named (default Intro) and runs each line of standard input as a command.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Host.Start(args.Length > 0 ? args[0] : "Intro");
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
			if (Console.IsInputRedirected && line.Trim().Length > 0)
				Console.WriteLine("> " + line.Trim());
			try {
				Host.Command(line);
			} catch (Exception e) {
				// A mistyped command (no such object, key or number) gets its message; anything else its stack too.
				bool typo = e is ArgumentException || e is FormatException;
				Console.WriteLine("Error in \"" + line.Trim() + "\": " + (typo ? e.Message : e.ToString()));
			}
		}
	}
}
