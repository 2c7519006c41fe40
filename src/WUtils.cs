using System;
using System.Linq;
using UnityEngine.EventSystems;

public static class WUtils
{
	/// <summary>
	/// The scene's T, even when its object is inactive
	/// </summary>
	public static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectsOfType<T>(true).FirstOrDefault();
	}

	public static bool isPointerOverGameUI()
	{
		return EventSystem.current.IsPointerOverGameObject();
	}

	/// <summary>
	/// How alike two texts are, 0 to 100 (100 for equal texts), by their edit distance
	/// </summary>
	public static double GetSimilarityRatio(this string source, string target)
	{
		int[,] d = new int[source.Length + 1, target.Length + 1];
		for (int i = 0; i <= source.Length; i++)
			d[i, 0] = i;
		for (int j = 0; j <= target.Length; j++)
			d[0, j] = j;

		for (int i = 1; i <= source.Length; i++)
			for (int j = 1; j <= target.Length; j++)
				d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + (source[i - 1] == target[j - 1] ? 0 : 1));

		int length = Math.Max(source.Length, target.Length);
		return length == 0 ? 100 : (1 - (double)d[source.Length, target.Length] / length) * 100;
	}
}
