/*
 * Keeps a lazily created, scene-persistent singleton that tracks level contents by type along with
 * the current map progress. Awake registers one DirectorTracker per type in a dictionary keyed by
 * Type; Track, UnTrack, All and LogSpawn reach them through GetTracker, which throws for
 * unregistered types. Lost crew and casualties are held in their own typed trackers, and the
 * uniqueness checks scan the lost crew. Map progress only rises through LogMapProgress and drops
 * back to zero through RefreshMap, which level generation calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using UnityEngine;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Environment.Spawning;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Serialization;

namespace RENNOTIA.Nullpoint.Managers
{
    public class LevelDirector : MonoBehaviour
    {
        #region Static Fields

        private static LevelDirector _instance;

        /// <summary>
        /// Set when the application quits and never reset by this class.
        /// </summary>
        public static bool ShuttingDown = false;

        #endregion

        #region Instance Fields

        public bool debugInfo; // Toggles the GUI for the director.
        public LevelGenerator levelGenerator;

        [SerializeField] private readonly DirectorTracker<CompoundEntity> _lostCrew = new DirectorTracker<CompoundEntity>();
        [SerializeField] private readonly DirectorTracker<string> _casualties = new DirectorTracker<string>();
        /// <summary>
        /// The 6 is only an initial capacity; the dictionary grows as Awake registers its types.
        /// </summary>
        private readonly Dictionary<Type, DirectorTracker> _trackers = new Dictionary<Type, DirectorTracker>(6);

        #endregion

        #region Instance Properties
        
        public float CurrentMapProgress { get; private set; }
        public DirectorTracker<CompoundEntity> LostCrew { get { return _lostCrew; } }
        public DirectorTracker<string> Casualties { get { return _casualties; } }

        #endregion

        #region Static Properties

        /// <summary>
        /// The first read creates a persistent GameObject with this component. AddComponent runs
        /// Awake before returning, so the trackers exist when the instance is handed out.
        /// </summary>
        public static LevelDirector Instance
        {
            get
            {
                // Spawn the singleton if it doesn't already exist.
                if (_instance == null)
                {
                    GameObject instanceGo = new GameObject("Level Director");
                    DontDestroyOnLoad(instanceGo);
                    _instance = instanceGo.AddComponent<LevelDirector>();
                }

                return _instance;
            }
        }

        #endregion
        #region Unity Lifecycle

        /// <summary>
        /// Throws when a different LevelDirector is already stored as the instance. Every type
        /// later passed to Track, UnTrack, All or LogSpawn must be registered here, or GetTracker
        /// throws.
        /// </summary>
        void Awake()
        {
            // Make sure singleton is true.
            if (_instance && _instance != this)
            {
                throw new Exception("Singleton Error.");
            }

            // Init any trackers the director needs:
            InitTracker<SpawnerToken>();
            InitTracker<MonsterId>();
            InitTracker<TileId>();
            InitTracker<DoorId>();
            InitTracker<PickupIEO>();
            InitTracker<LevelTransitionIEO>();
            InitTracker<ExistingCrewSpawnMarker>();
            InitTracker<ExistingShipSpawnMarker>();
            InitTracker<ShipSystemModule>();
            InitTracker<InitialCrewSpawnMarker>();
            InitTracker<InitialShipSpawnMarker>();
        }

        private void OnApplicationQuit()
        {
            ShuttingDown = true;
        }

        #endregion
        #region Instance Methods

        public void RefreshMap()
        {
            ResetMapProgress();
        }

        /// <summary>
        /// Relies on levelGenerator being set, which DungenLevelGenerator.Generate does when it
        /// starts.
        /// </summary>
        public void CompleteLevel()
        {
            levelGenerator.Clear();
        }

        /// <summary>
        /// Returns false if any lost crew member with stats has this exact name. Destroyed entries,
        /// or entries without stats, are skipped, and an empty list returns true.
        /// </summary>
        public bool IsNameUnique(string crewName)
        {
            #region Local Fields

            CompoundEntity lostSoul;

            #endregion

            for (int i = 0; i < LostCrew.All.Count; i++)
            {
                lostSoul = LostCrew.All[i];
                // Going wide due to the time of season.
                if (!lostSoul || !lostSoul.stats)
                {
                    continue;
                }

                // Exit out the READ.
                if (lostSoul.stats.Name == crewName)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same scan as IsNameUnique, comparing portraits with == instead of names.
        /// </summary>
        public bool IsPortraitUnique(PortraitObject portrait)
        {
            #region Local Fields

            CompoundEntity lostSoul;

            #endregion

            for (int i = 0; i < LostCrew.All.Count; i++)
            {
                lostSoul = LostCrew.All[i];
                if (!lostSoul || !lostSoul.stats)
                {
                    continue;
                }

                // Short circuit
                if (lostSoul.stats.Portrait == portrait)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Example: logging 0.3 and then 0.2 keeps 0.3, since only larger values are stored.
        /// </summary>
        public void LogMapProgress(float progress)
        {
            // Greater than the last value, update the current progress.  Don't set to 0 unless we are loading a new level.
            if (progress > CurrentMapProgress)
            {
                CurrentMapProgress = progress;
            }
        }

        /// <summary>
        /// The token is added only once, but its timesGenerated count rises on every call; logging
        /// the same token three times leaves one entry and adds 3 to the count.
        /// </summary>
        public void LogSpawn(SpawnerToken token)
        {
            GetTracker<SpawnerToken>().AddIfNotPresent(token);
            token.timesGenerated++;
        }

        /// <summary>
        /// When debugInfo is on, draws a 300 by 150 box in the top-right corner. Progress is shown
        /// as a percentage, so 0.5 displays as 50%.
        /// </summary>
        void OnGUI()
        {
            // Safety return point.
            if (!debugInfo)
            {
                return;
            }

            // Lets have some debug information.
            GUILayout.BeginArea(new Rect(Screen.width - 300, 0, 300, 150), GUI.skin.box);
            GUILayout.Label("Current Map Progress: " + CurrentMapProgress * 100.0f + "%");
            GUILayout.Label("Current Active Enemies: " + GetTracker<MonsterId>().Count);
            GUILayout.Label("Current Lost Crew: " + LostCrew.Count);
            GUILayout.EndArea();
        }

        private void ResetMapProgress()
        {
            CurrentMapProgress = 0;
        }

        /// <summary>
        /// Fails in two ways: the type was never registered, or the stored tracker has a different
        /// generic type.
        /// </summary>
        private DirectorTracker<T> GetTracker<T>()
        {
            #region Local Fields

            Type inputType = typeof(T);
            DirectorTracker bTracker;

            #endregion

            if (!_trackers.TryGetValue(inputType, out bTracker))
            {
                throw new NullpointException("Unable to locate Tracker for type {0}, make sure it is setup with InitTracker in LevelDirector Awake().", inputType);
            }

            // InitTracker is the only code shown that adds entries, and it always pairs typeof(T)
            // with DirectorTracker<T>, so this cast matches for every registered type.
            DirectorTracker<T> tracker = bTracker as DirectorTracker<T>;
            if (tracker == null)
            {
                throw new NullpointException("Tracker returned for type {0} does not match the type parameter but is instead typed for {1}", inputType, bTracker.GetType().GetGenericArguments().FirstOrDefault());
            }

            return tracker;
        }

        // Add a new tracker to the map.  An exception will be thrown if the tracker already exists.
        private void InitTracker<T>()
        {
            _trackers.Add(typeof(T), new DirectorTracker<T>());
        }

        public void Track<T>(T item)
        {
            DirectorTracker<T> trickle = GetTracker<T>();
            trickle.Add(item);
        }

        public void UnTrack<T>(T item)
        {
            DirectorTracker<T> trickle = GetTracker<T>();
            trickle.Remove(item);
        }

        /// <summary>
        /// Returns the tracker's read-only view; GetTracker throws for an unregistered type.
        /// </summary>
        public ReadOnlyCollection<T> All<T>()
        {
            return GetTracker<T>().All;
        }

        #endregion
    }
}
