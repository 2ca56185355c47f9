/*
 * Extends Unity's StandaloneInputModule so the event system also turns configured keys into
 * broadcast signals. UpdateModule refreshes the MultiSelect flag each frame. ShouldActivateModule
 * lets this module take over when a watched key is pressed or a modifier changes. Process runs
 * normal pointer handling, then broadcasts one signal for each key group pressed. It stops early
 * when the game is not ready for input or an update-selected handler such as an input field is
 * selected; after the pause key it also stops while the game is paused.
 */
using RENNOTIA.Messenger;
using RENNOTIA.Nullpoint.Core;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RENNOTIA.Nullpoint.UI
{
    public class NullpointInputModule : StandaloneInputModule 
    {
        public static NullpointInputModule Instance { get; private set; }

        /// <summary>
        /// True while any multi-select modifier is held; UpdateModule updates it every frame.
        /// </summary>
        public bool MultiSelect { get; private set; }

        [SerializeField]
        private KeyCode[] _multiSelectModifiers;

        [SerializeField]
        private KeyCode[] _controlMappingModifiers;
        /// <summary>
        /// Fixed number keys 1 to 5, not set in the inspector; they drive the control group and
        /// selection signals.
        /// </summary>
        private KeyCode[] _controlMappingKeys = { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5 };

        [SerializeField]
        private KeyCode[] _pauseKeys;
        [SerializeField]
        private KeyCode[] _lockKeys;
        [SerializeField]
        private KeyCode[] _debuggerKeys;
        [SerializeField]
        private KeyCode[] _walkRunKeys;
        [SerializeField]
        private KeyCode[] _deployKeys;
        [SerializeField]
        private KeyCode[] _reloadKeys;
        [SerializeField]
        private KeyCode[] _forceAttackKeys;
        [SerializeField]
        private KeyCode[] _holdFireKeys;

        [SerializeField]
        private KeyCode[] _shipStateToggleKeys;
        
        public class MultiSelectModifiersSignal:InternalSignal { }
        public class ControlGroupAssignmentSignal:InternalSignal { }

        public class PauseSignal        : InternalSignal { }
        public class LockCameraSignal   : InternalSignal { }
        public class DebuggerSignal     : InternalSignal { }
        public class WalkRunSignal      : InternalSignal { }
        public class DeploySignal       : InternalSignal { }
        public class ReloadSignal       : InternalSignal { }
        public class ForceAttackSignal  : InternalSignal { }
        public class HoldFireSignal     : InternalSignal { }

        public class ShipStateToggleSignal : InternalSignal { }

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        public override void UpdateModule()
        {
            base.UpdateModule();
            MultiSelect = IsAnyKey( _multiSelectModifiers );
        }

        /// <summary>
        /// One-shot flag, set by ForceActivationThisFrame and consumed by the next
        /// ShouldActivateModule call.
        /// </summary>
        private bool _forceActivation;
        public override bool ShouldActivateModule()
        {
            // Read and reset before the key checks, so a forced activation counts for exactly one
            // call.
            bool value = _forceActivation;
            _forceActivation = false;
            return value ||
                HasAnyKeyChanged( _multiSelectModifiers ) ||
                HasAnyKeyChanged( _controlMappingModifiers ) ||
                IsAnyKeyDown( _controlMappingKeys ) ||
                IsAnyKeyDown( _pauseKeys ) ||
                IsAnyKeyDown( _lockKeys )  ||
                IsAnyKeyDown( _debuggerKeys ) ||
                IsAnyKeyDown( _walkRunKeys ) ||
                IsAnyKeyDown( _deployKeys ) ||
                IsAnyKeyDown( _holdFireKeys ) ||
                IsAnyKeyDown( _reloadKeys ) ||
                IsAnyKeyDown( _shipStateToggleKeys ) ||
                IsAnyKeyDown( _forceAttackKeys ) || 
                base.ShouldActivateModule();
        }

        public override void Process()
        {
            // Not ready to process?
            if (!GameManager.current.IsInputReady) return;

            base.Process();

            // Finds the handler of update-selected events for the current selection; if there is
            // one, no key signals are sent, so typing does not trigger them.
            var selected = ExecuteEvents.GetEventHandler<IUpdateSelectedHandler>( EventSystem.current.currentSelectedGameObject );
            // An input field has been selected?
            if (selected) return;

            // Pause is broadcast before the paused check, so the pause key still works while the
            // game is paused.
            if (IsAnyKeyDown( _pauseKeys ))
                SignalDispatcher.Broadcast<PauseSignal>( this, null );

            if( GameManager.current.PauseManager.IsPaused ) return;


            // This signal carries GameTrigger.SuperStructureToggle as its argument; the other
            // signals carry null, apart from the number-key selection signal.
            if (IsAnyKeyDown( _shipStateToggleKeys ))
                SignalDispatcher.Broadcast<ShipStateToggleSignal>( this, GameTrigger.SuperStructureToggle );

            if (IsAnyKeyDown( _lockKeys ))
                SignalDispatcher.Broadcast<LockCameraSignal>( this, null );

            if (IsAnyKeyDown( _debuggerKeys ))
                SignalDispatcher.Broadcast<DebuggerSignal>( this, null );

            if (IsAnyKeyDown( _walkRunKeys ))
                SignalDispatcher.Broadcast<WalkRunSignal>( this, null );

            if (IsAnyKeyDown( _deployKeys ))
                SignalDispatcher.Broadcast<DeploySignal>( this, null ); 

            // With a control-mapping modifier held, a number key assigns a control group; without
            // one, it broadcasts MultiSelectModifiersSignal carrying whether a multi-select
            // modifier is held.
            if( IsAnyKey( _controlMappingModifiers ) && IsAnyKeyDown( _controlMappingKeys ) )
                SignalDispatcher.Broadcast<ControlGroupAssignmentSignal>( this, null );
            else
            if( IsAnyKeyDown( _controlMappingKeys ) )
                SignalDispatcher.Broadcast<MultiSelectModifiersSignal>( this, IsAnyKey(_multiSelectModifiers) );

            if (IsAnyKeyDown( _forceAttackKeys ))
                SignalDispatcher.Broadcast<ForceAttackSignal>( this, null );
            
            if (IsAnyKeyDown( _holdFireKeys ))
                SignalDispatcher.Broadcast<HoldFireSignal>( this, null );

            if (IsAnyKeyDown( _reloadKeys ))
                SignalDispatcher.Broadcast<ReloadSignal>( this, null );
        }

        public void ForceActivationThisFrame() {
            _forceActivation = true;
        }

        #region Input Tools

        /// <summary>
        /// True if any listed key is held this frame; an empty array gives false.
        /// </summary>
        private static bool IsAnyKey( KeyCode[] keys )
        {
            for( int i = 0; i < keys.Length; i++ )
            {
                if( Input.GetKey( keys[i] ) )
                    return true;
            }

            return false;
        }

        private static bool IsAnyKeyDown( KeyCode[] keys )
        {
            for( int i = 0; i < keys.Length; i++ )
            {
                if( Input.GetKeyDown( keys[i] ) )
                    return true;
            }

            return false;
        }

        private static bool IsAnyKeyUp( KeyCode[] keys )
        {
            for( int i = 0; i < keys.Length; i++ )
            {
                if( Input.GetKeyUp( keys[i] ) )
                    return true;
            }

            return false;
        }
        /// <summary>
        /// True when any listed key went down or up this frame, so both pressing and releasing a
        /// modifier activates the module.
        /// </summary>
        private static bool HasAnyKeyChanged( KeyCode[] keys )
        {
            return IsAnyKeyDown( keys ) || IsAnyKeyUp( keys );
        }

        #endregion
    }
}
