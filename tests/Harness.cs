using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Puppycode.Util;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host program does, on a fresh PlayerPrefs file, and types commands into it.
/// </summary>
public static class Play
{
	static int runs;

	/// <summary>A new start on scene, with these PlayerPrefs ("key=value"; an int value is stored as an int, one with a '.' as a float).</summary>
	public static string Start(string scene, params string[] prefs)
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
		Directory.CreateDirectory(dir);
		string file = Path.Combine(dir, "prefs" + (++runs) + ".txt");
		Environment.SetEnvironmentVariable("PLAYER_PREFS", file);
		return Restart(scene, prefs);
	}

	/// <summary>Starts again on the same PlayerPrefs file, as a later start of the game.</summary>
	public static string Restart(string scene, params string[] prefs)
	{
		return Capture(() => {
			Engine.Reset();
			foreach (string pref in prefs) {
				string[] kv = pref.Split(new[] { '=' }, 2);
				int number;
				float real;
				if (int.TryParse(kv[1], out number))
					PlayerPrefs.SetInt(kv[0], number);
				else if (kv[1].Contains('.') && float.TryParse(kv[1], NumberStyles.Float, CultureInfo.InvariantCulture, out real))
					PlayerPrefs.SetFloat(kv[0], real);
				else
					PlayerPrefs.SetString(kv[0], kv[1]);
			}
			Host.Start(scene);
			Engine.Frame();
		});
	}

	/// <summary>Types the commands, one a line; answers what the program printed.</summary>
	public static string Type(params string[] commands)
	{
		return Capture(() => {
			foreach (string command in commands)
				Host.Command(command);
		});
	}

	public static GameObject Find(string name)
	{
		return GameObject.Find(name);
	}

	public static string Text(string name)
	{
		return Find(name).GetComponent<UILabel>().text;
	}

	/// <summary>The tiles of the player's stored patterns of the turn under way, in turn: these kinds (Primary, Secondary, Special), or all three.</summary>
	public static List<int> Patterns(params string[] kinds)
	{
		return (kinds.Length > 0 ? kinds : new[] { "Primary", "Secondary", "Special" })
			.SelectMany(kind => PuppyPlayerPrefs.Deserialize<IList<int>>("p1_movement" + kind)).ToList();
	}

	/// <summary>Runs that and answers what the program printed.</summary>
	public static string Capture(Action run)
	{
		TextWriter before = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			run();
		} finally {
			Console.SetOut(before);
		}
		return output.ToString();
	}
}
