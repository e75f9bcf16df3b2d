/*
 * Returns a shuffled copy of an array and leaves the input array in its original order.
 */
using UnityEngine;
using System;

public static class RandomShuffle
{
	static readonly System.Random rng = new System.Random ();

	//ランダムに要素を入れ替える
	public static T[] Shuffle<T> (T[] array)
	{
		T[] ret = (T[])array.Clone ();
		int n = ret.Length;
		// Fisher–Yates: each slot from the end backwards swaps with a random slot at or before it,
		// so every order is reachable.
		while (n > 1) {
			n--;
			var k = rng.Next (n + 1);
			var value = ret [k];
			ret [k] = ret [n];
			ret [n] = value;
		}

		return ret;
	}
}
