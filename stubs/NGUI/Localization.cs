// Stand-in for the NGUI UI library: localized text from Resources/Localization.txt (`KEY,Text` a line);
// a missing key answers the key itself.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string> mDictionary;

	public static string Get(string key)
	{
		if (key == null)
			return null;
		if (mDictionary == null)
			mDictionary = Load();
		string text;
		return mDictionary.TryGetValue(key, out text) ? text : key;
	}

	public static string Localize(string key)
	{
		return Get(key);
	}

	static Dictionary<string, string> Load()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		TextAsset asset = Resources.Load("Localization") as TextAsset;
		if (asset == null)
		{
			Debug.LogWarning("Localization.txt not found: keys are shown as they are");
			return dict;
		}
		// Unlike NGUI's header row with a column per language, each line here is one key and a
		// single text.
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			int comma = line.IndexOf(',');
			if (comma <= 0)
				continue;
			string key = line.Substring(0, comma).Trim();
			string text = line.Substring(comma + 1);
			if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
				text = text.Substring(1, text.Length - 2).Replace("\"\"", "\"");
			dict[key] = text.Replace("\\n", "\n");
		}
		return dict;
	}
}
