/*
 * Captures the live state of the current level into serializable arrays and rebuilds it later.
 * Serialize walks the scene's tiles, doors, level transitions, pickups, lost crew and monsters,
 * building a map from each referenced object to an int index so that saves can refer to one
 * another by number. Loading runs in two calls that must come in order: DeserializeGeo rebuilds
 * tiles, doors and transitions and fills the tile index map, then DeserializeEntities restores
 * pickups and compound entities and hands both index maps to the manager's ReferenceFix.
 */
using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Linq;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Entities;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Serialization {

	#region LevelSave

	/// <summary>
	/// Handles saving the specific state of a level
	/// </summary>
	public class LevelSave : BaseSave {

		#region SerializedProperties
		///<summary>The level settings for this game level.</summary>
		public LevelSettings Settings;

		///<summary>Whether the Level was Completed (did player escape?)</summary>
		[DefaultValue( false )]
		public bool Complete;

		///<summary>Tiles of the level if randomized (and therefore need to be saved</summary>
		public TileSave[] TileSaves;

		///<summary>DoorId Save locations in the game</summary>
		public DoorSave[] DoorSaves;

		///<summary>EntitySave Base entities (pickups)</summary>
		public EntitySave[] EntitySaves;

		///<summary>CompoundEntity saves (crew / monsters)</summary>
		public CompoundEntitySave[] CompoundEntitySaves;

		///<summary>LevelTransitions save the index of destination levels (elevators etc)</summary>
		public LevelTransitionSave[] LevelTransitionSaves;

		#endregion // Serialized Fields

		#region Deserialized Data

		/// <summary>
		/// Maps a tile's position in TileSaves to the TileId its save returned. DeserializeGeo
		/// fills it, and DeserializeEntities passes it to ReferenceFix and then empties it.
		/// </summary>
		private Dictionary<int, TileId> _tileDereferenceLookup;

		#endregion // Deserialized Data

		#region Serialization

		public LevelSave() : base() {
		}

		/// <summary>
		/// Settings is written first and always marked GeneratorType.SaveGame. Every array is then
		/// resized to the live object count, and existing entries are reused where their type fits.
		/// </summary>
		public void Serialize() {
			var scene = GameManager.current.SceneEntity;

			// Create settings first (guarantees this is a save game)
			if(Settings == null) {
				Settings = new LevelSettings(
					scene.tilesetType,
					scene.gameType,
					GeneratorType.SaveGame);
			} else {
				Settings.tilesetType = scene.tilesetType;
				Settings.gameType = scene.gameType;
				Settings.generatorType = GeneratorType.SaveGame;
			}

			// Used to remapping instances to ints during serialization
			var referenceLookup = new Dictionary<UnityEngine.Object, int>( 40 ); // Generous size

			// Tiles are written only when TileSaves is null or its length differs from the live
			// count. Tile i gets index i in referenceLookup, and TileSave.Serialize receives that
			// lookup.
			var tileIds = LevelDirector.Instance.All<TileId>();
			if (this.TileSaves == null || this.TileSaves.Length != tileIds.Count) {
				for(int i = 0; i < tileIds.Count; ++i) {
					referenceLookup.Add(tileIds[i].Tile, i);
				}

				// Array.Resize creates the array when it is null and pads it with nulls when it
				// grows, so the loop allocates any missing entries. When it shrinks, trailing
				// saves are dropped.
				Array.Resize(ref this.TileSaves, tileIds.Count);
				for (int i = 0; i < tileIds.Count; ++i) {
					if (this.TileSaves[i] == null)
						this.TileSaves[i] = new TileSave(); // Allocated because otherwise Null
					this.TileSaves[i].Serialize(tileIds[i], referenceLookup);
				}
			}

			var doorIds = LevelDirector.Instance.All<DoorId>();
			if(DoorSaves == null || DoorSaves.Length != doorIds.Count) {
				Array.Resize(ref this.DoorSaves, doorIds.Count);
				for (int i = 0; i < doorIds.Count; ++i) {
					if (this.DoorSaves[i] == null)
						this.DoorSaves[i] = new DoorSave();
					this.DoorSaves[i].Serialize(doorIds[i]);
				}
			}
			else {
				// When the counts match, only each door's State is refreshed and the rest of its
				// saved data is kept.
				for (int i = 0; i < doorIds.Count; ++i) {
					DoorSaves[i].State = doorIds[i].State;
				}
			}

			var levelTransitions = LevelDirector.Instance.All<LevelTransitionIEO>();
			if (LevelTransitionSaves == null ||
				LevelTransitionSaves.Length != levelTransitions.Count) {
				Array.Resize(ref LevelTransitionSaves, levelTransitions.Count);
				for(int i = 0; i < levelTransitions.Count; ++i) {
					if (this.LevelTransitionSaves[i] == null)
						this.LevelTransitionSaves[i] = new LevelTransitionSave();
					this.LevelTransitionSaves[i].Serialize(levelTransitions[i]);
				}
			}
			else {
				// As with doors, a matching count refreshes only LevelIndex.
				for (int i = 0; i < levelTransitions.Count; ++i) {
					LevelTransitionSaves[i].LevelIndex = levelTransitions[i].LevelIndex;
				}
			}

			var pickUpIEOs = LevelDirector.Instance.All<PickupIEO>();
			Array.Resize(ref this.EntitySaves, pickUpIEOs.Count);
			for(int i = 0; i < pickUpIEOs.Count; ++i) {
				// An existing entry is reused only if it is already a PickupSave. Otherwise a new
				// ScriptableObject instance takes its place.
				var pickupSave = (this.EntitySaves[i] as PickupSave) ?? ScriptableObject.CreateInstance<PickupSave>();
				pickupSave.Serialize(pickUpIEOs[i]);
				pickupSave.name = string.Format("Pickup {0} {1}", i, pickupSave.ItemState.GetName());
				this.EntitySaves[i] = pickupSave;
			}

			var crew = CrewManager.current.ActiveCrew;
			int crewModIdx = 0;
			// Active crew are numbered from 0 in array order, skipping empty slots.
			// DeserializeEntities numbers them the same way, and the two must stay in step.
			for(int i = 0; i < crew.Length; ++i) {
				if (!crew[i])
					continue;
				referenceLookup.Add(crew[i], crewModIdx++);
			}

			var crewEntities = LevelDirector.Instance.LostCrew.All;
			// Easier to just fix the lookup indices than to hope it's only needed for crew
			for(int i = 0; i < crewEntities.Count; ++i) {
				// Lost crew follow the active crew. For example, three slots with one empty give
				// active crew 0 and 1, and two lost crew then get 2 and 3.
				referenceLookup.Add(crewEntities[i], i + crewModIdx);
			}
			crewModIdx += crewEntities.Count;

			var monsterIds = LevelDirector.Instance.All<MonsterId>();
			for(int i = 0; i < monsterIds.Count; ++i) {
				// Monsters come after all crew, so in that example the first monster gets 4.
				referenceLookup.Add(monsterIds[i].CompoundEntity, i + crewModIdx);
			}

			// Holds lost crew first and then monsters. Active crew are not stored here;
			// DeserializeEntities expects them already restored.
			Array.Resize(ref this.CompoundEntitySaves, crewEntities.Count + monsterIds.Count);
			for(int i = 0; i < crewEntities.Count; ++i) {
				var crewSave = (this.CompoundEntitySaves[i] as CrewSave) ?? ScriptableObject.CreateInstance<CrewSave>();
				crewSave.Serialize(crewEntities[i], referenceLookup);
				this.CompoundEntitySaves[i] = crewSave;
			}

			for (int i = 0; i < monsterIds.Count; ++i) {
				var ai = (this.CompoundEntitySaves[i + crewEntities.Count] as MonsterSave) ?? ScriptableObject.CreateInstance<MonsterSave>();
				ai.Serialize(monsterIds[i], referenceLookup);
				this.CompoundEntitySaves[i + crewEntities.Count] = ai;
			}
		}

		#endregion // Serialization

		#region Deserialization

		/// <summary>
		/// TileSaves must be non-null. Doors are rebuilt after tiles because they modify tiles that
		/// must already exist.
		/// </summary>
		public void DeserializeGeo(SerializationManager manager, GameObject parent) {
			if (_tileDereferenceLookup == null)
				_tileDereferenceLookup = new Dictionary<int, TileId>(TileSaves.Length);
			else
				_tileDereferenceLookup.Clear();

			// Only possible to deserialized Tiles after Setting Up LevelDirector (relies on tileIds)
			for (int i = 0; i < this.TileSaves.Length; ++i) {
				// Key i matches the index tile i received during Serialize.
				_tileDereferenceLookup.Add(i, this.TileSaves[i].Deserialize(manager, parent));
			}

			// This happens AFTER tiles because doors modification must happen after tiles are deserialized
			if(DoorSaves != null) {
				for (int i = 0; i < DoorSaves.Length; ++i)
					DoorSaves[i].Deserialize(manager);
			}

			// Order doesn't matter for this
			if(LevelTransitionSaves != null) {
				for (int i = 0; i < LevelTransitionSaves.Length; ++i)
					LevelTransitionSaves[i].Deserialize(manager);
			}
		}

		/// <summary>
		/// DeserializeGeo must run first, because it builds the tile map this method passes on and
		/// then clears.
		/// </summary>
		public void DeserializeEntities(SerializationManager manager) {
			if(EntitySaves != null) {
				for(int i = 0; i < EntitySaves.Length; ++i) {
					EntitySaves[i].Deserialize(manager);
				}
			}

			var crew = CrewManager.current.ActiveCrew;
			// Active crew supply the first entity indices, so restoring without them would shift
			// every reference.
			if(crew == null || crew.Length < 1) {
				throw new NullpointSerializationException(
					CrewManager.current, 
					"LevelSave Deserialized expects ActiveCrew already restored");
			}

			// Maps our references into indices used by the serialized values
			var dereferenceLookup = new Dictionary<int, CompoundEntity>( 
				crew.Length + (CompoundEntitySaves != null ? CompoundEntitySaves.Length : 0) );

			int crewIdx = 0;
			for(int i = 0; i < crew.Length; ++i){
				if (!crew[i])
					continue;
				// Reproduces the skip-empty numbering used in Serialize.
				dereferenceLookup.Add(crewIdx++, crew[i]);
			}

			// Contains both lost crew and monsters
			if(CompoundEntitySaves != null) {
				for(int i = 0; i < CompoundEntitySaves.Length; ++i) {
					CompoundEntitySaves[i].Deserialize(manager);
					// Offsetting by crewIdx reproduces Serialize's layout. With two active crew,
					// save 0 maps to index 2.
					dereferenceLookup.Add(i + crewIdx, CompoundEntitySaves[i].DeserializedEntity);
				}
			}

			manager.ReferenceFix(_tileDereferenceLookup, dereferenceLookup);

			_tileDereferenceLookup.Clear();
		}

		#endregion // Deserialization

		#region Utility Methods

		/// <summary>
		/// Delegates to each compound entity save, and does nothing when none exist.
		/// </summary>
		public void RemoveCurrentLevelOnlySaves() {
			if (CompoundEntitySaves == null)
				return;

			foreach(CompoundEntitySave save in CompoundEntitySaves) {
				save.RemoveCurrentLevelOnlySaves();
			}
		}

		#endregion // Utility Methods
	}

	#endregion
}
