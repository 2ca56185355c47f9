using System;
using System.Collections;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Core
{
    /// <summary>
    /// Base of the level generators. Generate starts as a coroutine in Start; the subclass builds
    /// the level under _dungeonRoot, runs the steps below in order and sets LevelLoaded last.
    /// </summary>
    public abstract class LevelGenerator : MonoBehaviour
    {
        #region Static Fields

        protected static readonly Notify Log = NotifyManager.GetInstance<LevelGenerator>();

        /// <summary>
        /// Called once when the level is ready (spawn markers, doors, probes, inventories). A field,
        /// not an event: the generator calls it and then sets it to null.
        /// </summary>
        public static Action Initialized;

        #endregion
        #region Instance Fields

        protected float _timeStarted;
        protected float _timeSinceLastProgress;
        protected GameObject _dungeonRoot;
        protected Bounds _sceneBounds;

        #endregion
        #region Instance Properties

        public bool IsLoaded { get { return LevelLoaded; } }

        protected bool LevelLoaded { get; set; }

        #endregion
        #region Unity Lifecycle

        private void Start()
        {
            StartCoroutine(Generate());
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Marks the level as left, so nothing saves it any more; its objects go with its scene.
        /// </summary>
        public void Clear()
        {
            LevelLoaded = false;
        }

        #endregion
        #region Protected Methods

        protected abstract IEnumerator Generate();

        /// <summary>
        /// Logs the step with the time it and the whole generation have taken so far.
        /// </summary>
        protected void UpdateProgress(float fraction, string label)
        {
            float now = Time.realtimeSinceStartup;
            Log.Debug(this, "{0:P0} {1} (step {2:F2}s, total {3:F2}s)", fraction, label, now - _timeSinceLastProgress, now - _timeStarted);
            _timeSinceLastProgress = now;
        }

        protected void CalculateSceneBounds()
        {
            _sceneBounds = GetColliderBounds(_dungeonRoot);
        }

        protected void FogOfWarInit()
        {
            FogOfWarManager.Instance.Initialize(_sceneBounds);
        }

        protected void MapModeInit()
        {
            GameManager.current.MapModeManager.LevelMapMode.Initialize(_sceneBounds);
        }

        /// <summary>
        /// On SuperStructure levels the ship's map mode is bounded by the ship interior, the
        /// hierarchy of the ShipManager.
        /// </summary>
        protected void ShipBoundsInit()
        {
            if (GameManager.current.IsSuperStructure)
            {
                GameManager.current.MapModeManager.ShipMapMode.Initialize(GetColliderBounds(GameManager.current.ShipManager.gameObject));
            }
        }

        protected void RecastAStar()
        {
            AstarPath.active.astarData.recastGraph.SnapForceBoundsToScene();
        }

        protected void ScanAStar()
        {
            AstarPath.active.Scan();
        }

        protected void InitStaticBatch()
        {
            StaticBatchingUtility.Combine(_dungeonRoot);
        }

        /// <summary>
        /// Focuses the map mode the crew starts in (the ship's on SuperStructure levels), with the
        /// camera on the initial crew marker.
        /// </summary>
        protected void FocusMapModeInit()
        {
            MapModeManager mapModes = GameManager.current.MapModeManager;
            MapMode mapMode = GameManager.current.IsSuperStructure ? mapModes.ShipMapMode : mapModes.LevelMapMode;
            mapMode.SetCameraMarkerPosition(CrewManager.current.GetInitialCrewMarker().position);
            mapModes.Focus(mapMode);
        }

        #endregion
        #region Private Methods

        private static Bounds GetColliderBounds(GameObject root)
        {
            Collider[] colliders = root.GetComponentsInChildren<Collider>();
            Bounds bounds = colliders.Length > 0 ? colliders[0].bounds : new Bounds(root.transform.position, Vector3.zero);
            for (int i = 1; i < colliders.Length; i++)
            {
                bounds.Encapsulate(colliders[i].bounds);
            }
            return bounds;
        }

        #endregion
    }
}
