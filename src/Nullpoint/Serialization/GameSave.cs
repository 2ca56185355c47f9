/*
 * Top-level save of a run: name, seed, timestamps, crew and ship saves, and one LevelSave per
 * level index. SerializeCrew and SerializeCurrentLevel write the live crew, ship and level into
 * save objects that are reused between saves. DeserializeLevelGeo, DeserializeLevelEntities and
 * DeserializeCrew rebuild them. EnterLevel switches CurrentLevel and creates a LevelSave for a
 * level that has none. It also sets private flags that make the next DeserializeCrew place the
 * crew, and sometimes the ship, at spawn markers instead of their saved poses.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Entities;
using RENNOTIA.Nullpoint.Environment.Spawning;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Utilities;

namespace RENNOTIA.Nullpoint.Serialization
{
    public class GameSave : ScriptableObject
    {
        public string GameName;
        public int Seed;
        public DateTime Created;
        public DateTime LastSaved;

        /// <summary>
        /// CrewSummaries[i] and CrewSaves[i] describe the same crew member, because SerializeCrew
        /// fills both at the same index.
        /// </summary>
        public CrewSummary[] CrewSummaries;
        public CrewSave[] CrewSaves;

        [DefaultValue(null)] public ShipSave ShipSave;

        [DefaultValue(0)] public int CurrentLevel;
        /// <summary>
        /// Index of the last SuperStructure level entered, or -1 if there is none.
        /// EnterLastSuperStructureLevel returns to it.
        /// </summary>
        [DefaultValue(-1)] public int LastSuperStructureLevel;
        public LevelSave[] LevelSaves;
        /// <summary>
        /// Null when LevelSaves is null or CurrentLevel is out of bounds; otherwise that level's
        /// Settings.
        /// </summary>
        [JsonIgnore] public LevelSettings CurrentLevelSettings { get { return LevelSaves == null || !LevelSaves.IsIndexInBounds(CurrentLevel) ? null : LevelSaves[CurrentLevel].Settings; } }
        /// <summary>
        /// Each level is seeded as an offset from the game seed; for example, Seed 1000 at level 3
        /// gives 1003.
        /// </summary>
        [JsonIgnore] public int CurrentLevelSeed { get { return Seed + CurrentLevel; }}

        /// <summary>
        /// Set by EnterLevel and cleared by DeserializeCrew once it has placed the crew or ship at
        /// markers.
        /// </summary>
        private bool _crewPositionReset;
        private bool _shipPositionReset;

        #region Serialization
        public void SerializeCrew()
        {
            // Both arrays are first sized to CrewSize so existing save objects are reused slot by
            // slot, then trimmed to the number of members written. For example, with CrewSize 4
            // and one null entry among four ActiveCrew slots, three saves are written and both
            // arrays end at length 3.
            Array.Resize(ref CrewSaves, CrewManager.current.CrewSize);
            Array.Resize(ref CrewSummaries, CrewManager.current.CrewSize);

            var crewSaveIndex = 0;
            var crew = CrewManager.current.ActiveCrew;
            for (int i = 0; i < crew.Length; i++)
            {
                // Null crew slots are skipped without advancing crewSaveIndex, so the saves stay
                // packed from index 0.
                if (!crew[i]) continue;
                if (CrewSaves[crewSaveIndex] == null)
                    CrewSaves[crewSaveIndex] = CreateInstance<CrewSave>();
                // A null reference lookup is passed, so module serializers get no lookup when
                // saving crew.
                CrewSaves[crewSaveIndex].Serialize(crew[i], null);

                if (CrewSummaries[crewSaveIndex] == null)
                    CrewSummaries[crewSaveIndex] = new CrewSummary();
                CrewSummaries[crewSaveIndex].SetFromStats(crew[i].stats);

                crewSaveIndex++;
            }

            Array.Resize(ref CrewSaves, crewSaveIndex);
            Array.Resize(ref CrewSummaries, crewSaveIndex);

            // The ship is saved only on a SuperStructure level; otherwise any existing ShipSave is
            // left unchanged. LevelSaves[CurrentLevel] must already exist here.
            if (LevelSaves[CurrentLevel].Settings.gameType != Entities.GameType.SuperStructure) return;

            ShipManager shipManager = GameManager.current.ShipManager;
            if (!shipManager) throw new NullpointSerializationException(this, "Could not locate ShipInteriorManager for serialization.");
            CompoundEntity shipEntity = shipManager.ShipEntity;
            if (!shipEntity) throw new NullpointSerializationException(this, "Could not locate Ship for serialization.");
            if (ShipSave == null)
                ShipSave = CreateInstance<ShipSave>();
            ShipSave.Serialize(shipEntity, null);
        }

        public void SerializeCurrentLevel(int currentLevel)
        {
            // Uses the argument rather than the CurrentLevel field. The array grows to hold that
            // index, and a new LevelSave, named for example "LevelSave 2", is created only when
            // the slot is empty; the LevelSave then serializes itself.
            SgArray.EnsureArrayMinSize(ref LevelSaves, currentLevel + 1);
            if (LevelSaves[currentLevel] == null)
            {
                LevelSaves[currentLevel] = CreateInstance<LevelSave>();
                LevelSaves[currentLevel].name = string.Format("{0} {1}", typeof (LevelSave).Name, currentLevel);
            }

            LevelSaves[currentLevel].Serialize();
        }
        #endregion

        #region Deserialization
        public GameObject DeserializeLevelGeo(SerializationManager manager, int level)
        {
            // level must be below LevelSaves.Length. The geometry is built under a new root
            // GameObject named "Dungeon", which is returned.
            if (LevelSaves == null || level > LevelSaves.Length - 1)
                throw new NullpointSerializationException(this, "Level {0} out of LevelSaves bounds", level);

            GameObject root = new GameObject("Dungeon");
            LevelSaves[level].DeserializeGeo(manager, root);

            return root;
        }

        public void DeserializeLevelEntities(SerializationManager manager, int level)
        {
            if (LevelSaves == null || level > LevelSaves.Length-1)
                throw new NullpointSerializationException(this, "Level {0} out of LevelSaves bounds", level);

            LevelSaves[level].DeserializeEntities(manager);
        }

        public void DeserializeCrew(SerializationManager manager)
        {
            if (CrewSaves == null) return;

            // Markers are used only after EnterLevel has set _crewPositionReset. They are shuffled
            // so each member gets a random marker, and there must be at least one marker per crew
            // save.
            var existingCrewTransforms = _crewPositionReset
                ? LevelDirector.Instance.All<ExistingCrewSpawnMarker>().Select(x => x.transform).ToList()
                : null;
            if (existingCrewTransforms != null)
            {
                existingCrewTransforms.ShuffleList();
                if (existingCrewTransforms.Count < CrewSaves.Length)
                    throw new NullpointSerializationException(this, "Only {0} ExistingCrewSpawnMarkers found but {1} are needed.", existingCrewTransforms.Count, CrewSaves.Length);
            }

            for (int i = 0; i < CrewSaves.Length; i++)
            {
                if (_crewPositionReset)
                {
                    // The saved pose is overwritten before Deserialize, so the member is
                    // instantiated at the marker.
                    CrewSaves[i].Position = existingCrewTransforms[i].position;
                    CrewSaves[i].EulerRotation = existingCrewTransforms[i].eulerAngles;
                }
                CrewSaves[i].Deserialize(manager);
                // Each rebuilt entity is registered with CrewManager, marked as coming from
                // deserialization.
                CrewManager.current.AddToCrew(CrewSaves[i].DeserializedEntity, fromDeserialization: true);
            }
            // Cleared after one use, so later calls keep the saved positions.
            _crewPositionReset = false;

            // The ship is rebuilt only on SuperStructure levels and only when a ShipSave exists;
            // CurrentLevelSettings must be non-null here.
            if (CurrentLevelSettings.gameType != Entities.GameType.SuperStructure || ShipSave == null) return;

            if (_shipPositionReset)
            {
                // Only the first ExistingShipSpawnMarker is used, and only when EnterLevel armed
                // the reset.
                Transform existingShipSpawnMarkerTransform = LevelDirector.Instance.All<ExistingShipSpawnMarker>().Select(x => x.transform).FirstOrDefault();
                if (!existingShipSpawnMarkerTransform)
                    throw new NullpointSerializationException(this, "No ExistingShipSpawnMarker found.");
                ShipSave.Position = existingShipSpawnMarkerTransform.position;
                ShipSave.EulerRotation = existingShipSpawnMarkerTransform.eulerAngles;
                _shipPositionReset = false;
            }
            ShipSave.Deserialize(manager);
            GameManager.current.ShipManager.OnDeserialize(ShipSave.DeserializedEntity);
        }

        #endregion

        #region Sessions
        /// <summary>
        /// Strips the old level's current-level-only saves, switches CurrentLevel, and creates a
        /// LevelSave with newLevelSettings only when the slot is missing or empty; settings passed
        /// for a level that has a save are ignored. Crew marker placement is always armed.
        /// </summary>
        public void EnterLevel(int newLevel, LevelSettings newLevelSettings)
        {
            // Clean up the old level if there is one
            if (LevelSaves[CurrentLevel])
                LevelSaves[CurrentLevel].RemoveCurrentLevelOnlySaves();

            // Establish new level index
            CurrentLevel = newLevel;

            // Fresh level not in save
            if (!LevelSaves.IsIndexInBounds(CurrentLevel) || !LevelSaves[CurrentLevel])
            {
                SgArray.EnsureArrayMinSize(ref LevelSaves, CurrentLevel + 1);
                LevelSaves[CurrentLevel] = CreateInstance<LevelSave>();
                LevelSaves[CurrentLevel].Settings = newLevelSettings;
            }

            // Was ship position changed?
            if (LastSuperStructureLevel != CurrentLevel && LevelSaves[CurrentLevel].Settings.gameType == Entities.GameType.SuperStructure)
            {
                // For example, with LastSuperStructureLevel 0, entering SuperStructure level 2
                // records 2 and arms ship placement. Entering level 2 again later keeps the ship's
                // saved pose.
                LastSuperStructureLevel = CurrentLevel;
                _shipPositionReset = true;
            }

            _crewPositionReset = true;
        }

        public void EnterLastSuperStructureLevel(LevelSettings defaultSettings)
        {
            // Goes back to the recorded SuperStructure level, or opens a fresh index when none is
            // recorded. defaultSettings apply only when that level has no LevelSave yet.
            if (LastSuperStructureLevel != -1)
                EnterLevel(LastSuperStructureLevel, defaultSettings);
            else
                EnterLevel(RequestUnusedLevelIndex(), defaultSettings);
        }

        public int RequestUnusedLevelIndex()
        {
            // Reserves the index just past the end: with 3 LevelSaves it returns 3 and grows the
            // array to hold index 3; EnterLevel then finds that slot empty and creates its
            // LevelSave.
            var retVal = LevelSaves == null ? 0 : LevelSaves.Length;
            SgArray.EnsureArrayMinSize(ref LevelSaves, retVal + 1); 
            return retVal;
        }
        #endregion

        #region Factory
        public static GameSave CreateBlankGameSave(string gameName, int seed, LevelSettings firstLevelSettings)
        {
            // Created and LastSaved share one UtcNow value. CurrentLevel starts at 0 with a single
            // LevelSave, and LastSuperStructureLevel is 0 if the first level is SuperStructure,
            // else -1.
            GameSave save = CreateInstance<GameSave>();
            save.name = save.GameName = gameName;
            save.Seed = seed;
            save.Created = save.LastSaved = DateTime.UtcNow;
            save.CurrentLevel = 0;
            save.LastSuperStructureLevel = firstLevelSettings.gameType == Entities.GameType.SuperStructure ? 0 : -1;
            
            LevelSave firstLevel = CreateInstance<LevelSave>();
            firstLevel.Settings = new LevelSettings(firstLevelSettings); // Duplicated so as to not change it for the default used
            save.LevelSaves = new[] {firstLevel};
            return save;
        }
        #endregion
    }
}
