/*
 * Marks a scene door with its door token and exposes its open or closed state for saving. In Awake
 * it requires a token, takes at most one DoorIEOController from its children and registers with
 * the LevelDirector; OnDestroy unregisters it. Reading State queries the controller. Setting State
 * initializes the controller and then applies Open or Closed.
 */
using System.ComponentModel;
using UnityEngine;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Environment;

namespace RENNOTIA.Nullpoint.Serialization
{
    public class DoorId : MonoBehaviour
    {
        [NullpointPicker(typeof(DoorToken), ResourceTypes.DoorToken, "Select Door Token", false, "Assets/Data/Door Tokens")]
        public string Token;

        private DoorIEOController _controller;

        public enum DoorControlState
        {
            NoController = 0,
            Closed,
            Open
        }

        [DefaultValue(DoorControlState.NoController)]
        public DoorControlState State
        {
            // Returns NoController when Awake found no child controller. Otherwise GetDoorState
            // true maps to Open and false to Closed.
            get { return !_controller ? DoorControlState.NoController : (_controller.GetDoorState() ? DoorControlState.Open : DoorControlState.Closed); }
            set
            {
                // Assigning NoController does nothing, so a saved door without a controller loads
                // without error.
                if (value == DoorControlState.NoController) return;
                if (!_controller)
                    throw new NullpointSerializationException(this, "Attempting to set DoorControlState for DoorId {0} w/o DoorIEOController", gameObject.GetNodePath());
                _controller.Initialize();
                _controller.SetState(value == DoorControlState.Open);
            }
        }


        private void Awake()
        {
            if (string.IsNullOrEmpty(Token)) throw new MissingReferenceException("Token is unset");

            DoorIEOController[] doorControllers = GetComponentsInChildren<DoorIEOController>();
            // More than one controller throws. Zero controllers are allowed and leave _controller
            // null.
            if (doorControllers.Length > 1)
                throw new NullpointSerializationException(this, "DoorId {0} has multiple DoorIEOControllers underneath. This is unsupported.", gameObject.GetNodePath());

            _controller = doorControllers.Length > 0 ? doorControllers[0] : null;
            // Registration happens only after both checks pass, so a door that throws here is
            // never tracked.
            Managers.LevelDirector.Instance.Track<DoorId>(this);
        }

        private void OnDestroy()
        {
            // UnTrack is skipped while LevelDirector reports it is shutting down, so destroying
            // doors during shutdown does not touch LevelDirector.Instance.
            if (!Managers.LevelDirector.ShuttingDown)
                Managers.LevelDirector.Instance.UnTrack<DoorId>(this);
        }
    }
}
