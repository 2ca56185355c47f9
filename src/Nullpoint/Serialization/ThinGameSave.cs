using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Serialization
{
	/// <summary>
	/// A <see cref="GameSave"/> that can be serialized and deserialized without an instanced Unity object.
	/// </summary>
	[Serializable]
	public class ThinGameSave
	{
		public string GameName;
		public int Seed;
		public DateTime Created;
		public DateTime LastSaved;

		public CrewSummary[] CrewSummaries;

		[DefaultValue(0)]
		public int CurrentLevel;
		/// <summary>
		/// -1 means no super structure level has been reached yet.
		/// </summary>
		[DefaultValue(-1)]
		public int LastSuperStructureLevel;

		public ThinLevelSave[] LevelSaves;

		/// <summary>
		/// Create a new <see cref="ThinGameSave"/>
		/// </summary>
		public ThinGameSave()
		{ }

		/// <summary>
		/// Create a new <see cref="ThinGameSave"/> from a <see cref="GameSave"/>
		/// </summary>
		public ThinGameSave(GameSave gameSave)
		{
			SetFromGameSave(gameSave);
		}

		/// <summary>
		/// Set the persisted members of this <see cref="ThinGameSave"/> from a <see cref="GameSave"/>
		/// </summary>
		/// <param name="gameSave">Source of persisted game save data</param>
		public void SetFromGameSave(GameSave gameSave)
		{
			GameName = gameSave.GameName;
			Seed = gameSave.Seed;
			Created = gameSave.Created;
			LastSaved = gameSave.LastSaved;
			CrewSummaries = gameSave.CrewSummaries;
			CurrentLevel = gameSave.CurrentLevel;
			LastSuperStructureLevel = gameSave.LastSuperStructureLevel;

			// With no level saves the previous LevelSaves array is kept as it is, not cleared.
			if(gameSave.LevelSaves == null)
			{
				return;
			}

			// Resizing keeps existing entries, so they are updated in place instead of
			// reallocated.
			Array.Resize(ref LevelSaves, gameSave.LevelSaves.Length);

			for(int l = 0; l < gameSave.LevelSaves.Length; l++)
			{
				// Unity's overloaded bool test also treats destroyed LevelSave objects as missing,
				// storing null at that index.
				if(!gameSave.LevelSaves[l])
				{
					LevelSaves[l] = null;
				}
				else
				{
					if(LevelSaves[l] == null)
					{
						LevelSaves[l] = new ThinLevelSave(gameSave.LevelSaves[l]);
					}
					else
					{
						LevelSaves[l].SetFromLevelSave(gameSave.LevelSaves[l]);
					}
				}
			}
		}
	}

	/// <summary>
	/// A <see cref="LevelSave"/> that can be serialized and deserialized without an instanced Unity object.
	/// </summary>
	[Serializable]
	public class ThinLevelSave
	{
		public LevelSettings Settings;

		/// <summary>
		/// Create a new <see cref="ThinLevelSave"/>.
		/// </summary>
		public ThinLevelSave()
		{ }

		/// <summary>
		/// Create a new <see cref="ThinLevelSave"/> from a <see cref="LevelSave"/>
		/// </summary>
		/// <param name="levelSave"><see cref="LevelSave"/> to source from</param>
		public ThinLevelSave(LevelSave levelSave)
		{
			SetFromLevelSave(levelSave);
		}

		/// <summary>
		/// Set the persisted members of this <see cref="ThinLevelSave"/> from a <see cref="LevelSave"/>
		/// </summary>
		/// <param name="levelSave">Source of persisted level save data</param>
		public void SetFromLevelSave(LevelSave levelSave)
		{
			// Only the settings are kept; everything else in a LevelSave is left out of the thin
			// copy.
			Settings = levelSave.Settings;
		}


	}
}
