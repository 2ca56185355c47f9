/*
 * Weighted pool of crew qualities. NextUnique draws from a Deck built from the weighted pairs, and
 * ByToken looks up a quality by its token.
 */
using System;
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Utilities;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Data
{
	[CreateAssetMenu(fileName = "NewCrewQualityLibrary.asset", menuName = "Nullpoint/Crew Quality Library", order = 100)]
	public class CrewQualityLibrary : ScriptableObject
	{
		[SerializeField] private CrewQualityLibraryPair[] _qualityWeights;

		private Deck<CrewQuality> _deck;
        
		public CrewQuality NextUnique(List<CrewQuality> current)
		{
			// The deck is built on the first draw and reused after that, so it does not see later
			// edits to the weights.
			if(_deck == null)
			{
				_deck = new Deck<CrewQuality>(_qualityWeights, 10);
			}

			return _deck.NextUnique(current);
		}

		public CrewQuality ByToken(string token)
		{
			for(int i = 0; i < _qualityWeights.Length; ++i)
			{
				// Linear scan with an ordinal, case-insensitive comparison; the first match wins,
				// and the method returns null when nothing matches.
				if(string.Equals(token, _qualityWeights[i].Value.Token, StringComparison.OrdinalIgnoreCase)) 
				{
					return _qualityWeights[i].Value;
				}
			}

			return null;
		}
		
		[Serializable]
		private class CrewQualityLibraryPair : IWeightedPair<CrewQuality>
		{
			[SerializeField] private CrewQuality _quality;
			/// <summary>
			/// The inspector limits each weight to 0.01–100, with a default of 1.
			/// </summary>
			[SerializeField, Range(0.01f, 100f)] private float _weight = 1.0f;

			public CrewQuality Value { get { return _quality; } }
			public float Weight		{ get { return _weight; } }
		}
	}
}
