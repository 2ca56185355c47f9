/*
 * Tracks up to five player crew members in fixed slots and generates random crew attributes from
 * libraries assigned in the inspector. The active crew list is pre-filled with five null entries,
 * so a slot is free when it is null, and CrewSize counts non-null slots rather than the list
 * length. Adding or removing a member fills or clears a slot, raises CrewSizeChanged and
 * broadcasts an autosave; when the last member leaves, it broadcasts a purge instead. Group
 * bindings and Focus push selections into Selections. DirectorTracker, also defined here, is a
 * duplicate-free ordered list backed by a hash set.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.SimpleSelect;
using System.Collections;
using System.Collections.Generic;
using RENNOTIA.Messenger;
using RENNOTIA.Nullpoint.Environment.Spawning;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Serialization;
using RENNOTIA.Core;
using System.Linq;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Modules;
using System;

namespace RENNOTIA.Nullpoint.Managers
{
    /// <summary>
    /// Handles tracking and selection for player controlled entities.
    /// </summary>
    public class CrewManager : MonoBehaviour
    {
        /// <summary>
        /// Raised after every add, and after a removal that leaves at least one member; not raised
        /// when the crew becomes empty.
        /// </summary>
        public System.Action CrewSizeChanged;

        /// <summary>
        /// Sets both the number of crew slots and the number of group bindings.
        /// </summary>
        public const int MAX_SIZE = 5;

        private static readonly Notify Log = NotifyManager.GetInstance<CrewManager>();

        [Header("Crew Templates:")]
        public GameObject Crew_Template_Prefab;

        public GameObject CrewLostDisappearTracker;

        [Header("Statistics Libraries:")]
        public CrewNameLibrary Name_Lib;
        public CrewPortraitLibrary Portrait_Lib;
        public CrewTextureLibrary Texture_Lib;
        public CrewGearLibrary HeadGear_Lib;
        public CrewGearLibrary ChestGear_Lib;

        public CrewQualityLibrary PerksLib;
        public CrewQualityLibrary QuirksLib;

        [Header("Perk and Quirk Settings:")]
        public int StartingPerks;
        public int StartingQuirks;

        [Header("Scale Settings:")]
        public float MinScale = 0.95f;
        public float MaxScale = 1.05f;

        [Header("Accuracy Settings:")]
        public float MinAccuracySpreadPenalty = 0.0f;
        public float MaxAccuracySpreadPenalty = 4f;

        [Header("Interact Settings:")]
        public float MinInteractPenalty = -1f;
        public float MaxInteractPenalty = 1f;

        /// <summary>
        /// Singleton reference assigned in Awake; a second CrewManager throws there.
        /// </summary>
        public static CrewManager current;

        /// <summary>
        /// Starts with MAX_SIZE null entries, so Count stays at five and slots 0 to 4 exist from
        /// the start; members are placed into slots and cleared back to null, never appended or
        /// removed.
        /// </summary>
        private List<CompoundEntity> activeCrew = new List<CompoundEntity>(new CompoundEntity[MAX_SIZE]);

        [HideInInspector]
        public CompoundEntity initialCrewMember;

        /// <summary>
        /// Excluded from serialization; indexed by the values passed to FormGroup and GetGroup, 0
        /// to 4.
        /// </summary>
        [NonSerialized]
        private CrewGroupBinding[] groupBindings = new CrewGroupBinding[MAX_SIZE];
        /// <summary>
        /// Every GenderType value, cached in Awake and sampled by GetRandomGender.
        /// </summary>
        private GenderType[] _genderTypes;

        public CompoundEntity[] ActiveCrew
        {
            // Returns a copy, so callers cannot change the slots; empty slots show up as null
            // entries.
            get { return activeCrew == null ? new CompoundEntity[MAX_SIZE] : activeCrew.ToArray(); }
        }

        public int CrewSize
        {
            // Counts occupied slots, e.g. members in slots 0 and 3 give a size of 2 even though
            // the list holds five entries.
            get
            {
                int size = 0;

                for (int i = 0; i < activeCrew.Count; i++)
                {
                    if (activeCrew[i] != null)
                    {
                        size++;
                    }
                }

                return size;
            }
        }

        public bool IsCrewEmpty { get { return CrewSize == 0; } }

        public CompoundEntity this[int index]
        {
            // Raw slot access; returns null for an empty slot and throws outside 0 to 4.
            get { return activeCrew[index]; }
        }

        public Transform GetInitialCrewMarker()
        {
            // Prefers initial-crew markers and falls back to existing-crew markers only when the
            // scene has none; the first marker in the list is used.
            var markers = LevelDirector.Instance.All<InitialCrewSpawnMarker>().Select(x => x.transform).ToList();
            if (markers.Count == 0)
            {
                markers = LevelDirector.Instance.All<ExistingCrewSpawnMarker>().Select(x => x.transform).ToList();
            }

            if (markers.Count == 0)
            {
                throw new NullpointException("Unable to spawn initial crew members because there are no legal spawn markers in the scene.");
            }

            return markers[0];
        }

        /// <summary>
        /// Instantiates a Crew Member from the prefab and sets the transform/positioning of that crew member based on the spawn point chosen
        /// </summary>
        public void SpawnStartingCrew()
        {
            // Only instantiates and places the member at the marker; it is remembered in
            // initialCrewMember but not given a crew slot here.
            GameObject startingMember = Instantiate(Crew_Template_Prefab);
            Transform spawnPointToUse = GetInitialCrewMarker();
            
            startingMember.transform.position = spawnPointToUse.position;
            startingMember.transform.rotation = spawnPointToUse.rotation;
            initialCrewMember = startingMember.GetComponent<CompoundEntity>();
        }

        /// <summary>
        /// Checks the selected entity against the active crew list and returns the index of the crew member.
        /// </summary>
        /// <param name="entity"> Crewmemeber </param>
        public int GetCrewSlot(CompoundEntity entity)
        {
            for (int i = 0; i < activeCrew.Count; i++)
            {
                if (activeCrew[i] == entity) return i;
            }

            // -1 means the entity holds no slot.
            return -1;
        }

        public void CrewMemberStandup(CompoundEntity entity)
        {
            GameManager.current.UnlockCamera();
            Selections.AddSelection(entity.selectableMod, false);
            AddToCrew(entity);
        }

        public void RemoveSelectionAndIfEmptySelectOther(CompoundEntity entity)
        {
            // Cancels any pending delayed camera jump, so only the latest fallback selection can
            // move the camera.
            if (_jumpToCoroutine != null)
            {
                StopCoroutine(_jumpToCoroutine);
            }

            Selections.RemoveSelection(entity.selectableMod);

            // Only when nothing remains selected does it select the first other occupied slot,
            // with the camera jumping to that member one second later.
            if (Selections.GetSelectionCount() == 0)
            {
                for (int i = 0; i < activeCrew.Count; i++)
                {
                    if (activeCrew[i] != null && activeCrew[i] != entity)
                    {
                        Selections.AddSelection(activeCrew[i].selectableMod, true);
                        _jumpToCoroutine = StartCoroutine(JumpTo(activeCrew[i], 1.0f));
                        break;
                    }
                }
            }
        }

        private Coroutine _jumpToCoroutine;
        IEnumerator JumpTo(CompoundEntity entity, float delay)
        {
            // Waits the delay first; the entity can be destroyed in the meantime, which the null
            // check below covers.
            yield return new WaitForSeconds(delay);
            
            if (GameManager.current.RTSCamControls != null 
                && entity != null)
            {
                GameManager.current.RTSCamControls.JumpTo(entity.transform);
            }
        }

        /// <summary>
        /// Called on initialization; pushes CrewManager to a singleton reference and confirms valid crew member template.
        /// </summary>
        private void Awake()
        {
            // Enforces a single instance: a second Awake throws before overwriting current.
            if (current) throw new System.Exception("Singleton Error.");
            current = this;

            _genderTypes = (GenderType[])Enum.GetValues(typeof(GenderType));

            // An invalid template is only logged here; Awake carries on.
            if (Crew_Template_Prefab == null || Crew_Template_Prefab.GetComponent<CompoundEntity>() == null)
            {
                Log.Error(this, "Crew Manager: Invalid Crew Template Prefab has been hooked up" +
                    " to the Crew Manager as a Starting Crew.");
            }

        }

        public void AddToCrew(CompoundEntity entity, bool fromDeserialization = false)
        {
            // Acquisition runs first, regardless of whether a free slot is found below.
            entity.acquisition.Acquire(fromDeserialization);

            // add to correct slot if empty
            for (int i = 0; i < activeCrew.Count; i++)
            {
                // Takes the lowest-index empty slot; with all five taken, the entity gets no slot,
                // but the sanity tracking, size event and autosave below still run.
                if (activeCrew[i] == null)
                {
                    activeCrew[i] = entity;
                    break;
                }
            }

            /**
             * jamming this in here until the UI system can handle events properly.
             */
            if (entity.sanity != null)
            {
                GameManager.current.SanityVisualizer.TrackModule(entity.sanity);
            }

            /**
             * invoking size change
             */
            if (CrewSizeChanged != null)
            {
                CrewSizeChanged();
            }

            // Restoring from a save skips the autosave broadcast, so loading the crew does not
            // start a new save.
            if (!fromDeserialization)
            {
                SignalDispatcher.Broadcast<SaveManager.AutosaveSignal>(this, null);
            }
        }

        public bool Contains(CompoundEntity entity)
        {
            // Null is rejected first because empty slots are null, and List.Contains(null) would
            // report true.
            if (entity == null)
            {
                return false;
            }

            return activeCrew.Contains(entity);
        }

        public void RemoveFromCrew(CompoundEntity entity)
        {
            int index = activeCrew.IndexOf(entity);
            activeCrew[index] = null;

            // Losing the last member opens the reset screen and broadcasts a purge signal in place
            // of the size event and autosave.
            if (IsCrewEmpty)
            {
                GameManager.current.MenuManager.InitializeResetScreen();
                SignalDispatcher.Broadcast<SaveManager.PurgeSignal>(this, null);
            }
            else
            {
                if (CrewSizeChanged != null)
                {
                    CrewSizeChanged();
                }

                SignalDispatcher.Broadcast<SaveManager.AutosaveSignal>(this, null);
            }
        }


        public void FormGroup(int index, Selectable[] selected)
        {
            // A null or empty selection leaves any existing binding at this index untouched.
            if (selected == null || selected.Length == 0)
            {
                return;
            }

            groupBindings[index] = new CrewGroupBinding(selected);
        }

        public void GetGroup(int index)
        {
            // An index with no binding does nothing.
            if (groupBindings[index] == null)
            {
                return;
            }

            Selectable[] selectableGroup = groupBindings[index].Collection;

            // Marks the first selectable member so that only its AddSelection call passes true;
            // e.g. if member 0 is unselectable and members 1 and 2 are selectable, member 1 gets
            // true and member 2 gets false.
            int firstSelectableFoundIndex = -1;
            for (int i = 0; i < selectableGroup.Length; i++)
            {
                if (selectableGroup[i].IsSelectable)
                {
                    if (firstSelectableFoundIndex == -1)
                    {
                        firstSelectableFoundIndex = i;
                    }

                    Selections.AddSelection(selectableGroup[i], (i == firstSelectableFoundIndex));
                }
            }
        }

        /// <summary>
        /// Select a single crewmember from the active crew.
        /// </summary>
        public void Focus(int index)
        {
            // Negative indices and empty slots are ignored; indices above 4 throw from the list
            // indexer.
            if (index < 0 || activeCrew[index] == null) return;

            Selectable s = activeCrew[index].selectableMod;

            if (s != null && s.IsSelectable)
            {
                Selections.AddSelection(s, true);
            }
        }

        public GenderType GetRandomGender()
        {
            // Integer Random.Range excludes the upper bound, so each enum value can be drawn and
            // none past the end.
            return _genderTypes[UnityEngine.Random.Range(0, _genderTypes.Length)];
        }
        
        /// <summary>
        /// Skips empty slots and members without stats.
        /// </summary>
        private bool IsNameUnique(string name)
        {
            for (int i = 0; i < activeCrew.Count; i++)
            {
                if (activeCrew[i] != null && activeCrew[i].stats != null && activeCrew[i].stats.Name == name) return false;
            }

            return true;
        }

        private bool IsPortraitUnique(PortraitObject portrait)
        {
            for (int i = 0; i < activeCrew.Count; i++)
            {
                if (activeCrew[i] != null && activeCrew[i].stats != null && activeCrew[i].stats.Portrait == portrait) return false;
            }

            return true;
        }

        public string GetRandomName(bool requireUnique)
        {
            int randomNameIndex;
            bool unique = false;
            string selectName;

            // Caps the search at 100 draws; after that, the last name drawn is returned and an
            // error is logged.
            int numAttempts = 0;

            do
            {
                randomNameIndex = UnityEngine.Random.Range(0, Name_Lib.NameList.Count);

                selectName = Name_Lib.NameList[randomNameIndex];

                // A name counts as unique only if neither the active crew nor the level director
                // already uses it.
                unique = IsNameUnique(selectName) && LevelDirector.Instance.IsNameUnique(selectName);
                numAttempts++;

                // Without the uniqueness requirement, the first draw is returned after one
                // attempt.
                if (!requireUnique)
                {
                    return selectName;
                }

            } while (!unique && numAttempts < 100);

            if (!unique)
            {
                Log.Error(this, "Crew Manager: Couldn't find valid unique name for newly acquired crew member.");
            }

            return selectName;
        }

        public PortraitObject GetRandomPortrait(GenderType gender, bool requireUnique)
        {
            int index = 0;

            bool unique = false;
            PortraitObject selectPortrait;

            int numAttempts = 0;

            do
            {
                // Any gender other than Male draws from the female list.
                if (gender == GenderType.Male)
                {
                    index = UnityEngine.Random.Range(0, Portrait_Lib.PortraitList_Male.Count);
                    selectPortrait = Portrait_Lib.PortraitList_Male[index];
                }
                else
                {
                    index = UnityEngine.Random.Range(0, Portrait_Lib.PortraitList_Female.Count);
                    selectPortrait = Portrait_Lib.PortraitList_Female[index];
                }

                // Unlike GetRandomName, this returns before running any uniqueness check when none
                // is required.
                if (!requireUnique)
                {
                    return selectPortrait;
                }

                unique = IsPortraitUnique(selectPortrait) && LevelDirector.Instance.IsPortraitUnique(selectPortrait);
                numAttempts++;
            } while (!unique && numAttempts < 100);

            if (!unique)
            {
                Log.Error(this, "Crew Manager: Couldn't find valid unique portrait for newly acquired crew member.");
            }

            return selectPortrait;
        }

        /// <summary>
        /// Returns a random texture to replace the template's suit's.
        /// </summary>
        public Texture2D GetRandomTexture()
        {
            int index = UnityEngine.Random.Range(0, Texture_Lib.SuitTextures.Count);
            return Texture_Lib.SuitTextures[index];
        }

        /// <summary>
        /// Returns a random texture to replace the template's skin texture/tone.
        /// </summary>
        public Texture2D GetRandomSkinTexture(SkinToneType skinTone)
        {
            List<Texture2D> skinTones = SkinTextureForTone(skinTone);
            int index = UnityEngine.Random.Range(0, skinTones.Count);
            return skinTones[index];
        }

        public Texture2D GetSkinTexture(SkinToneType skinTone, int index)
        {
            List<Texture2D> skinTones = SkinTextureForTone(skinTone);
            // Out-of-range indices are clamped, e.g. index 7 on a list of 3 returns the last
            // texture and index -2 returns the first.
            return skinTones[Mathf.Clamp(index, 0, skinTones.Count - 1)];
        }

        public int GetSkinTextureIndex(SkinToneType skinTone, Texture2D skin)
        {
            List<Texture2D> skinTones = SkinTextureForTone(skinTone);
            // Returns -1 when the texture is not in that tone's list.
            return skinTones.IndexOf(skin);
        }

        public List<Texture2D> SkinTextureForTone(SkinToneType skinTone)
        {
            switch (skinTone)
            {
                case SkinToneType.pale:
                    return Texture_Lib.PaleSkinTextures;

                case SkinToneType.light:
                    return Texture_Lib.LightSkinTextures;

                case SkinToneType.olive:
                    return Texture_Lib.OliveSkinTextures;

                case SkinToneType.caramel:
                    return Texture_Lib.CaramelSkinTextures;

                case SkinToneType.brown:
                    return Texture_Lib.BrownSkinTextures;

                case SkinToneType.black:
                    return Texture_Lib.BlackSkinTextures;

                // Any tone not listed above falls back to the caramel textures.
                default:
                    return Texture_Lib.CaramelSkinTextures;
            }
        }

        /// <summary>
        /// Returns a random scale that is rounded to the nearest hundreth.
        /// </summary>
        public float GetRandomScale()
        {
            // Float Random.Range includes both bounds; rounding to hundredths turns e.g. 0.9876
            // into 98.76, then 99, then 0.99.
            float scale = UnityEngine.Random.Range(MinScale, MaxScale);
            scale *= 100;
            scale = Mathf.RoundToInt(scale);
            scale /= 100;

            return scale;
        }

        /// <summary>
        /// Returns a random float used to modify the spread of shooting a gun.
        /// </summary>
        public float GetRandomAccuracyMod()
        {
            // Float range with both bounds included, 0 to 4 by default.
            return UnityEngine.Random.Range(MinAccuracySpreadPenalty, MaxAccuracySpreadPenalty);
        }

        /// <summary>
        /// Returns a random Headgear item that can be setActive()'d on the replacement mesh location using GearReplacementMount.
        /// </summary>
        public GameObject GetRandomHeadGear()
        {
            // Returns null instead of throwing when the library has no gear.
            if (HeadGear_Lib.Gear.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, HeadGear_Lib.Gear.Count);
                return HeadGear_Lib.Gear[index];
            }

            return null;
        }

        /// <summary>
        /// Returns a random Chestgear item that can be setActive()'d on the replacement mesh location using GearReplacementMount.
        /// </summary>
        public GameObject GetRandomChestGear()
        {
            // Same empty-library handling as head gear: returns null.
            if (ChestGear_Lib.Gear.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, ChestGear_Lib.Gear.Count);
                return ChestGear_Lib.Gear[index];
            }

            return null;
        }

        /// <summary>
        /// Returns a random float used to modify the responsiveness of commands issued to a Crew Member.
        /// </summary>
        public float GetRandomInteractMod()
        {
            // Can be negative; the default range is -1 to 1.
            return UnityEngine.Random.Range(MinInteractPenalty, MaxInteractPenalty);
        }

        /// <summary>
        /// Returns a list of new perks for this crew member based on their existing perks.
        /// Pass null to the function to return all unique, random perks.
        /// </summary>
        public List<CrewQuality> AddRandomPerks(List<CrewQuality> existing, int number)
        {
            return AddRandomCrewQualities(PerksLib, existing, number);
        }


        /// <summary>
        /// Returns a list of new quirks for this crew member based on their existing quirks.
        /// Pass null to the function to return all unique, random quirks.
        /// </summary>
        public List<CrewQuality> AddRandomQuirks(List<CrewQuality> existing, int number)
        {
            return AddRandomCrewQualities(QuirksLib, existing, number);
        }

        private List<CrewQuality> AddRandomCrewQualities(CrewQualityLibrary library, List<CrewQuality> existing, int number)
        {
            // With null, a new list is built, so the result holds only new qualities; otherwise
            // the given list is appended to in place and returned.
            if (existing == null)
            {
                existing = new List<CrewQuality>(number);
            }

            for (int i = 0; i < number; i++)
            {
                // The growing list is passed each time, so NextUnique also sees qualities added
                // earlier in this loop.
                existing.Add(library.NextUnique(existing));
            }

            return existing;
        }
    }

    /// <summary>
    /// The goal of this class is to track various information in levels dynamically without
    /// having to wire it up in advance. This class keeps several concerns in mind which
    /// makes it fast enough to use on a single machine in real-time, while an agnostic
    /// data structure can be used to do it as well, this is much more performant.
    /// </summary>
    public abstract class DirectorTracker
    {
        /// <summary>
        /// Protected, so only derived trackers can be constructed.
        /// </summary>
        protected DirectorTracker()
        {
        }
    }

    public class DirectorTracker<T> : DirectorTracker
    {
        /// <summary>
        /// Read-only live view over _list rather than a copy, so it reflects later adds and removes
        /// in insertion order.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<T> All { get; private set; }
        private readonly List<T> _list = new List<T>();
        /// <summary>
        /// Mirrors _list for constant-time membership and duplicate checks; both are updated
        /// together, so they hold the same elements.
        /// </summary>
        private readonly HashSet<T> _hash = new HashSet<T>();

        public DirectorTracker()
        {
            All = new System.Collections.ObjectModel.ReadOnlyCollection<T>(_list);
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public bool Contains(T value)
        {
            return _hash.Contains(value);
        }

        /// <summary>
        /// Silently ignores a value already present, whereas Add throws for it.
        /// </summary>
        public void AddIfNotPresent(T value)
        {
            if (!_hash.Add(value))
            {
                return;
            }

            _list.Add(value);
        }

        public void Add(T value)
        {
            if (!_hash.Add(value))
            {
                // value as UnityEngine.Object yields null for non-Unity element types.
                throw new Serialization.NullpointSerializationException(value as UnityEngine.Object, "Can't add duplicates to DirectorTracker");
            }

            _list.Add(value);
        }

        public void Remove(T value)
        {
            // The hash set decides membership; only after it confirms removal is the value taken
            // out of the list.
            if (!_hash.Remove(value))
            {
                throw new Serialization.NullpointSerializationException(value as UnityEngine.Object, "DirectorTracker does not contain value, can't remove");
            }

            _list.Remove(value);
        }
    }
}
