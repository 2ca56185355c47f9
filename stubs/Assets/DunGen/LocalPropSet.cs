// Stand-in for DunGen's LocalPropSet: of a tile's prop variants, keeps a random few and removes the rest.
using UnityEngine;

namespace DunGen
{
	/// <summary>
	/// When the tile is generated, PropCount variants are kept, picked by weight from Props without
	/// repeats; the others are destroyed.
	/// </summary>
	public class LocalPropSet : MonoBehaviour
	{
		public IntRange PropCount = new IntRange(1, 1);
		public GameObjectChanceTable Props = new GameObjectChanceTable();

		internal void Process(System.Random random)
		{
			bool[] kept = new bool[Props.Weights.Count];
			int count = PropCount.GetRandom(random);
			for (int n = 0; n < count; n++)
			{
				int i = GameObjectChanceTable.Pick(Props.Weights, random, kept);
				if (i < 0)
				{
					break;
				}
				kept[i] = true;
			}
			for (int i = 0; i < kept.Length; i++)
			{
				if (!kept[i] && Props.Weights[i].Value != null)
				{
					DestroyImmediate(Props.Weights[i].Value);
				}
			}
		}
	}
}
