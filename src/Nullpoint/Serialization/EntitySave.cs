/*
 * Abstract base for saved scene entities. It adds a world position, Euler rotation and token to
 * BaseSave, and each subclass rebuilds itself in Deserialize.
 */
using System.ComponentModel;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Serialization
{
    public abstract class EntitySave : BaseSave
    {
        public Vector3 Position;
        public Vector3 EulerRotation;

        [DefaultValue("")]
        public string Token;

        public abstract void Deserialize(SerializationManager manager);
    }
}
