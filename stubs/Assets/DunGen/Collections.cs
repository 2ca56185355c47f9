// Stand-in for DunGen's IntRange and GameObjectChanceTable: ranges and weighted object tables picked with a seeded random.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DunGen
{
	/// <summary>
	/// An inclusive range of whole numbers.
	/// </summary>
	[Serializable]
	public class IntRange
	{
		public int Min;
		public int Max;

		public IntRange()
		{
		}

		public IntRange(int min, int max)
		{
			Min = min;
			Max = max;
		}

		public int GetRandom(System.Random random)
		{
			return random.Next(Min, Max + 1);
		}
	}

	[Serializable]
	public class GameObjectChance
	{
		public GameObject Value;
		public float Weight = 1;
	}

	/// <summary>
	/// Objects with weights; an entry is picked with chance proportional to its weight.
	/// </summary>
	[Serializable]
	public class GameObjectChanceTable
	{
		public List<GameObjectChance> Weights = new List<GameObjectChance>();

		/// <summary>
		/// Index of a weighted pick among the entries not excluded, or -1 when none has weight.
		/// </summary>
		internal static int Pick(List<GameObjectChance> entries, System.Random random, bool[] excluded)
		{
			float total = 0;
			for (int i = 0; i < entries.Count; i++)
			{
				if (excluded == null || !excluded[i])
				{
					total += entries[i].Weight;
				}
			}
			if (total <= 0)
			{
				return -1;
			}
			float roll = (float)random.NextDouble() * total;
			int last = -1;
			for (int i = 0; i < entries.Count; i++)
			{
				if ((excluded != null && excluded[i]) || entries[i].Weight <= 0)
				{
					continue;
				}
				last = i;
				roll -= entries[i].Weight;
				if (roll < 0)
				{
					return i;
				}
			}
			return last;
		}
	}
}
