/*
 * Plain base record holding the position, Euler rotation and token of a saved environment piece,
 * such as a door.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Serialization
{
    public abstract class EnvironmentSave
    {
        public Vector3 Position;
        public Vector3 EulerRotation;

        public string Token;
    }
}
