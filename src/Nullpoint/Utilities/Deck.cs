#region INCLUDES
using System.Collections.Generic;
using UnityEngine;
#endregion

#region NAMESPACE
namespace RENNOTIA.Nullpoint.Utilities 
{
	/// <summary>
	/// A shuffled deck drawn without replacement: each value is in it weight × copies times (at
	/// least once), and an exhausted deck is refilled and shuffled again. So heavy values come up
	/// more often, yet every value comes up within one pass through the deck.
	/// </summary>
	public class Deck<T>
	{
		private readonly List<T> _cards = new List<T>();
		private readonly List<T> _remaining = new List<T>();

		public Deck(IEnumerable<IWeightedPair<T>> weights, int copies)
		{
			foreach (IWeightedPair<T> pair in weights)
			{
				int count = Mathf.Max(1, Mathf.RoundToInt(pair.Weight * copies));
				for (int i = 0; i < count; ++i)
				{
					_cards.Add(pair.Value);
				}
			}
		}

		/// <summary>
		/// Draws the next card whose value is not in 'exclude' (which may be null); skipped cards
		/// stay in the deck. Returns the default value when every value is excluded.
		/// </summary>
		public T NextUnique(List<T> exclude)
		{
			for (int pass = 0; pass < 2; ++pass)
			{
				for (int i = 0; i < _remaining.Count; ++i)
				{
					if (exclude == null || !exclude.Contains(_remaining[i]))
					{
						T card = _remaining[i];
						_remaining.RemoveAt(i);
						return card;
					}
				}

				Refill();
			}

			return default(T);
		}

		private void Refill()
		{
			_remaining.Clear();
			_remaining.AddRange(_cards);
			_remaining.ShuffleList();
		}
	}
}
#endregion
