/*
 * Asset that describes a crew quality as a list of modifier and amount pairs. Apply and Remove
 * walk that list and forward each pair to its CrewModifier, so Remove undoes Apply on the same
 * entity.
 */
using System;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Data
{
	[CreateAssetMenu(fileName = "NewCrewQuality.asset", menuName = "Nullpoint/Crew Quality", order = 100)]
	public class CrewQuality : ScriptableObject
	{
		[Tooltip("Is this a negative quality (Quirk?)")]
		[SerializeField] private bool _negative;
		[SerializeField] private string _displayName;
		[SerializeField, TextArea(2, 10)] private string _displayFlavor;

		[SerializeField] private ModifierState[] _modifiers;

		/// <summary>
		/// Hidden in the inspector; CrewQualityLibrary.ByToken matches against this without regard
		/// to case.
		/// </summary>
		[HideInInspector, SerializeField] private string _token;
		
		public bool Negative			{ get { return _negative; } }
		public string DisplayName		{ get { return _displayName; } }
		public string DisplayFlavor		{ get { return _displayFlavor; } }
		public string Token				{ get { return _token; } }

		public void Apply(CompoundEntity crewEntity)
		{
			if(_modifiers == null)
				return;
			
			for(int i = 0; i < _modifiers.Length; ++i)
			{
				// Entries with no modifier asset are skipped, because Unity's object-to-bool check
				// is false for them.
				if(_modifiers[i].Modifier)
				{
					_modifiers[i].Modifier.Apply(crewEntity, _modifiers[i].Amount);
				}
			}
		}

		public void Remove(CompoundEntity crewEntity)
		{
			if(_modifiers == null)
				return;
			
			for(int i = 0; i < _modifiers.Length; ++i)
			{
				if(_modifiers[i].Modifier)
				{
					// Each entry is removed with the Amount it was applied with: an entry of 5
					// adds 5 on Apply and -5 here.
					_modifiers[i].Modifier.Remove(crewEntity, _modifiers[i].Amount);
				}
			}
		}
		
		[Serializable]
		private struct ModifierState
		{
			public CrewModifier Modifier;
			public float Amount;
		}
	}
}
