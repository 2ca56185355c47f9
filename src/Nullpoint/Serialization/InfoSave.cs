using System;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Serialization
{
    // Represents Game/Lift/CrewAdministration metadata, not related to the simulation itself
    public class InfoSave : ScriptableObject
    {
        /// <summary>
        /// Set to the UTC tick count when the object is created.
        /// </summary>
        public long Time = DateTime.UtcNow.Ticks;
    }
}
