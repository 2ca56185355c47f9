/*
 * Shows one saved game in the load list and forwards its buttons to the owning panel. Configure
 * stores the panel and the row index and fills in the name, seed, last-saved time and a portrait
 * for each crew member in the save summary. Load and Delete pass only the stored index, so the
 * panel uses it to find the save.
 */
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Serialization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
    public class LoadCycleElement : UIBehaviour
    {
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _seed;
        [SerializeField]
        private Text _shell;
        [SerializeField]
        private Text _lastSaved;

        [SerializeField]
        private Image[] _crewImages;

        private LoadCyclePanel _parent;
        private int _index;

        public void Configure
            (
            LoadCyclePanel parent,
            ThinGameSave save,
            int index
            )
        {
            _parent = parent;
            _index = index;

            _name.text = save.GameName;
            _seed.text = save.Seed.ToString();
            _shell.text = "Shell Desc Goes Here";
            // Converts the stored time to local time and formats it with the culture's general
            // date and time pattern.
            _lastSaved.text = save.LastSaved.ToLocalTime().ToString("G");

            for (var i = 0; i < _crewImages.Length; ++i)
            {
                // Fills each image with a crew portrait while summaries remain. With 4 images and
                // 2 summaries, images 0 and 1 get portraits, and images 2 and 3 turn black with no
                // sprite.
                if (save.CrewSummaries != null && save.CrewSummaries.Length > i)
                {
                    _crewImages[i].color = Color.white;
                    // Gender chooses the female or male portrait list, and PortraitIndex picks the
                    // entry in that list.
                    _crewImages[i].overrideSprite =
                            save.CrewSummaries[i].Gender == GenderType.Female ?
                                _parent.PortraitLibrary.PortraitList_Female[save.CrewSummaries[i].PortraitIndex]
                                .sprite :
                                _parent.PortraitLibrary.PortraitList_Male[save.CrewSummaries[i].PortraitIndex]
                                .sprite;
                }
                else
                {
                    _crewImages[i].color = Color.black;
                    _crewImages[i].overrideSprite = null;
                }
            }
        }

        public void Load()
        {
            // A row that has never been configured has no parent, so its buttons do nothing.
            if (_parent)
            {
                _parent.BeginLoad(_index);
            }
        }

        public void Delete()
        {
            if (_parent)
            {
                _parent.BeginDelete(_index);
            }
        }
    }
}
