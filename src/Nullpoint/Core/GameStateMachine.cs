/*
 * Keeps a persistent singleton that drives game flow through an Animator state machine. Code moves
 * between states by setting triggers; these come from the ExitState hash, GameTrigger enum names,
 * level settings, signals or raw hashes. State queries check layer 0's current state by GameState
 * name. A non-empty starting-state override is played in Start and marks the run as a tester flow.
 * The instance is published in OnEnable and cleared in OnDisable, and ship-state toggle signals
 * reach SetTrigger only between AddShipStateToggle and RemoveShipStateToggle.
 */
using System;
using UnityEngine;
using Messenger = RENNOTIA.Messenger;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.UI;
using Nullpoint = RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Entities;

namespace RENNOTIA.Nullpoint.Core
{
    [RequireComponent(typeof(Animator))]
    public sealed class GameStateMachine : MonoBehaviour
    {
        #region Static Fields

        /// <summary>
        /// Hashed once; NextState fires the animator trigger with this name.
        /// </summary>
        static int ExitStateHash = Animator.StringToHash("ExitState");
        private static GameStateMachine _instance;
        private static Notify _log = NotifyManager.GetInstance<GameStateMachine>();

        #endregion
        #region Instance Fields

        [HideInInspector]
        private Animator _animator;
        [SerializeField]
        private string _startingStateOverride = string.Empty;
        
        #endregion
        
        #region Instance Properties

        public bool IsTesterFlow { get { return !string.IsNullOrEmpty(_startingStateOverride); } }
        /// <summary>
        /// Becomes true only when StartingStateOverride is set to a non-empty value through the
        /// setter; CompleteTesterLoad clears it.
        /// </summary>
        public bool SkipSceneLoad { get; private set; }

        public string StartingStateOverride
        {
            get { return _startingStateOverride; }
            set
            {
                _startingStateOverride = value;
                SkipSceneLoad = !string.IsNullOrEmpty(value);
            }
        }

        #endregion

        #region Unity Lifecycle

        private void Awake()
        {
            // Keeps the state machine alive across scene loads, so the singleton and its animator
            // state carry over between levels.
            DontDestroyOnLoad(gameObject);
            _animator = GetComponent<Animator>();
        }

        private void Start()
        {
            if (!string.IsNullOrEmpty(_startingStateOverride))
            {
                // Jumps straight to the named state instead of reaching it through triggers.
                _animator.Play(_startingStateOverride);
            }
        }

        private void OnEnable()
        {
            _instance = this;
        }

        private void OnDisable()
        {
            _instance = null;
        }

        public void RemoveShipStateToggle()
        {
            Messenger.SignalDispatcher.RemoveListener<NullpointInputModule.ShipStateToggleSignal>(OnSetTrigger);
        }

        public void AddShipStateToggle()
        {
            Messenger.SignalDispatcher.AddListener<NullpointInputModule.ShipStateToggleSignal>(OnSetTrigger);
        }

        #endregion

        #region Static Properties

        /// Returns true if and only if there is a singleton GameStateMachine.
        public static bool InstanceExists { get { return _instance != null; } }

        public static GameStateMachine Instance
        {
            get
            {
                if (!InstanceExists)
                {
                    // Callers that may run with no enabled instance should check InstanceExists
                    // first.
                    throw new Exception("There is no static GameStateMachine.  Typically this occurs if you haven't included a TesterBootstrap in your scene.");
                }
                return _instance;
            }
        }

        #endregion
        #region Instance Methods
        
        public void CompleteTesterLoad()
        {
            SkipSceneLoad = false;
        }

        public void NextState()
        {
            SetTrigger(ExitStateHash);
        }

        public void SetTrigger(Nullpoint.Managers.LevelSettings setting)
        {
            // Substrate maps to SubstrateSpawned, and every other game type maps to ShipSpawned.
            SetTrigger(setting.gameType == GameType.Substrate ? GameTrigger.SubstrateSpawned : GameTrigger.ShipSpawned);
        }

        private void OnSetTrigger(object sender, Messenger.SignalArgument args)
        {
            // The signal's Data is unboxed to int and then cast, so the signal must carry the
            // trigger's integer value.
            SetTrigger((GameTrigger)(int)args.Data);
        }

        public void SetTrigger(GameTrigger trigger)
        {
            // The enum member's name is hashed, so it must exactly match an animator trigger
            // parameter.
            SetTrigger(trigger.ToString());
        }

        public void SetTrigger(string stateName)
        {
            SetTrigger(Animator.StringToHash(stateName));
        }

        public void SetTrigger(int hash)
        {
            _animator.SetTrigger(hash);
        }

        public bool IsInState(GameState state)
        {
            // Checks only animator layer 0, comparing its current state with the enum member's
            // name.
            return _animator.GetCurrentAnimatorStateInfo(0).IsName(state.ToString());
        }

        #endregion
    }
}
