/*
 * Scene-level bootstrap component that creates the application object from a Resources prefab and
 * then destroys its own GameObject. Awake only builds the app and checks its state machine when
 * NullpointApp.App reports no existing app, so a scene with a Bootstrap reuses an app that is
 * already there.
 */
using RENNOTIA.Nullpoint.Core;
using UnityEngine;
using RENNOTIA.Nullpoint.Audio;
using RENNOTIA.Core;

namespace RENNOTIA.Nullpoint
{
    public class Bootstrap : MonoBehaviour
    {
        private const string NULLPOINT_APP_PREFAB_PATH = "Prefabs/Core/NullpointApp";

        protected static readonly RENNOTIA.Core.Notify Log = RENNOTIA.Core.NotifyManager.GetInstance<Bootstrap>();

        private void Awake()
        {
            /**
             * Iniitializes INullpointApp... initializes GameState.
             */
            if (!NullpointApp.App)
            {
                InitNullpointApp();
                InitStateMachine();
            }

            // Runs whether or not initialisation happened, so the bootstrap object is always
            // removed after Awake.
            Destroy(gameObject);
        }

        protected virtual GameStateMachine InitStateMachine()
        {
            // Only checks that the app has a state machine; throws instead of returning null when
            // it is missing.
            if (!NullpointApp.App.GameStateMachine)
            {
                throw new System.Exception("Could not locate GameStateMachine in NullpointApp");
            }

            return NullpointApp.App.GameStateMachine;
        }

        /// <summary>
        /// Loads the Nullpoint App and performs a name clean 
        /// </summary>
        private static void InitNullpointApp()
        {
            NullpointApp appPrefab = Resources.Load<NullpointApp>(NULLPOINT_APP_PREFAB_PATH);

            if (!appPrefab)
            {
                // The exception message is just the resource path that failed to load.
                throw new System.Exception(NULLPOINT_APP_PREFAB_PATH);
            }

            NullpointApp app = Instantiate(appPrefab);
            app.gameObject.CleanName();
        }
    }
}
