using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    /// <summary>
    /// Effect controller for IEOs.
    /// </summary>
    public class IEOEffectController : MonoBehaviour
    {
        /// <summary>
        /// State an IEO's effects can be in.
        /// </summary>
        public enum States
        {
            /// <summary>
            /// The ordinal of each state is its index into the effects array, so reordering or
            /// inserting states changes which effect object is shown for each.
            /// </summary>
            Entry,
            Used
        }

        /// <summary>
        /// State of the IEO's effect controller. Each state maps to an element in the list of effects.
        /// </summary>
        public States State
        {
            get { return _state; }
            set { SetState(value); }
        }

        /// <summary>
        /// Effects that are enabled based on what state this IEO is in.
        /// </summary>
        [SerializeField]
        private GameObject[] _effectsByState;

        /// <summary>
        /// The state of this IEO's effect controller.
        /// </summary>
        [SerializeField]
        private States _state;

        /// <summary>
        /// Set the initial state.
        /// </summary>
        private void Start()
        {
            SetState(_state);
        }

        /// <summary>
        /// Set the current state of this IEO's effect controllers.
        /// </summary>
        /// <param name="value">State to set. Each state maps to an element in the array of effects.</param>
        private void SetState(States value)
        {
            _state = value;

            // With no effects assigned the state is still stored, so a later assignment of effects
            // picks it up on the next SetState.
            if(_effectsByState == null ||
                _effectsByState.Length <= 0)
            {
                return;
            }

            for(int i = 0; i < _effectsByState.Length; ++i)
            {
                // Unassigned slots are skipped; effects beyond the last state's index are always
                // turned off.
                if(_effectsByState[i])
                {
                    _effectsByState[i].SetActive((int)_state == i);
                }
            }
        }

        /// <summary>
        /// Enable the effect for the set state on edit time.
        /// </summary>
        private void OnValidate()
        {
            // Runs in the editor whenever a serialized value changes, so the chosen state's effect
            // is previewed without entering play mode.
            SetState(_state);
        }
    }
}
