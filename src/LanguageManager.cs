using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Game texts by key, read from Resources/strings. One entry a line:
///   key=text          a text
///   key[]=text        the next entry of the array "key[]" (entries are numbered from 0 in file order)
/// "\n" in a text is a line break. Empty lines and lines starting with '#' are skipped.
/// </summary>
public class LanguageManager
{
	private Dictionary<string, string> strings;
	private Dictionary<string, List<string>> stringArrays;

	private static LanguageManager instance;

	private LanguageManager()
	{
		strings = new Dictionary<string, string>();
		stringArrays = new Dictionary<string, List<string>>();
		loadStrings("strings");
	}

	public static LanguageManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new LanguageManager();
			}
			return instance;
		}
	}

	private void loadStrings(string pFileName)
	{
		TextAsset asset = Resources.Load<TextAsset>(pFileName);
		if (asset == null || asset.text == null)
		{
			Debug.LogError("Texts not found: " + pFileName);
			return;
		}

		string[] lines = asset.text.Replace("\r", string.Empty).Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i];
			int separator = line.IndexOf('=');
			if (line.Trim() == string.Empty || line.TrimStart().StartsWith("#") || separator <= 0)
			{
				continue;
			}
			string key = line.Substring(0, separator).Trim();
			string text = line.Substring(separator + 1).Replace("\\n", "\n");
			if (key.EndsWith("[]"))
			{
				List<string> array;
				if (!stringArrays.TryGetValue(key, out array))
				{
					array = new List<string>();
					stringArrays[key] = array;
				}
				array.Add(text);
			}
			else
			{
				strings[key] = text;
			}
		}
	}

	/// <summary>
	/// Text of the key; an unknown key is returned as it is, so a text that is already translated
	/// passes through unchanged.
	/// </summary>
	public string getString(string pKey)
	{
		string text;
		if (pKey != null && strings.TryGetValue(pKey, out text))
		{
			return text;
		}
		return pKey;
	}

	/// <summary>
	/// Entry pIndex of the array pKey (written with its "[]"); the key itself when the array or the
	/// entry does not exist.
	/// </summary>
	public string getStringArray(string pKey, int pIndex)
	{
		List<string> array;
		if (pKey != null && stringArrays.TryGetValue(pKey, out array) && pIndex >= 0 && pIndex < array.Count)
		{
			return array[pIndex];
		}
		return pKey;
	}
}
