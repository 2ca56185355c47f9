using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Serialization;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Core
{
    /// <summary>
    /// Rebuilds a level that was saved (its settings carry GeneratorType.SaveGame) from the active
    /// GameSave instead of generating it: the saved tiles, doors and transitions first, then the
    /// same map, fog and A* steps as a generated level, then the crew and the level's entities.
    /// </summary>
    public class SaveGameLevelGenerator : LevelGenerator
    {
        #region Protected Methods

        protected override System.Collections.IEnumerator Generate()
        {
            LevelDirector.Instance.levelGenerator = this;

            _timeStarted = _timeSinceLastProgress = Time.realtimeSinceStartup;
            NullpointApp.App.Load.SetLevelGenerator(this);

            UpdateProgress(0.05f, "Starting Load");
            yield return null;

            // With OnGeoLoaded set, LoadCurrentLevelGeo hands over the rebuilt root instead of
            // loading the entities at once, so they are placed on the scanned level below.
            SaveManager save = NullpointApp.App.Save;
            save.OnGeoLoaded = root => _dungeonRoot = root;
            save.LoadCurrentLevelGeo();
            save.OnGeoLoaded = null;

            UpdateProgress(0.2f, "Level Geo Loaded");
            yield return null;

            UpdateProgress(0.4f, "Refresh Map");
            yield return null;
            LevelDirector.Instance.RefreshMap();

            UpdateProgress(0.5f, "Calculate Scene Bounds");
            yield return null;

            CalculateSceneBounds();
            FogOfWarInit();
            MapModeInit();
            ShipBoundsInit();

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
            UpdateProgress(0.9f, "Load Crew And Entities");
            yield return null;

            // Crew first, then pickups, lost crew and monsters; the saved references between them
            // (and the doorways' connections) are fixed once all exist.
            save.LoadCurrentLevelEntities();

            UpdateProgress(0.95f, "Focus Map Mode");
            yield return null;

            FocusMapModeInit();
            if (Initialized != null)
            {
                Initialized();
            }
            Initialized = null;
            UpdateProgress(1f, "Initialization Calls");
            yield return null;

            GameManager.current.OnLevelGenerateComplete();
            LevelLoaded = true;
        }

        #endregion
    }
}
