using RENNOTIA.Nullpoint.Core;
using UnityEngine;
using UnityEngine.Assertions;

namespace RENNOTIA.Nullpoint.UI
{
    /// <summary>
    /// Class that loads a prefab containing a MenuGUIController and provides a way to cast it to a specific type.
    /// </summary>
    public class MenuLoader : MonoBehaviour
    {
        [SerializeField]
        private GameObject          _menuPrefab;

        [SerializeField]
        private GameObject          _clickBlocker;

        private MenuGUIController   _menuInstance;

        /// <summary>
        /// Load the menu pointed to in the inspector.
        /// </summary>
        /// <typeparam name="T">Menu Type</typeparam>
        /// <returns>The menu instance that was loaded.</returns>
        public T Load<T>() where T : MenuGUIController
        {
            // One live instance per loader. Loading again while the menu exists throws, so callers
            // cache the result.
            if(_menuInstance)
                throw new NullpointGUIException("Attempting to load menu {0} when it is already loaded.", name);

            var inst = Instantiate(_menuPrefab);
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the new parent.
            inst.transform.SetParent(transform, false);
            var controller = inst.GetComponent<T>();
            if (!controller)
                throw new NullpointGUIException("Attempting to grab controller {0} from menu {1} but it doesn't have one.", typeof(T).Name, name);

            _menuInstance = controller;
            // Hands the blocker to the menu, so a press outside it can dismiss the menu through
            // ClickBlockerPress.
            _menuInstance.ClickBlocker = _clickBlocker;

            return controller;
        }

        /// <summary>
        /// Callback to notify the Loader that the clickblocker was pressed.
        /// </summary>
        public void ClickBlockerPress()
        {
            if (_menuInstance) _menuInstance.Dismiss();
        }
    
    }
}
