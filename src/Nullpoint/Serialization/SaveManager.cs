/*
 * Keeps the list of save files found in the persistent data folder and owns the one active game,
 * moving it between memory, disk and the running scene. Start reads each numbered save file into a
 * light ThinGameSave entry. The full GameSave is read on a pool thread only when that game is
 * started. Entering a level first captures the current level and crew into the GameSave, then
 * passes the new level's settings to the game state machine. Geometry and entities are rebuilt
 * when LoadCurrentLevelGeo and LoadCurrentLevelEntities are called. Saves are written on the
 * calling thread or by a pool-thread task, and _threadTrackingCoroutine lets only one such save or
 * load run at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using System.Threading;
using RENNOTIA.Core;
using RENNOTIA.Json;
using RENNOTIA.Messenger;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Entities;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;
using UnityEngine.Serialization;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace RENNOTIA.Nullpoint.Serialization
{
    /// <summary>
    /// Handles save and deserializing of game state.
    /// Loading other levels can be done through EnterLevel things
    /// </summary>
    public class SaveManager : MonoBehaviour
    {
        /// <summary>
        /// Save files are named nullpt, then a number, then .nps. New games write the number with
        /// at least two digits, e.g. nullpt00.nps, nullpt07.nps or nullpt123.nps.
        /// </summary>
        private const string SAVE_NAME = "nullpt";
        private const string SAVE_EXT = ".nps";
        /// <summary>
        /// Pattern passed to Directory.GetFiles to find save files; Start still checks that the
        /// part between prefix and extension parses as a number.
        /// </summary>
        private const string SAVE_PATTERN = SAVE_NAME + "?*" + SAVE_EXT;
        /// <summary>
        /// Upper bound on the file numbers StartNewGame tries.
        /// </summary>
        private const int MAX_SAVE_ATTEMPTS = 1000;
        
        private static readonly Notify Log = NotifyManager.GetInstance<SaveManager>();

        /// <summary>
        /// Seconds between AutosaveTimer checks.
        /// </summary>
        [SerializeField]
        private float _autosaveTimer = 10f;

        /// <summary>
        /// Level settings handed to GameSave.CreateBlankGameSave for a new game.
        /// </summary>
        [SerializeField]
        private LevelSettings _initialLevelSettings;

        /// <summary>
        /// Passed to EnterLastSuperStructureLevel by ReturnToLastSuperStructureLevel.
        /// FormerlySerializedAs keeps values stored under the previous field name.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("_initialShipLevelSettings")]
        private LevelSettings _initialSuperStructureLevelSettings;

        /// <summary>
        /// The timing fields below are written by the save and load paths for inspection in the
        /// editor. _startTime is the shared reference point several of them are measured from, so
        /// each path resets it before measuring.
        /// </summary>
        [SerializeField]
        private float _startTime;

        [SerializeField]
        private float _levelGeoTime;

        [SerializeField]
        private float _levelEntitiesTime;

        [SerializeField]
        private float _crewTime;

        [SerializeField]
        private float _jsonTime;

        /// <summary>
        /// Duration of the last pool-thread save or load, from task start until the coroutine sees
        /// it complete.
        /// </summary>
        [SerializeField]
        private float _jobThreadTime;

        [SerializeField]
        private float _mainThreadTime;

        /// <summary>
        /// When not empty, DoASaveToFile writes here instead of the active save's path; the
        /// pool-thread save in AsyncThreadSave does not read it.
        /// </summary>
        [SerializeField]
        private string _savePathOverride;

        /// <summary>
        /// Known saves, kept sorted newest LastSaved first, so index 0 is the most recent game.
        /// </summary>
        [SerializeField]
        private List<GameSaveRef> _gameSaveRefs;

        /// <summary>
        /// The game being played. Its GameSave stays null until the full file has been read and
        /// parsed.
        /// </summary>
        [SerializeField]
        private GameSaveRef _activeGameSaveRef;

        private string _persistentDataPath;
        private JsonSerializer _serializer;
        /// <summary>
        /// Non-null while a pool-thread save or load is tracked. Save and load paths check it so
        /// they do not overlap.
        /// </summary>
        private Coroutine _threadTrackingCoroutine;
        /// <summary>
        /// Non-null while AsyncEnterCurrentLevel runs; KickoffEnterCurrentLevel throws if a second
        /// entry is requested.
        /// </summary>
        private Coroutine _enterLevelCoroutine;
        /// <summary>
        /// Set when the pool-thread load cannot read or parse the file; AsyncEnterCurrentLevel
        /// polls it.
        /// </summary>
        private bool _threadError;
        /// <summary>
        /// Task of the latest pool-thread save, kept so WaitForThreadSave can block until its write
        /// ends.
        /// </summary>
        private IAsyncResult _threadSaveResult;

        /// <summary>
        /// Delegate definition for AsyncLoadFromFile
        /// </summary>
        /// <param name="path"> Path to the file to load</param>
        /// <returns> The json string loaded </returns>
        private delegate string AsyncLoadFromFile(string path);
        
        /// <summary>
        /// One save slot: its file path, the light ThinGameSave, and the full GameSave once it is
        /// loaded. Serializable so the lists of these appear in the inspector.
        /// </summary>
        [Serializable]
        public class GameSaveRef
        {
            public string SavePath;
            public ThinGameSave ThinGameSave;
            public GameSave GameSave;
        }

        /// <summary>
        /// Receive this Signal to autosave
        /// </summary>
        public class AutosaveSignal : InternalSignal
        {
        }

        /// <summary>
        /// Receive this Signal to unload current game, will save before unload
        /// </summary>
        public class UnloadSignal : InternalSignal
        {
        }

        /// <summary>
        /// Receive this Signal to purge save file and unload current game
        /// </summary>
        public class PurgeSignal : InternalSignal
        {
        }

        /// <summary>
        /// related to current game, Issue with save. Unloads bad save and old reference array.
        /// </summary>
        public class ErrorSignal : InternalSignal
        {
        }

        /// <summary>
        /// Access is the GameSave refs that serialization has loaded
        /// </summary>
        public List<GameSaveRef> GameSaveRefs
        {
            get { return _gameSaveRefs; }
        }

        /// <summary>
        /// Callback that should be assigned when entering another level. If not defined load will complete through LoadCurrentLevelEntities.
        /// </summary>
        public Action<GameObject> OnGeoLoaded { get; set; }

        /// <summary>
        /// Callback that gets triggered after level geo and entities have been loaded in.
        /// </summary>
        public Action OnEntitiesLoaded { get; set; }

        /// <summary>
        /// Accesses active game save level settings
        /// </summary>
        public LevelSettings CurrentLevelSettings
        {
            get { return GameSaveActive ? _activeGameSaveRef.GameSave.CurrentLevelSettings : null; }
        }

        /// <summary>
        /// Accesses active game save level seed
        /// </summary>
        public int CurrentLevelSeed
        {
            get { return GameSaveActive ? _activeGameSaveRef.GameSave.CurrentLevelSeed : 0; }
        }

        /// <summary>
        /// returns true if there is a game save loaded
        /// </summary>
        public bool GameSaveActive
        {
            // Tests the GameSave through its conversion to bool rather than a plain null
            // comparison.
            get { return _activeGameSaveRef != null && _activeGameSaveRef.GameSave; }
        }

        public string CurrentGameName
        {
            get { return GameSaveActive ? _activeGameSaveRef.GameSave.GameName : string.Empty; }
        }

        /// <summary>
        /// accesses current game save seed
        /// </summary>
        public int CurrentGameSeed
        {
            get { return GameSaveActive ? _activeGameSaveRef.GameSave.Seed : 0; }
        }

        /// <summary>
        /// Sorts newest first: y is compared to x, so a later LastSaved comes earlier in the list.
        /// </summary>
        private readonly Comparison<GameSaveRef> _lastSavedComparison = (x, y) =>
            y.ThinGameSave.LastSaved.CompareTo(x.ThinGameSave.LastSaved);

        private void Awake()
        {
            // Cached once for building and scanning save paths.
            _persistentDataPath = Application.persistentDataPath;
            // Keeps a list already deserialized into the field and creates one only when none
            // exists.
            if (_gameSaveRefs == null)
            {
                _gameSaveRefs = new List<GameSaveRef>();
            }
        }

        private void Start()
        {
            // Only the top folder is searched, and each match is checked below before it is
            // listed.
            string[] saves = Directory.GetFiles(_persistentDataPath, SAVE_PATTERN, SearchOption.TopDirectoryOnly);
            for (int i = 0; i < saves.Length; ++i)
            {
                // Strips the folder, prefix, extension and any leftover separator, leaving only
                // the number; e.g. .../nullpt03.nps becomes 03.
                string saveName = saves[i].Replace(_persistentDataPath, string.Empty)
                                          .Replace(SAVE_NAME, string.Empty)
                                          .Replace(SAVE_EXT, string.Empty)
                                          .Trim('/', '\\');
                uint isSaveName;
                // Files whose middle part is not an unsigned number, such as nullptA.nps or
                // nullpt-1.nps, are skipped.
                if (!uint.TryParse(saveName, out isSaveName))
                {
                    continue;
                }

                ThinGameSave save;
                try
                {
                    // Reads the file as a ThinGameSave and leaves the GameSave field empty. A read
                    // or parse error only logs a warning and skips the file.
                    save = LoadFileInto<ThinGameSave>(saves[i]);
                }
                catch (Exception e)
                {
                    Log.Warning(this, "Unable to read game save file {0}: {1}", saves[i], e.Message);
                    continue;
                }

                if (save == null)
                {
                    continue;
                }

                _gameSaveRefs.Add(new GameSaveRef
                                  {
                                      SavePath = saves[i],
                                      ThinGameSave = save
                                  });
            }
            // Newest first, which Continue relies on.
            _gameSaveRefs.Sort(_lastSavedComparison);
        }

        private void OnEnable()
        {
            _serializer = new JsonSerializer(null, true);
            SignalDispatcher.AddListener<AutosaveSignal>(OnAutosaveSignal);
            SignalDispatcher.AddListener<UnloadSignal>(OnUnloadSignal);
            SignalDispatcher.AddListener<PurgeSignal>(OnPurgeSignal);
            StartCoroutine(AutosaveTimer());
        }

        private void OnDisable()
        {
            SignalDispatcher.RemoveListener<AutosaveSignal>(OnAutosaveSignal);
            SignalDispatcher.RemoveListener<UnloadSignal>(OnUnloadSignal);
            SignalDispatcher.RemoveListener<PurgeSignal>(OnPurgeSignal);
        }

        private void OnApplicationQuit()
        {
            EmergencySave();
        }

        private void OnApplicationPause()
        {
            EmergencySave();
        }

        /// <summary>
        /// Starts a new game given a name and seed. GameSave, save path, and thin game save are created for it.
        /// </summary>
        public void StartNewGame(string gameName, int seed)
        {
            GameSave newGameSave = GameSave.CreateBlankGameSave(gameName, seed, _initialLevelSettings);
            int attempts = 0;
            string savePath;

            // Tries nullpt00, nullpt01 and so on until a number has no existing file or the
            // attempt limit is hit.
            do
            {
                savePath = Path.Combine(_persistentDataPath, SAVE_NAME + attempts.ToString("D2") + SAVE_EXT);
                ++attempts;
            } while (File.Exists(savePath) && attempts < MAX_SAVE_ATTEMPTS);

            if (attempts == MAX_SAVE_ATTEMPTS)
            {
                throw new NullpointSerializationException(this, "Exceeded max attempts finding a unique save file.");
            }

            // No file is written yet; the new GameSave exists only in memory until its first save.
            var gameSaveRef = new GameSaveRef
                              {
                                  GameSave = newGameSave,
                                  SavePath = savePath,
                                  ThinGameSave = new ThinGameSave(newGameSave)
                              };

            _gameSaveRefs.Add(gameSaveRef);

            // The new entry's place depends on the LastSaved value CreateBlankGameSave gave it.
            _gameSaveRefs.Sort(_lastSavedComparison);

            StartGame(gameSaveRef);
        }

        public bool CanContinue()
        {
            // True when at least one save was found or created; it does not check that the file
            // still loads.
            return _gameSaveRefs.Count > 0;
        }

        public void Continue()
        {
            // Index 0 is the newest save because the list is kept sorted by LastSaved descending.
            StartExistingGame(0);
        }

        /// <summary>
        /// Starts an existing save, unloads the one in memory if there is one
        /// </summary>
        /// <param name="index">index into the game save ref array</param>
        public void StartExistingGame(int index)
        {
            // An index at or past the end is ignored. StartGame only replaces the active
            // reference; nothing here saves or unloads the previous game.
            if (_gameSaveRefs != null && index < _gameSaveRefs.Count)
            {
                StartGame(_gameSaveRefs[index]);
            }
        }

        public int RequestUnusedLevelIndex()
        {
            // Throws NullpointSerializationException when no game is loaded.
            RequireGameSaveActive("Cannot Request Unused Level Index without an active GameSave");

            return _activeGameSaveRef.GameSave.RequestUnusedLevelIndex();
        }

        /// <summary>
        /// Order matters. First the background write must finish before the in-memory GameSave
        /// changes again. Then the current level is serialized while CurrentLevel still points at
        /// it. Only then does GameSave.EnterLevel switch to levelNumber.
        /// </summary>
        public void EnterLevel(int levelNumber, LevelSettings settingsFromIEO)
        {
            WaitForThreadSave();
            DoASaveToMemory();
            _activeGameSaveRef.GameSave.EnterLevel(levelNumber, settingsFromIEO);
            KickoffEnterCurrentLevel();
        }

        [DebugConsole.CommandDescription("Loads the most recent ship scene.")]
        public void ReturnToLastSuperStructureLevel()
        {
            // Same order as EnterLevel, with _initialSuperStructureLevelSettings passed to the
            // GameSave for the target level.
            WaitForThreadSave();
            DoASaveToMemory();
            _activeGameSaveRef.GameSave.EnterLastSuperStructureLevel(_initialSuperStructureLevelSettings);
            KickoffEnterCurrentLevel();
        }

        /// <summary>
        /// First step of rebuilding the current level from the active GameSave; needs a
        /// SerializationManager instance in the scene.
        /// </summary>
        public void LoadCurrentLevelGeo()
        {
            SerializationManager manager = SerializationManager.Instance;
            if (!manager)
            {
                throw new NullpointSerializationException(this, "No SerializationManager present to finish thread load");
            }

            GameSave loadedSave = _activeGameSaveRef.GameSave;
            GameObject loadedGeo = loadedSave.DeserializeLevelGeo(manager, loadedSave.CurrentLevel);
            // Measures from _startTime and _jsonTime as last written. After a pool-thread load
            // these are the parse start and the parse duration; e.g. start 10.0, parse 0.3 and now
            // 11.0 give 0.7.
            _levelGeoTime = Time.realtimeSinceStartup - _jsonTime - _startTime;
            // When a listener is set, entities are not loaded here, so the listener has to go on
            // to LoadCurrentLevelEntities; without one, entities load at once.
            if (OnGeoLoaded != null)
            {
                OnGeoLoaded(loadedGeo);
            }
            else
            {
                //Finish Load
                LoadCurrentLevelEntities();
            }
        }

        public void LoadCurrentLevelEntities()
        {
            SerializationManager manager = SerializationManager.Instance;
            if (!manager)
            {
                throw new NullpointSerializationException(this, "No SerializationManager present to finish load");
            }

            GameSave loadedSave = _activeGameSaveRef.GameSave;

            // The crew is rebuilt before the level's entities, each timed from the same
            // _startTime.
            _startTime = Time.realtimeSinceStartup;
            loadedSave.DeserializeCrew(manager);
            _crewTime = Time.realtimeSinceStartup - _startTime;
            loadedSave.DeserializeLevelEntities(manager, loadedSave.CurrentLevel);
            _levelEntitiesTime = Time.realtimeSinceStartup - _crewTime - _startTime;
            // Main-thread total for the load: crew and entities since _startTime, plus the earlier
            // geometry time.
            _mainThreadTime = Time.realtimeSinceStartup - _startTime + _levelGeoTime;
            if (OnEntitiesLoaded != null)
            {
                OnEntitiesLoaded();
            }
        }

        /// <summary>
        /// Attempts to load the crew save into a freshly loaded level
        /// </summary>
        public bool LoadCrewIntoNewLevel()
        {
            // Returns false without touching the scene when no game is loaded or it holds no crew
            // saves.
            if (!GameSaveActive || !SgArray.IsIndexInBounds(_activeGameSaveRef.GameSave.CrewSaves, 0))
            {
                return false;
            }

            SerializationManager manager = SerializationManager.Instance;
            if (!manager)
            {
                throw new NullpointSerializationException(this, "No SerializationManager present to finish load");
            }

            _activeGameSaveRef.GameSave.DeserializeCrew(manager);

            return true;
        }

        /// <summary>
        /// Deletes a save and the reference to it. If it's the current it begins by unloading current
        /// </summary>
        /// <param name="index">index into game save ref array</param>
        public void DeleteExitingGame(int index)
        {
            // If the deleted save is active, only the reference is dropped. The GameSave is not
            // written, and the list entry and file are removed either way.
            GameSaveRef saveRef = _gameSaveRefs[index];
            if (_activeGameSaveRef == saveRef)
            {
                _activeGameSaveRef = null;
            }

            _gameSaveRefs.RemoveAt(index);
            File.Delete(saveRef.SavePath);
        }

        public bool IsLevelComplete(int index)
        {
            RequireGameSaveActive("Can't check IsLevelComplete without GaveSave active.");

            GameSave gameSave = _activeGameSaveRef.GameSave;
            // An out-of-range index reports false instead of throwing.
            return SgArray.IsIndexInBounds(gameSave.LevelSaves, index) && gameSave.LevelSaves[index].Complete;
        }

        /// <summary>
        /// Sets LevelComplete in current GameSave to true on current level
        /// </summary>
        public void CompleteCurrentLevel()
        {
            RequireGameSaveActive("Can't CompleteCurrentLevel without GaveSave active.");

            GameSave gameSave = _activeGameSaveRef.GameSave;
            // Indexes LevelSaves directly with CurrentLevel, so an entry must exist for the
            // current level.
            gameSave.LevelSaves[gameSave.CurrentLevel].Complete = true;
        }

        /// <summary>
        /// Used to force a level data into the serialization system for level testing
        /// </summary>
        public void SetupTesterBootstrapSave(string assetPath, string flowToken)
        {
            // The scene's GameManager supplies the tileset, game and generator types for the
            // settings.
            if (!GameManager.current)
            {
                Log.Error(this, "GameManager not found for this scene, TesterBootstrap is not valid.");
                return;
            }

            // Asset folder path plus assetPath plus .json. It also becomes the SavePath, so a
            // later DoASaveToFile writes back to this file unless _savePathOverride is set.
            string save = AssetDirectoryUtility.GetFullPath(string.Empty) + assetPath + ".json";

            GameSave gameSave = null;
            SceneEntity sceneEntity = GameManager.current.SceneEntity;
            LevelSettings settings =
                new LevelSettings(sceneEntity.tilesetType, sceneEntity.gameType, sceneEntity.generatorType)
                {
                    FlowToken = flowToken
                };
            // Dungen levels always start from a blank save; other generators try the JSON file
            // first.
            bool couldntFindOrLoad = settings.generatorType == GeneratorType.Dungen;
            
            if (!couldntFindOrLoad)
            {
                try
                {
                    gameSave = LoadFileInto<GameSave>(save);
                }
                catch (Exception)
                {
                    // Any load error, including a missing file, falls back to a blank save.
                    couldntFindOrLoad = true;
                }
            }

            if (couldntFindOrLoad)
            {
                gameSave = GameSave.CreateBlankGameSave("TesterBootstrap", 1, settings);
                
            }
            else
            {
                // A loaded save is switched to level 0 with the scene's settings.
                gameSave.EnterLevel(0, settings);
            }
            
            var gameSaveRef = new GameSaveRef
                              {
                                  GameSave = gameSave,
                                  SavePath = save,
                                  ThinGameSave = new ThinGameSave(gameSave)
                              };

            _gameSaveRefs.Add(gameSaveRef);
            _gameSaveRefs.Sort(_lastSavedComparison);

            // Made active directly, without KickoffEnterCurrentLevel, so no state machine trigger
            // is sent.
            _activeGameSaveRef = gameSaveRef;
        }

        

        private void WaitForThreadSave()
        {
            // Copied to a local so the completion check and the wait use the same task.
            IAsyncResult result = _threadSaveResult;
            if (result != null && !result.IsCompleted)
            {
                // Blocks the calling thread until the write ends.
                result.AsyncWaitHandle.WaitOne();
            }
        }

        private void RequireGameSaveActive(string exceptionMessage)
        {
            if (!GameSaveActive)
            {
                throw new NullpointSerializationException(this, exceptionMessage);
            }
        }

        private void StartGame(GameSaveRef gameSaveRef)
        {
            _activeGameSaveRef = gameSaveRef;
            KickoffEnterCurrentLevel();
        }

        /// <summary>
        /// find note of EnterLevel
        /// </summary>
        private void KickoffEnterCurrentLevel()
        {
            if (_enterLevelCoroutine != null)
            {
                throw new NullpointSerializationException(this, "EnterLevel called while EnterLevel is in progress.");
            }

            // The coroutine clears _enterLevelCoroutine when it ends, which allows the next entry.
            _enterLevelCoroutine = StartCoroutine(AsyncEnterCurrentLevel());
        }

        private IEnumerator AsyncEnterCurrentLevel()
        {
            _threadError = false;
            // An entry found by Start has only its ThinGameSave. The full file is read on a pool
            // thread, and the coroutine waits each frame until it is parsed or the load fails.
            if (!_activeGameSaveRef.GameSave)
            {
                ThreadLoad();
                while (!_activeGameSaveRef.GameSave && !_threadError)
                {
                    yield return null;
                }
            }

            // On failure the entry is removed from the list but its file stays on disk.
            // ErrorSignal tells listeners the game was dropped.
            if (_threadError)
            {
                Log.Error(this, "Unable to load game save file {0}. Aborting load.", _activeGameSaveRef.SavePath);
                _gameSaveRefs.Remove(_activeGameSaveRef);
                _activeGameSaveRef = null;
                _gameSaveRefs.Sort(_lastSavedComparison);
                SignalDispatcher.Broadcast<ErrorSignal>(this, null);
            }
            else
            {
                // The only hand-off on success; no level content is built in this coroutine.
                NullpointApp.App.GameStateMachine.SetTrigger(_activeGameSaveRef.GameSave.CurrentLevelSettings);  
            }

            // Cleared on both paths so a new entry can start.
            _enterLevelCoroutine = null;
        }

        private void UnloadCurrentGame()
        {
            RequireGameSaveActive("Can't unload without GameSave active.");

            // The thin entry is refreshed from the full save, e.g. its new LastSaved, before the
            // full data is dropped, so the list stays current.
            if (_activeGameSaveRef.ThinGameSave == null)
            {
                _activeGameSaveRef.ThinGameSave = new ThinGameSave(_activeGameSaveRef.GameSave);
            }
            else
            {
                _activeGameSaveRef.ThinGameSave.SetFromGameSave(_activeGameSaveRef.GameSave);
            }

            // With GameSave cleared, the next StartGame reads the file from disk again.
            _activeGameSaveRef.GameSave = null;
            _activeGameSaveRef = null;

            // Re-sorted because LastSaved may have changed.
            _gameSaveRefs.Sort(_lastSavedComparison);
        }

        [DebugConsole.CommandDescription("Follow the EmergencySave flow to save current GameSave to disk. (Main Thread Blocking)")]
        private void EmergencySave()
        {
            // Returns when no game is loaded or the level generator has not finished loading, so a
            // level still being generated is not written over the save.
            if (!GameSaveActive)
            {
                return;
            }

            if (!LevelDirector.Instance.levelGenerator || !LevelDirector.Instance.levelGenerator.IsLoaded)
            {
                return;
            }

            // Writes synchronously, so this returns only after the file is written, unless
            // DoASaveToFile refuses because a pool-thread save or load is running.
            DoASaveToFile();
        }

        /// <summary>
        /// Performs DoAThreadSaveToFile if no conditions kick back
        /// </summary>
        private void Autosave()
        {
            // Each guard returns quietly. Autosave needs a loaded game, a scene GameManager with a
            // loaded generator, at least one crew member, and no save or load already in flight.
            if (!GameSaveActive)
            {
                return;
            }

            if (!GameManager.current)
            {
                return;
            }

            if (!GameManager.current.Generator || !GameManager.current.Generator.IsLoaded)
            {
                return;
            }

            if (!CrewManager.current || CrewManager.current.CrewSize < 1)
            {
                return;
            }

            if (_threadTrackingCoroutine != null)
            {
                return;
            }

            DoAThreadSaveToFile();
        }

        [ContextMenu("Do a Save")]
        [DebugConsole.CommandDescription("Saves current GameSave to disk. (Main Thread Blocking)")]
        private void DoASaveToFile()
        {
            // Refuses while a pool-thread save or load is running; it only logs and returns.
            if (_threadTrackingCoroutine != null)
            {
                Log.Error(this, "Can't have multiple save/load threads going at once");
                return;
            }

            // Captures level and crew into the GameSave before it is written.
            DoASaveToMemory();

            string savePath = _activeGameSaveRef.SavePath;
            if (!string.IsNullOrEmpty(_savePathOverride))
            {
                savePath = _savePathOverride;
            }

            SaveToFile(_activeGameSaveRef.GameSave, savePath);
            // DoASaveToMemory left _startTime, _levelEntitiesTime and _crewTime set, so this
            // leaves just the SaveToFile duration; e.g. start 5.0, entities 0.1, crew 0.05 and now
            // 5.4 give 0.25.
            _jsonTime = Time.realtimeSinceStartup - _crewTime - _levelEntitiesTime - _startTime;
            // No pool thread was used on this path.
            _jobThreadTime = 0f;
            _mainThreadTime = Time.realtimeSinceStartup - _startTime;
        }

        [DebugConsole.CommandDescription("Saves current GameSave to memory.")]
        private void DoASaveToMemory()
        {
            // Writes into the GameSave only; nothing touches disk here.
            GameSave gameSave = _activeGameSaveRef.GameSave;
            _startTime = Time.realtimeSinceStartup;
            // Serializes into the CurrentLevel slot, which is why EnterLevel calls this before
            // switching levels.
            gameSave.SerializeCurrentLevel(gameSave.CurrentLevel);
            _levelEntitiesTime = Time.realtimeSinceStartup - _startTime;
            gameSave.SerializeCrew();
            // Crew time is measured after the level time, so both are subtracted from the elapsed
            // total.
            _crewTime = Time.realtimeSinceStartup - _levelEntitiesTime - _startTime;
            // UTC timestamp used to order saves newest first.
            gameSave.LastSaved = DateTime.UtcNow;
        }

        /// <summary>
        /// Saves current GameSave to disk.
        /// - Does essential serialization (level & crew) on main thread (waits ~ 0.2 seconds at most)
        /// - Offloads json string generation and disk write onto job threads (~ 0.5 seconds)
        /// </summary>
        [DebugConsole.CommandDescription("Saves current GameSave to disk partially async. (Offloads json & write to job thread)")]
        private void DoAThreadSaveToFile()
        {
            if (_threadTrackingCoroutine != null)
            {
                Log.Error(this, "Can't have multiple save/load threads going at once");
                return;
            }

            // Level and crew capture run here on the calling thread, the same steps as
            // DoASaveToMemory. Only the stream serialization and disk write move to the task.
            GameSave gameSave = _activeGameSaveRef.GameSave;
            _startTime = Time.realtimeSinceStartup;
            gameSave.SerializeCurrentLevel(gameSave.CurrentLevel);
            _levelEntitiesTime = Time.realtimeSinceStartup - _startTime;
            gameSave.SerializeCrew();
            _crewTime = Time.realtimeSinceStartup - _levelEntitiesTime - _startTime;
            gameSave.LastSaved = DateTime.UtcNow;

            // AsyncThreadSave starts the task and clears _threadTrackingCoroutine once it
            // completes.
            _threadTrackingCoroutine = StartCoroutine(AsyncThreadSave());

            // Covers only the capture; the write goes on after this returns.
            _mainThreadTime = Time.realtimeSinceStartup - _startTime;
        }

        /// <summary>
        /// Loads a json file synchronously into the given type
        /// </summary>
        private T LoadFileInto<T>(string savePath)
        {
            // Overwrites _startTime and _jsonTime, so calls from Start also reset these shared
            // timing fields.
            _startTime = Time.realtimeSinceStartup;

            T save;
            // Opened read-only; a missing file or a parse error throws to the caller.
            using (FileStream jsonFile = new FileStream(savePath, FileMode.Open, FileAccess.Read))
            {
                save = _serializer.DeserializeObjectStream<T>(jsonFile);
            }

            _jsonTime = Time.realtimeSinceStartup - _startTime;
            return save;
        }

        private IEnumerator AsyncThreadSave()
        {
            float threadStartTime = Time.realtimeSinceStartup;
            AsyncSaveToFile caller = SaveToFile;
            // Runs SaveToFile on a thread-pool thread; the task's result is never read, so an
            // exception there is not passed on here.
            GameSave save = _activeGameSaveRef.GameSave;
            // The GameSave and path are read into locals before the task starts, so a later change
            // of _activeGameSaveRef does not change what this task writes.
            string savePath = _activeGameSaveRef.SavePath;
            IAsyncResult result = System.Threading.Tasks.Task.Run(() => caller(save, savePath));
            // Published for WaitForThreadSave.
            _threadSaveResult = result;
            if (!result.CompletedSynchronously)
            {
                bool sentWarning = false;
                // Polls once per frame. After 5 seconds a single warning is logged, but the wait
                // goes on.
                while (!result.IsCompleted)
                {
                    if (Time.realtimeSinceStartup - threadStartTime > 5d && !sentWarning)
                    {
                        sentWarning = true;
                        Log.Warning(this, "AsyncThreadSave taking over 5 seconds. May have crashed");
                    }

                    yield return null;
                }
            }

            _jobThreadTime = Time.realtimeSinceStartup - threadStartTime;
            // On this path the JSON time is the whole pool-thread time, since JSON building and
            // the write are not timed apart.
            _jsonTime = _jobThreadTime;
            // Frees the save/load slot for the next save or load.
            _threadTrackingCoroutine = null;
        }


        /// <summary>
        /// async save -> save should not be referenced after this call during frame update/physics
        /// </summary>
        private delegate void AsyncSaveToFile(GameSave save, string path);

        private void SaveToFile(GameSave save, string path)
        {
            // FileMode.Create replaces any existing file at path. This runs on a pool thread from
            // AsyncThreadSave and on the calling thread from DoASaveToFile, both using
            // _serializer.
            using (FileStream jsonFile = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                _serializer.SerializeObjectStream(jsonFile, save, true);
            }
        }

        private void ThreadLoad()
        {
            if (_threadTrackingCoroutine != null)
            {
                Log.Error(this, "Can't have multiple save/load threads going at once");
                return;
            }

            _threadError = false;
            // The coroutine reads the file on a pool thread and parses it back on the main thread.
            _threadTrackingCoroutine = StartCoroutine(AsyncThreadLoad());
        }

        /// <summary>
        /// Called from AsyncThreadLoad on the main thread; JSON parsing happens here, not on the
        /// pool thread.
        /// </summary>
        private void OnThreadLoadFinished(string jsonSave)
        {
            _startTime = Time.realtimeSinceStartup;
            try
            {
                // On success GameSave becomes non-null, which ends the wait loop in
                // AsyncEnterCurrentLevel.
                _activeGameSaveRef.GameSave = _serializer.DeserializeObject<GameSave>(jsonSave);
            }
            catch (Exception e)
            {
                Log.Error(this, "Exception parsing game save {0}", e.Message);
                // Makes AsyncEnterCurrentLevel abort and drop this entry.
                _threadError = true;
            }

            _jsonTime = Time.realtimeSinceStartup - _startTime;
        }

        private IEnumerator AsyncThreadLoad()
        {
            float threadStartTime = Time.realtimeSinceStartup;
            AsyncLoadFromFile caller = LoadFromFile;
            // Path captured before the task starts.
            string savePath = _activeGameSaveRef.SavePath;
            var task = System.Threading.Tasks.Task.Run(() => caller(savePath));
            IAsyncResult result = task;
            if (!result.CompletedSynchronously)
            {
                bool sentWarning = false;
                while (!result.IsCompleted)
                {
                    if (Time.realtimeSinceStartup - threadStartTime > 5d && !sentWarning)
                    {
                        sentWarning = true;
                        Log.Warning(this, "AsyncThreadLoad taking over 5 seconds. May have crashed");
                    }

                    yield return null;
                }
            }

            _jobThreadTime = Time.realtimeSinceStartup - threadStartTime;
            // Cleared before reading the result so that a new save or load may start even if
            // reading it fails.
            _threadTrackingCoroutine = null;

            // Does not block, since the loop above waited for completion. LoadFromFile returns
            // null on a read error, so null or an empty file counts as a failure.
            string invokeResult = task.Result;
            if (string.IsNullOrEmpty(invokeResult))
            {
                _threadError = true;
            }
            else
            {
                OnThreadLoadFinished(invokeResult);
            }
        }

        /// <summary>
        /// Static, and catches every exception and returns null, so the pool-thread task finishes
        /// without throwing.
        /// </summary>
        private static string LoadFromFile(string savePath)
        {
            try
            {
                return File.ReadAllText(savePath);
            }
            catch (Exception e)
            {
                Log.Error("Exception in LoadFromFile {0}", e.Message);
                return null;
            }
        }

        /// <summary>
        /// autosave while game is active
        /// </summary>
        private IEnumerator AutosaveTimer()
        {
            // Started from OnEnable and loops without end. Each tick checks the level generator
            // through LevelDirector before Autosave applies its own checks.
            while (true)
            {
                yield return new WaitForSeconds(_autosaveTimer);
                if (GameSaveActive && LevelDirector.Instance.levelGenerator &&
                    LevelDirector.Instance.levelGenerator.IsLoaded && _threadTrackingCoroutine == null)
                {
                    Autosave();
                }
            }
            // ReSharper disable once IteratorNeverReturns
        }

        /// <summary>
        /// Enters a level given the index. Only enters levels that already have a save.
        /// </summary>
        /// <param name="levelNumber"> the level to enter </param>
        [DebugConsole.CommandDescription("Enters a previously saved level by index.")]
        [Conditional("DEBUG")]
        private void DebugEnterLevel(int levelNumber)
        {
            if (!GameSaveActive)
            {
                Log.Warning(this, "Can't DebugEnterLevel {0} without an active GameSave.", levelNumber);
                return;
            }

            // Only levels that already have a LevelSave entry, tested through its conversion to
            // bool, can be entered; settings are passed as null.
            if (!SgArray.IsIndexInBounds(_activeGameSaveRef.GameSave.LevelSaves, levelNumber) || !_activeGameSaveRef.GameSave.LevelSaves[levelNumber])
            {
                Log.Warning(this, "Can't DebugEnterLevel {0} without an existing LevelSave for it.", levelNumber );
                return;
            }

            EnterLevel(levelNumber, null);
        }


        /// <summary>
        /// With Conditional("DEBUG"), calls from other code are left out of builds where DEBUG is
        /// not defined.
        /// </summary>
        [Conditional("DEBUG")]
        [DebugConsole.CommandDescription("Purge all GameSave files from disk.")]
        private void PurgeSaves()
        {
            // Deletes files on disk only; _gameSaveRefs and the active game are left as they are.
            string[] saves = Directory.GetFiles(_persistentDataPath, SAVE_PATTERN, SearchOption.TopDirectoryOnly);
            for (int i = 0; i < saves.Length; ++i)
            {
                File.Delete(saves[i]);
            }
        }

        private void OnAutosaveSignal(object sender, SignalArgument args)
        {
            if (!GameSaveActive)
            {
                return;
            }

            // Autosave repeats the GameSaveActive check along with its other guards.
            Autosave();
        }

        private void OnUnloadSignal(object sender, SignalArgument args)
        {
            if (!GameSaveActive)
            {
                return;
            }

            // The file is written on the calling thread before the GameSave is dropped.
            DoASaveToFile();
            UnloadCurrentGame();
        }

        private void OnPurgeSignal(object sender, SignalArgument args)
        {
            if (!GameSaveActive)
            {
                return;
            }

            // The entry leaves the list and its file is deleted first. UnloadCurrentGame then
            // still refreshes the detached entry's thin save.
            _gameSaveRefs.Remove(_activeGameSaveRef);
            File.Delete(_activeGameSaveRef.SavePath);
            UnloadCurrentGame();
        }
    }
}
