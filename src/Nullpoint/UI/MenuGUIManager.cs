using RENNOTIA.Core;
using RENNOTIA.Messenger;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.UI
{
    /// <summary>
    /// Owns one MenuLoader per menu. Each menu is instantiated the first time its accessor is read,
    /// and the same controller is reused after that.
    /// </summary>
    public class MenuGUIManager : MonoBehaviour
    {
        [SerializeField]
        private MenuLoader          _itemLoader;
        private ItemMenuGUIController         _item;

        [SerializeField]
        private MenuLoader          _resetLoader;
        private ResetMenuController _reset;

        [SerializeField]
        private MenuLoader              _successLoader;
        private SuccessMenuController   _success;

        [SerializeField]
        private MenuLoader              _crewLoader;
        private CrewMenuGUIController         _crew;

        [SerializeField]
        private MenuLoader              _newSurvivorLoader;
        private NewSurvivorGUIController      _newSurvivor;

        [SerializeField]
        private MenuLoader          _pauseLoader;
        private PauseMenuController _pause;

        [SerializeField]
        private MenuLoader      _storageLoader;
        private StorageGUI      _storage;
        
        [SerializeField]
        private MenuLoader      _workshopLoader;
        private WorkshopGUI     _workshop;

        [SerializeField]
        private MenuLoader              _controlMapLoader;
        private ControlMapGUIController _controlMap;

        private static readonly Notify Log = NotifyManager.GetInstance<MenuGUIManager>();

        [SerializeField]            private RectTransform _overheadMount;
        public RectTransform OverheadMount => _overheadMount;

        [SerializeField]            private RectTransform _pickupMount;
        public RectTransform PickupMount => _pickupMount;

        #region Menu Accessors.

        /// <summary>
        /// Lazy accessor pattern used by every menu below. The cached controller is returned while
        /// it exists, and otherwise the loader builds it. The loader throws on a second Load while
        /// its menu is alive, so menus must be reached through these properties and not through
        /// Load.
        /// </summary>
        private ItemMenuGUIController Item
        {
            get
            {
                if (_item) return _item;
                return _item = _itemLoader.Load<ItemMenuGUIController>();
            }
        }

        private ResetMenuController Reset
        {
            get
            {
                if (_reset) return _reset;
                return _reset = _resetLoader.Load<ResetMenuController>();
            }
        }
        
        private SuccessMenuController Success
        {
            get
            {
                if (_success) return _success;
                return _success = _successLoader.Load<SuccessMenuController>();
            }
        }

        private CrewMenuGUIController Crew
        {
            get
            {
                if (_crew) return _crew;
                return _crew = _crewLoader.Load<CrewMenuGUIController>();
            }
        }
        
        private NewSurvivorGUIController NewSurvivor
        {
            get
            {
                if (_newSurvivor) return _newSurvivor;
                return _newSurvivor = _newSurvivorLoader.Load<NewSurvivorGUIController>();
            }
        }

        private PauseMenuController Pause
        {
            get
            {
                if (_pause) return _pause;
                return _pause = _pauseLoader.Load<PauseMenuController>();
            }
        }

        private StorageGUI Storage
        {
            get
            {
                if (_storage) return _storage;
                return _storage = _storageLoader.Load<StorageGUI>();
            }
        }

        private WorkshopGUI Workshop
        {
            get
            {
                if (_workshop) return _workshop;
                return _workshop = _workshopLoader.Load<WorkshopGUI>();
            }
        }

        private ControlMapGUIController ControlMap
        {
            get
            {
                if (_controlMap) return _controlMap;
                return _controlMap = _controlMapLoader.Load<ControlMapGUIController>();
            }
        }

        #endregion


        #region Menu Activation.

        /// <summary>
        /// Activate the Item Manipulator MenuGUIController
        /// </summary>
        public void ActivateItemMenu(Vector3 rectPos, CompoundEntity entity, InventorySlot slot)
        {
            // A call for a slot that is already shown closes the menu, so a second click on the
            // same slot acts as a toggle.
            if (!Item.IsSlotActivated(slot))
                Item.Activate(rectPos, entity, slot);
            else
                Item.Dismiss();
        }

        /// <summary>
        /// Dismiss the item manipulator.
        /// </summary>
        public void DismissItemMenu()
        {
            Item.Dismiss();
        }

        /// <summary>
        /// Activate the control map GUI.
        /// </summary>
        public void ActivateControlMap()
        {
            // Optional menu. With no loader assigned in the inspector the call does nothing,
            // because reading the accessor would call Load on the missing loader.
            if (_controlMapLoader) ControlMap.Activate();
        }

        /// <summary>
        /// Dismiss the control map GUI.
        /// </summary>
        public void DismissControlMap()
        {
            if (_controlMapLoader) ControlMap.Dismiss();
        }

        /// <summary>
        /// Activate the storage menu to interact with a particular storage.
        /// </summary>
        /// <param name="storage">InventoryEx associated with the storage.</param>
        public void ActivateStorageMenu(InventoryModule storage)
        {
            Storage.Activate(storage);
        }

        /// <summary>
        /// Deactivate the storage menu, temporarily removing it from view.
        /// </summary>
        /// <param name="storage">Which storage should be deactivated.</param>
        public void DeactivateStorageMenu(InventoryModule storage)
        {
            Storage.Dismiss(storage);
        }

        /// <summary>
        /// Activate the workshop menu to interact with a particular storage.
        /// </summary>
        /// <param name="workshop">InventoryEx associated with the storage.</param>
        public void ActivateWorkshopMenu(WorkshopModule workshop)
        {
            Workshop.Activate(workshop);
        }

        /// <summary>
        /// Deactivate the workshop menu, temporarily removing it from view.
        /// </summary>
        /// <param name="workshop">Which storage should be deactivated.</param>
        public void DeactivateWorkshopMenu(WorkshopModule workshop)
        {
            Workshop.Dismiss(workshop);
        }
        
        /// <summary>
        /// Initialize the reset screen locks pause and waits for input to reset the current level.
        /// </summary>
        public void InitializeResetScreen()
        {
            // Same optional-loader guard: a scene without a reset menu skips the call.
            if(_resetLoader) Reset.Activate();
        }

        /// <summary>
        /// Initialize the success screen.
        /// </summary>
        public void InitializeSuccessScreen()
        {
            if( _successLoader ) Success.Activate();
        }

        /// <summary>
        /// Registration is paired with OnDisable, so a disabled manager does not respond to pause
        /// signals.
        /// </summary>
        private void OnEnable()
        {
            SignalDispatcher.AddListener<NullpointInputModule.PauseSignal>( OnTogglePauseMenu );
        }

        private void OnDisable()
        {
            SignalDispatcher.RemoveListener<NullpointInputModule.PauseSignal>( OnTogglePauseMenu );
        }

        private void OnTogglePauseMenu( object sender, SignalArgument args )
        {
            TogglePauseMenu();
        }

        /// <summary>
        /// Either brings up the pause menu or closes it depending on what state the pause menu is in.
        /// </summary>
        public void TogglePauseMenu()
        {
            // Without a pause loader the pause key is ignored. Close only starts the close
            // animation, so the menu stays active until that finishes. Another pause press in that
            // window calls Close again rather than reopening it.
            if (!_pauseLoader) return;
            
            // If the menu is up, close it.
            if (Pause.isActiveAndEnabled) 
                Pause.Close();
            // If the menu is not up, activate it.
            else
                Pause.Activate();
        }

        /// <summary>
        /// Bring up the New Survivor Menu.
        /// </summary>
        /// <param name="crewEntity">Crew Entity being made into a survivor.</param>
        public void ActivateNewSurvivorMenu(CompoundEntity crewEntity)
        {
            if (!_newSurvivorLoader) return;
            NewSurvivor.Activate(crewEntity);
        }

        /// <summary>
        /// Bring up the Crew Menu for a specific Crew Member.
        /// </summary>
        /// <param name="crewEntity">Crew that was chosen. Can be null!</param>
        public void ActivateCrewMenu(CompoundEntity crewEntity)
        {
            // crewEntity may be null and is passed through unchanged.
            if (!_crewLoader) return;
            Crew.Activate(crewEntity);
        }
        #endregion
    }
}
