using System;
using System.Collections;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Scenes;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Core
{
    /// <summary>
    /// Loads the scenes the loading states ask for (App.Load). A level is complete only once the
    /// LevelGenerator that registers itself through SetLevelGenerator has finished; a scene-entity
    /// load (menus) is complete when its scene is.
    /// </summary>
    public class LoadManager : MonoBehaviour
    {
        #region Static Fields

        private static readonly Notify Log = NotifyManager.GetInstance<LoadManager>();

        #endregion
        #region Instance Fields

        private LevelGenerator _levelGenerator;

        #endregion
        #region Events

        /// <summary>
        /// Raised once per request. The handlers are dropped when it is raised, because each
        /// loading state adds its handler on entering and never removes it.
        /// </summary>
        public event Action LoadComplete;

        #endregion
        #region Instance Methods

        /// <summary>
        /// Loads the scene unless skipSceneLoad (tester runs, whose scene is already there), then
        /// waits for the level generator unless the scene is a scene entity.
        /// </summary>
        public void RequestLoad(Scene scene, bool skipSceneLoad, bool isSceneEntity)
        {
            StartCoroutine(LoadRoutine(scene, skipSceneLoad, isSceneEntity));
        }

        /// <summary>
        /// Called by the generator when it starts, so the load waits for it.
        /// </summary>
        public void SetLevelGenerator(LevelGenerator generator)
        {
            _levelGenerator = generator;
        }

        private IEnumerator LoadRoutine(Scene scene, bool skipSceneLoad, bool isSceneEntity)
        {
            if (!skipSceneLoad)
            {
                Log.Debug(this, "Loading scene {0}", scene);
                // The generator of the scene being left goes with it.
                _levelGenerator = null;
                yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene.SceneID);
            }

            if (!isSceneEntity)
            {
                while (!_levelGenerator || !_levelGenerator.IsLoaded)
                {
                    yield return null;
                }
            }

            Action handlers = LoadComplete;
            LoadComplete = null;
            if (handlers != null)
            {
                handlers();
            }
        }

        #endregion
    }
}
