/*
 * Serializable record of one door. Serialize copies the transform, token and control state from a
 * DoorId. Deserialize instantiates the prefab found by that token at the saved pose and restores
 * the state onto the new DoorId.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Serialization
{
    [System.Serializable]
    public class DoorSave : EnvironmentSave
    {
        public DoorId.DoorControlState State;

        public void Serialize(DoorId doorId)
        {
            Position = doorId.transform.position;
            EulerRotation = doorId.transform.eulerAngles;
            Token = doorId.Token;
            State = doorId.State;
        }

        public void Deserialize(SerializationManager manager)
        {
            // The prefab is resolved by Token under the DoorToken resource type.
            GameObject prefab = (GameObject)manager.ObjectByToken(ResourceTypes.DoorToken, Token);
            GameObject instance = Object.Instantiate(prefab, Position, Quaternion.Euler(EulerRotation));
            if (!instance)
                throw new NullpointSerializationException(manager, "Failed to generate instance for {0} : {1}", ResourceTypes.DoorToken, Token);

            DoorId doorId = instance.GetComponent<DoorId>();
            if (!doorId)
                throw new NullpointSerializationException(manager, "Failed to locate DoorId component for {0} : {1}", ResourceTypes.DoorToken, Token);

            // This goes through DoorId's State setter. NoController is ignored, and Open or Closed
            // is applied to the controller that DoorId.Awake found when Instantiate created the
            // active object.
            doorId.State = State;
        }
    }
}
