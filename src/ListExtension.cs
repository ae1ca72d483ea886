using UnityEngine;
using System.Collections.Generic;

public static class ListExtension
{
	/// <summary>
	/// Shuffles the list in place (Fisher-Yates), drawing from UnityEngine.Random.
	/// </summary>
	public static void Shuffle<T>(this IList<T> pList)
	{
		for (int i = pList.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T value = pList[i];
			pList[i] = pList[j];
			pList[j] = value;
		}
	}
}
