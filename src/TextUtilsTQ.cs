using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// Text helpers: word wrap for TextMesh, bit masks, and the data tables of Resources.
/// </summary>
public static class TextUtilsTQ
{
	/// <summary>
	/// Word-wraps a text for a TextMesh box that holds pWidth characters over pMaxLines lines, so
	/// each line takes at most pWidth / pMaxLines characters. Line breaks already in the text are
	/// kept; a longer text runs on to more lines, and a word longer than a line stays whole.
	/// </summary>
	public static string formatString(string pText, int pWidth, int pMaxLines)
	{
		if (pText == null)
		{
			return string.Empty;
		}
		int lineLength = pMaxLines > 0 ? pWidth / pMaxLines : pWidth;
		if (lineLength < 1)
		{
			lineLength = 1;
		}

		StringBuilder result = new StringBuilder();
		string[] paragraphs = pText.Replace("\r", string.Empty).Split('\n');
		for (int p = 0; p < paragraphs.Length; p++)
		{
			if (p > 0)
			{
				result.Append('\n');
			}
			string[] words = paragraphs[p].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			int currentLength = 0;
			for (int w = 0; w < words.Length; w++)
			{
				if (currentLength > 0 && currentLength + 1 + words[w].Length > lineLength)
				{
					result.Append('\n');
					currentLength = 0;
				}
				if (currentLength > 0)
				{
					result.Append(' ');
					currentLength++;
				}
				result.Append(words[w]);
				currentLength += words[w].Length;
			}
		}
		return result.ToString();
	}

	/// <summary>
	/// The pLength lowest bits of pValue, most significant first: 5 on 4 bits gives
	/// false, true, false, true.
	/// </summary>
	public static bool[] getBoolArrayFromInt(int pValue, int pLength)
	{
		bool[] bits = new bool[pLength];
		for (int i = 0; i < pLength; i++)
		{
			bits[i] = ((pValue >> (pLength - 1 - i)) & 1) == 1;
		}
		return bits;
	}

	/// <summary>
	/// Reads the comma-separated table Resources/pTableName. Each row is kept whole (its first
	/// cell included, so cell indexes are column numbers) under its first cell, in file order, with
	/// its cells trimmed (a blank cell reads ""). Empty lines and lines starting with '#' are
	/// skipped. A missing file gives an empty table.
	/// </summary>
	public static Dictionary<string, string[]> getDataFromTable(string pTableName)
	{
		Dictionary<string, string[]> table = new Dictionary<string, string[]>();
		TextAsset asset = Resources.Load<TextAsset>(pTableName);
		if (asset == null || asset.text == null)
		{
			Debug.LogError("Table not found: " + pTableName);
			return table;
		}

		string[] lines = asset.text.Replace("\r", string.Empty).Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i];
			if (line.Trim() == string.Empty || line.TrimStart().StartsWith("#"))
			{
				continue;
			}
			string[] cells = line.Split(',');
			for (int c = 0; c < cells.Length; c++)
			{
				cells[c] = cells[c].Trim();
			}
			table[cells[0]] = cells;
		}
		return table;
	}
}
