using RENNOTIA.Nullpoint.Data;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Managers
{
    /// <summary>
    /// Holds the level's map modes: the level itself and, on SuperStructure levels, the ship. The
    /// focused mode gives the camera its bounds, the fog its setting and the selection.
    /// </summary>
    public class MapModeManager : MonoBehaviour
    {
        #region Instance Fields

        [SerializeField]
        private MapMode _levelMapMode;

        [SerializeField]
        private MapMode _shipMapMode;

        #endregion
        #region Instance Properties

        public MapMode LevelMapMode { get { return _levelMapMode; } }
        public MapMode ShipMapMode { get { return _shipMapMode; } }
        public MapMode Current { get; private set; }

        #endregion
        #region Instance Methods

        /// <summary>
        /// The mode losing focus keeps its selection and camera position for its next focus.
        /// </summary>
        public void Focus(MapMode mapMode)
        {
            if (Current != null)
            {
                Current.LoseFocus();
            }

            Current = mapMode;
            Current.Focus();
        }

        #endregion
    }
}
