using System;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Serialization;
using RENNOTIA.Nullpoint.Utilities;
using UnityEngine;

namespace RENNOTIA.Nullpoint
{
    /// <summary>
    /// The app: made by Bootstrap from its prefab and kept across scene loads. It holds the game's
    /// state machine, save manager and loader, and the error screen that ends the app after an
    /// unhandled exception.
    /// </summary>
    public class NullpointApp : MonoBehaviour
    {
        #region Instance Fields

        [SerializeField]
        private bool _useDemoFlow;

        #endregion
        #region Static Properties

        public static NullpointApp App { get; private set; }

        #endregion
        #region Instance Properties

        public GameStateMachine GameStateMachine { get; private set; }
        public SaveManager Save { get; private set; }
        public LoadManager Load { get; private set; }

        /// <summary>
        /// The demo ends when the crew returns to the ship.
        /// </summary>
        public bool UseDemoFlow { get { return _useDemoFlow; } }

        #endregion
        #region Unity Lifecycle

        private void Awake()
        {
            App = this;
            DontDestroyOnLoad(gameObject);
            GameStateMachine = GetComponentInChildren<GameStateMachine>();
            Save = GetComponentInChildren<SaveManager>();
            Load = GetComponentInChildren<LoadManager>();
        }

        private void OnDestroy()
        {
            if (App == this)
            {
                App = null;
            }
        }

        #endregion
        #region Static Methods

        public static void Quit()
        {
            Application.Quit();
        }

        /// <summary>
        /// Stops the game on the error screen, which runs onAbort from its button.
        /// </summary>
        public static void Abort(Action onAbort, string stackTrace, string condition)
        {
            ErrorScreenManager errorScreen = App.GetComponentInChildren<ErrorScreenManager>(true);
            if (GameManager.current)
            {
                GameManager.current.PauseManager.RequestPause(LockToken.ErrorState);
            }
            if (GameStateMachine.InstanceExists)
            {
                GameStateMachine.Instance.SetTrigger(GameTrigger.GotoErrorState);
            }

            errorScreen.SetError(onAbort.Invoke, stackTrace, condition);
            errorScreen.ShowError();
        }

        #endregion
    }
}
