/*
 * Pause menu that, while enabled, holds a pause lock, clears the InputController's use-on mode and
 * puts the cursor in menu state. On enable it shows the main panel rather than options and sets
 * the volume slider from the listener volume. Disabling releases the lock and restores the primary
 * cursor. Going to the main menu and quitting both broadcast SaveManager's unload signal first.
 */
using RENNOTIA.Messenger;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
    public class PauseMenuController : MenuGUIController
    {
        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private CanvasGroup _canvasGroup;

        [SerializeField]
        private GameObject _mainPanel;
        [SerializeField]
        private GameObject _optionsPanel;

        [SerializeField]
        private Slider _volumeSlider;

        private static readonly int CloseTrigger = Animator.StringToHash( "Close" );

        private void OnEnable()
        {
            GameManager.current.PauseManager.RequestPause( Utilities.LockToken.PauseMenu );
            GameManager.current.InputController.ClearUseOnMode();

            _mainPanel.SetActive( true );
            _optionsPanel.SetActive( false );

            _volumeSlider.normalizedValue = AudioListener.volume;

            GameInput.CursorManager.current.state = GameInput.CursorManager.State.Menu;
        }

        private void OnDisable()
        {
            GameManager.current.PauseManager.RequestUnpause( Utilities.LockToken.PauseMenu );
            GameInput.CursorManager.current.state = GameInput.CursorManager.State.Primary;
        }

        public void InvokeControlMap()
        {
            GameManager.current.MenuManager.ActivateControlMap();
        }

        public void GotoMainMenu()
        {
            SignalDispatcher.Broadcast<SaveManager.UnloadSignal>( this, null );
            GameStateMachine.Instance.SetTrigger( GameTrigger.GotoMainScreen );
        }

        public void Quit()
        {
            SignalDispatcher.Broadcast<SaveManager.UnloadSignal>( this, null );
            NullpointApp.Quit();
        }

        public void Close()
        {
            // Close only blocks clicks and fires the Close trigger; the object stays enabled, so
            // the pause lock is held until it is disabled.
            _canvasGroup.interactable = false;
            _animator.SetTrigger(CloseTrigger);
        }

        public void ShowOptions(bool value)
        {
            _mainPanel.SetActive( !value );
            _optionsPanel.SetActive(  value );
        }

        public void SetVolume( float value )
        {
            // Clamped so values outside 0 to 1 never reach the listener.
            AudioListener.volume = Mathf.Clamp01( value );
        }
    }
}
