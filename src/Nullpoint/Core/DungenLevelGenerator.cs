/*
 * Builds a level through a DunGen RuntimeDungeon as a coroutine. It first sets the seed and
 * dungeon flow from the save manager's level settings and waits for DunGen to report Complete. It
 * then steps through map refresh, scene bounds, fog of war, map mode, the pathfinding scan, static
 * batching, and crew and ship spawning. Each step reports a fraction to UpdateProgress and yields
 * one frame, so the loading screen can redraw between steps. At the end it fires and clears
 * Initialized, notifies GameManager.current and sets LevelLoaded.
 */
using RENNOTIA.Nullpoint.UI;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Core
{
    public class DungenLevelGenerator : LevelGenerator
    {
        #region Public Fields

        /// <summary>
        /// Its inner DungeonGenerator is the one configured by SetupGenerator and then run and
        /// polled by Generate, so this must be assigned before generation starts.
        /// </summary>
        public DunGen.RuntimeDungeon Generator;
        [NullpointPicker(typeof(DunGen.Graph.DungeonFlow), ResourceTypes.DungeonFlow, "Select Dungeon Flow", false)]
        [SerializeField]
        private DunGen.Graph.DungeonFlow[] _flows;
        /// <summary>
        /// This array runs parallel to _flows: the token at index i selects _flows[i], so both
        /// arrays must share order, and _flows must be at least as long as this one.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private string[] _flowTokens;

        #endregion
        #region Protected Methods

        /// <summary>
        /// Progress rises in fixed steps from 0.05 to 1. Each UpdateProgress call is followed by a
        /// yield, so that step's label shows for at least one frame before the work it names runs.
        /// </summary>
        protected override System.Collections.IEnumerator Generate()
        {
            // Registers this generator first, so that LevelDirector.CompleteLevel can later call
            // Clear on it.
            Managers.LevelDirector.Instance.levelGenerator = this;

            _timeStarted = _timeSinceLastProgress = Time.realtimeSinceStartup;
            NullpointApp.App.Load.SetLevelGenerator(this);

            UpdateProgress(0.05f, "Starting Generation");
            yield return null;

            SetupGenerator(Generator.Generator);
            // DunGen may finish over several frames. The loop below polls Status once per frame
            // and only moves on at Complete, so a run that never completes leaves this coroutine
            // waiting.
            Generator.Generator.Generate();

            while (Generator.Generator.Status != DunGen.GenerationStatus.Complete)
            {
                yield return null;
            }

            _dungeonRoot = Generator.Generator.Root;

            UpdateProgress(0.2f, "Generation Complete");
            yield return null;

            UpdateProgress(0.4f, "Refresh Map");
            yield return null;
            Managers.LevelDirector.Instance.RefreshMap();

            UpdateProgress(0.5f, "Calculate Scene Bounds");
            yield return null;

            CalculateSceneBounds();
            FogOfWarInit();
            MapModeInit();
            ShipBoundsInit();

            // The pathfinding steps below need an active AstarPath. Throwing here ends the
            // coroutine before the scan, batching and spawn steps, and LevelLoaded is never set.
            if (AstarPath.active == null)
            {
                throw new System.Exception("No AstarPath component hooked up to the Level Generator.");
            }
            UpdateProgress(0.6f, "AStar Snap Force Bounds To Scene");
            yield return null;

            RecastAStar();
            UpdateProgress(0.7f, "AStar Scan");
            yield return null;

            ScanAStar();
            UpdateProgress(0.8f, "Static Batching");
            yield return null;

            InitStaticBatch();
            UpdateProgress(0.9f, "Spawn Player Crew");
            yield return null;

            // Crew is placed before the ship check runs; both run after the pathfinding scan and
            // batching have finished.
            CheckSpawnInitalCrew();
            CheckSpawnInitialShip();
            
            UpdateProgress(0.95f, "Focus Map Mode");
            yield return null;

            FocusMapModeInit();
            // Subscribers are invoked once and the event is then nulled, so handlers added for
            // this load are not called again by a later Generate.
            if (Initialized != null)
            {
                Initialized();
            }
            Initialized = null;
            UpdateProgress(1f, "Initialization Calls");
            yield return null;

            // GameManager reacts first, enabling the minimap and then either setting up the
            // initial crew member or unlocking the camera; only after that does LevelLoaded turn
            // true.
            GameManager.current.OnLevelGenerateComplete();
            LevelLoaded = true;
        }

        protected void CheckSpawnInitalCrew()
        {
            // The saved crew and the starting crew never both populate the level: starting crew
            // spawns only when loading crew from the save returns false.
            bool loadedSaveFile = NullpointApp.App.Save.LoadCrewIntoNewLevel();
            // This will be called AFTER the map has been loaded on the save file.
            // Crew must be loaded during that time, however.
            if (!loadedSaveFile)
            {
                Managers.CrewManager.current.SpawnStartingCrew();
            }
        }

        protected void CheckSpawnInitialShip()
        {
            Managers.ShipManager shipManager = GameManager.current.ShipManager;
            // A ship agent is spawned only on SuperStructure levels that have no ShipEntity yet,
            // so an existing ship is not duplicated.
            if (GameManager.current.IsSuperStructure && !shipManager.ShipEntity)
            {
                shipManager.SpawnShipAgent();
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Copies the saved seed, and the flow chosen by the saved FlowToken, onto the generator
        /// before it runs. With no settings or a zero seed it only logs and returns, leaving the
        /// generator's own flow and randomize setting unchanged.
        /// </summary>
        private void SetupGenerator(DunGen.DungeonGenerator generator)
        {
            #region Local Fields

            Serialization.SaveManager save = NullpointApp.App.Save;

            #endregion
            
            Managers.LevelSettings currentLevelSettings = save.CurrentLevelSettings;
            int currentLevelSeed = save.CurrentLevelSeed;

            if (currentLevelSettings == null || currentLevelSeed == 0)
            {
                Log.Warning(this, "Did not configure DungeonGenerator from SaveManager - Settings & Seed not found");
                return;
            }

            // An empty token keeps whatever flow is already assigned on the generator. A null
            // _flowTokens array skips flow selection as well, yet the seed below is still applied.
            if (string.IsNullOrEmpty(currentLevelSettings.FlowToken))
            {
                Log.Warning(this, "Empty FlowToken found, default DungeonFlow will be used");
            }
            else if (_flowTokens != null)
            {
                bool setFlow = false;
                // NOTE: Loop through the flowTokens to see if it's a custom flow.
                for (int i = 0; i < _flowTokens.Length; i++)
                {
                    if (_flowTokens[i] == currentLevelSettings.FlowToken)
                    {
                        generator.DungeonFlow = _flows[i];
                        setFlow = true;
                        break;
                    }
                }

                if (!setFlow)
                {
                    // A token with no match throws, which aborts Generate before DunGen is
                    // started.
                    throw new Serialization.NullpointSerializationException(
                        this,
                        "FlowToken {0} not found in DungenLevelGenerator",
                        currentLevelSettings.FlowToken);
                }
            }
            
            // With randomizing turned off, DunGen uses the saved seed instead of picking its own.
            generator.ShouldRandomizeSeed = false;
            generator.Seed = currentLevelSeed;
        }

        #endregion
    }
}
