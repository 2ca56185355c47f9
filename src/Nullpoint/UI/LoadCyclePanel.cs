/*
 * Lists saved games and handles loading or deleting them after a confirmation. In Start it builds
 * a PopulatedList of LoadCycleElement rows from the save manager's GameSaveRefs. Each row's index
 * leads back to its save through GetKey. Load and delete both open a two-button question box, and
 * the Confirm callback acts on the index that was captured. After a delete, the list is synced
 * with the updated save refs.
 */
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Serialization;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RENNOTIA.Nullpoint.UI
{
    public class LoadCyclePanel : UIBehaviour
    {
        [SerializeField]
        private MainMenuController _parent;

        [SerializeField]
        private CrewPortraitLibrary _portraitLibrary;

        [SerializeField]
        private GameObject _elementPrototype;

        public CrewPortraitLibrary PortraitLibrary { get { return _portraitLibrary; } }

        private PopulatedList<SaveManager.GameSaveRef> _populatedList;

        protected override void Start()
        {
            base.Start();
            // Rows are built from GameSaveRefs in order, so a row index is also the index the save
            // manager expects.
            _populatedList = new PopulatedList<SaveManager.GameSaveRef>(
                _elementPrototype, 5,
                NullpointApp.App.Save.GameSaveRefs,
                ConfigureElement);
        }

        private void ConfigureElement(SaveManager.GameSaveRef save, GameObject element, int index)
        {
            var element_instance = element.GetComponent<LoadCycleElement>();

            element_instance.Configure(this, save.ThinGameSave, index);
        }

        public void BeginLoad
            (
            int index
            )
        {
            // The lambda captures the index, and the load runs only if Confirm is pressed. Cancel
            // has no callback.
            _parent.Popup.QuestionBox("LOAD CYCLE:", _populatedList.GetKey(index).ThinGameSave.GameName, "Load this cycle?",
                "Cancel",  null,
                "Confirm", () => CompleteLoad(index));
        }

        private void CompleteLoad
            (
            int index
            )
        {
            // Passes the row index straight to the save manager, which relies on the rows still
            // matching GameSaveRefs.
            NullpointApp.App.Save.StartExistingGame(index);
        }

        public void BeginDelete
            (
            int index
            )
        {
            _parent.Popup.QuestionBox("CONFIRM CYCLE PURGE:", _populatedList.GetKey(index).ThinGameSave.GameName, "Are you sure you want to delete this cycle?",
                "Cancel", null,
                "Confirm", () => CompleteDelete(index));
        }

        private void CompleteDelete
            (
            int index
            )
        {
            NullpointApp.App.Save.DeleteExitingGame(index);

            // Resyncs after deleting so the remaining rows and their indices line up with the
            // shortened save list again.
            _populatedList.SyncWith(NullpointApp.App.Save.GameSaveRefs, false);
        }
    }
}
