using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Random picks from arrays and lists, drawn from UnityEngine.Random.
/// </summary>
public static class RandomUtil
{
	public static T Rnd<T>(T[] items)
	{
		return items[RndIdx(items)];
	}

	public static T Rnd<T>(List<T> items)
	{
		return items[Random.Range(0, items.Count)];
	}

	public static float Rnd(float min, float max)
	{
		return Random.Range(min, max);
	}

	public static int RndIdx<T>(T[] items)
	{
		return Random.Range(0, items.Length);
	}
}
