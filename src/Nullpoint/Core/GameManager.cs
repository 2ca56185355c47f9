/*
 * Scene-level hub reached through the static current, which Awake sets. It keeps only one input
 * controller active at a time, choosing it from InputControllers by InputControllerType. It locks
 * and unlocks the RTS camera's mouse and key components; Awake locks them, and they stay locked
 * until level completion, a lock signal or a direct call changes that. It answers game, generator
 * and tileset type queries from the scene root's SceneEntity. OnLevelGenerateComplete, called when
 * generation ends, either prepares a pre-placed starting crew member or unlocks the camera.
 */
using DebugConsole = RENNOTIA.DebugConsole;
using UnityEngine;
using RENNOTIA.Messenger;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Entities;
using RENNOTIA.Nullpoint.UI;
using RENNOTIA.Nullpoint.GameInput;
using RENNOTIA.Core;

namespace RENNOTIA.Nullpoint.Core
{
    public class GameManager : MonoBehaviour
    {
        #region Static Fields

        /// <summary>
        /// Holds the GameManager that ran Awake most recently; DungenLevelGenerator reaches the
        /// manager through this field.
        /// </summary>
        public static GameManager current;

        #endregion

        #region Static Properties

        /// <summary>
        /// Null until SetInputMode runs and again after ClearInputMode; IsInputReady reports
        /// whether it is set.
        /// </summary>
        public InputController InputController { get; private set; }
        #endregion

        #region Instance Fields

        private static readonly Notify Log = NotifyManager.GetInstance<GameManager>();

        [Header("External Game Object References.")]
        public int TargetFrameRate = 60;
        public GUIPortraitManager PortraitManager;
        public LevelGenerator Generator;
        public Camera MainCam;
        public MenuGUIManager MenuManager;
        public PauseManager PauseManager;
        public GameDebugManager GameDebugManager;

        public MapModeManager MapModeManager;
        public RENNOTIA.Nullpoint.Data.Visualization.SanityVisualizer SanityVisualizer;

        public RtsCamera RTSCamControls;
        public ShipManager ShipManager;

        public SceneHandle SceneHandle;
        /// <summary>
        /// Indexed by InputControllerType cast to int, so the array order must match the enum's
        /// values.
        /// </summary>
        public InputController[] InputControllers; // Set in the inspector.

        private RtsCameraMouse mouseCamControls;
        private RtsCameraKeys keyCamControls;

        #endregion
        #region Instance Properties

        /// <summary>
        /// Null when SceneHandle has no scene root. The type queries below then return their None
        /// values.
        /// </summary>
        public SceneEntity SceneEntity
        {
            get
            {
                if (SceneHandle.HasSceneRoot())
                {
                    return SceneHandle.SceneRoot.Entity;
                }
                return null;
            }
        }

        #endregion

        public bool IsInputReady { get { return (InputController != null); } }

        #region Unity Lifecycle

        private void Awake()
        {
            current = this;

            // Iterates InputControllers, so that array must be assigned before Awake runs. This
            // also leaves InputController null at startup.
            ClearInputMode();

            Application.targetFrameRate = TargetFrameRate;
            if (RTSCamControls != null)
            {
                mouseCamControls = RTSCamControls.GetComponent<RtsCameraMouse>();
                keyCamControls = RTSCamControls.GetComponent<RtsCameraKeys>();
            }

            // Note: Because more and more UI waits on the camera to lock for drag and drop operation otherwise off camera objects were being picked up and put on the map.
            LockCamera();
        }

        private void OnEnable()
        {
            SignalDispatcher.AddListener<UI.NullpointInputModule.LockCameraSignal>(OnToggleCameraLock);
        }

        private void OnDisable()
        {
            SignalDispatcher.RemoveListener<UI.NullpointInputModule.LockCameraSignal>(OnToggleCameraLock);
        }

        #endregion
        #region Instance Methods

        public T GetInputController<T>()
            where T : InputController
        {
            return InputController as T;
        }

        /// <summary>
        /// Deactivates every controller's GameObject and clears InputController, so no input mode
        /// is active afterwards.
        /// </summary>
        public void ClearInputMode()
        {
            for (int i = 0; i < InputControllers.Length; i++)
            {
                InputControllers[i].gameObject.SetActive(false);
            }
            InputController = null;
        }

        public void SetInputMode(InputControllerType inputType)
        {
            ClearInputMode();

            // Example: an enum value of 2 activates InputControllers[2]; a value outside the
            // array's range throws after every controller has already been deactivated.
            InputController = InputControllers[(int)inputType];
            InputController.gameObject.SetActive(true);
        }

        /// <summary>
        /// The camera is unlocked only when there is no initial crew member; the crew path leaves
        /// it locked.
        /// </summary>
        public void OnLevelGenerateComplete()
        {
            Minimap.Instance.enabled = true;

            // Only for use when starting a level backdoor via the main menu.  Cheaty :)
            if (CrewManager.current.initialCrewMember != null)
            {
                // Catch any BackDoor starting method.
                if (TutorialManager.current != null)
                {
                    TutorialManager.current.ActivateTutorials();
                }

                // Get the crew member that's already instantiated.  Set him up (Can be done via a designer now).
                CompoundEntity crewMember = CrewManager.current.initialCrewMember;
                (crewMember.acquisition as Modules.CrewAcquisitionModule).ForceAcquire();

                // Skip the good part of the introduction.
                if (GameStateMachine.Instance.IsTesterFlow)
                {
                    // IsTesterFlow is true when GameStateMachine has a starting-state override.
                    // Setting this animator bool makes the crew member skip the huddle-to-stand.
                    crewMember.animationMod.AgentAnimator.SetBool("SkipHuddleToStand", true);
                }
            }
            else
            {
                UnlockCamera();
            }
        }

        public GameType GetGameType()
        {
            // Unity's implicit bool on SceneEntity is false for both null and destroyed objects,
            // so either case falls back to GameType.None.
            return SceneEntity ? SceneEntity.gameType : GameType.None;
        }

        public bool IsGameType(GameType gameType)
        {
            return GetGameType() == gameType;
        }

        public bool IsSuperStructure { get { return IsGameType(GameType.SuperStructure); } }
        public bool IsSubstrate { get { return IsGameType(GameType.Substrate); } }

        public GeneratorType GetGeneratorType()
        {
            return SceneEntity ? SceneEntity.generatorType : GeneratorType.None;
        }

        public bool IsGeneratorType(GeneratorType generatorType)
        {
            return GetGeneratorType() == generatorType;
        }

        public bool IsDungen { get { return IsGeneratorType(GeneratorType.Dungen); } }
        public bool IsFromDisk { get { return IsGeneratorType(GeneratorType.SaveGame); } }

        public TilesetType GetTilesetType()
        {
            return SceneEntity ? SceneEntity.tilesetType : TilesetType.None;
        }

        public bool IsTilesetType(TilesetType tilesetType)
        {
            return GetTilesetType() == tilesetType;
        }

        /// <summary>
        /// Disables whichever of the two camera components exist; a missing one is simply skipped.
        /// </summary>
        public void LockCamera()
        {
            if (mouseCamControls != null)
            {
                mouseCamControls.enabled = false;
            }
            if (keyCamControls != null)
            {
                keyCamControls.enabled = false;
            }
        }

        public void UnlockCamera()
        {
            if (mouseCamControls != null)
            {
                mouseCamControls.enabled = true;
            }
            if (keyCamControls != null)
            {
                keyCamControls.enabled = true;
            }
        }

        /// <summary>
        /// Handles LockCameraSignal, subscribed in OnEnable and removed in OnDisable; the sender
        /// and argument are ignored.
        /// </summary>
        private void OnToggleCameraLock(object sender, SignalArgument args)
        {
            ToggleCameraLock();
        }

        /// <summary>
        /// Only the mouse component's state is read: if it is active and enabled the camera is
        /// locked, otherwise it is unlocked. With no mouse component nothing happens, even when key
        /// controls exist.
        /// </summary>
        public void ToggleCameraLock()
        {
            if (mouseCamControls != null)
            {
                bool isLocked = mouseCamControls.isActiveAndEnabled;
                if (!isLocked)
                {
                    UnlockCamera();
                }
                else
                {
                    LockCamera();
                }
            }
        }

        #endregion
    }
}
