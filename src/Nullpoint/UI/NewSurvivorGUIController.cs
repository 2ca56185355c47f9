/*
 * Menu that shows a crew entity's survivor details. While it is enabled, the game is paused and
 * the cursor is in menu state. The player confirms with the button or the Return key once the name
 * is valid.
 */
using RENNOTIA.Nullpoint.GameInput;
using RENNOTIA.Nullpoint.UI;
using RENNOTIA.Nullpoint.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
    public class NewSurvivorGUIController : MenuGUIController
    {
        public bool BeginWithNameSelected;

        [SerializeField]
        private SurvivorDetailUI _survivorDetailUI;
        
        [SerializeField]
        private Button _confirm;

        private void OnEnable()
        {
            // Pause and unpause use the same lock token, so disabling releases exactly the request
            // that enabling made.
            Core.GameManager.current.PauseManager.RequestPause(LockToken.NewSurvivorMenu);
            CursorManager.current.state = CursorManager.State.Menu;
        }

        private void OnDisable()
        {
            Core.GameManager.current.PauseManager.RequestUnpause(LockToken.NewSurvivorMenu);
            CursorManager.current.state = CursorManager.State.Primary;
        }

        private void Update()
        {
            // Return confirms only while the confirm button is interactable, which
            // OnSurvivorNameValid keeps in step with name validity.
            if (Input.GetKeyDown(KeyCode.Return) && _confirm.interactable) Confirm();
        }

        public void Activate(CompoundEntity crewEntity)
        {
            base.Activate();
            _survivorDetailUI.SetEntity(crewEntity);

            if (BeginWithNameSelected) _survivorDetailUI.SelectNameInput();
        }

        public void OnSurvivorNameValid(bool valid)
        {
            _confirm.interactable = valid;
        }

        /// <summary>
        /// Lock in the selection that the user has made and refresh the crew.
        /// </summary>
        public void Confirm()
        {
            Dismiss();
        }
    }
}
