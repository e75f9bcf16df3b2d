/*
 * Wraps System.Random seeded from the current UTC millisecond (0–999); setSeed must run before
 * next, because rnd is null until then.
 */
using System;
using UnityEngine;

public class RandomSeed
{
	private System.Random rnd;
	public RandomSeed ()
	{
		
	}

	public void setSeed ()
	{
		rnd = new System.Random (DateTime.UtcNow.Millisecond);
	}

	public int next (int maxValue)
	{
		return rnd.Next (maxValue);
	}
}
