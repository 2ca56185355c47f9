/*
 * Crew member save that rebuilds from the manager's CrewPrefab and otherwise uses all the save and
 * load logic of CompoundEntitySave.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Entities;

namespace RENNOTIA.Nullpoint.Serialization
{
    public class CrewSave : CompoundEntitySave
    {
        protected override GameObject GetPrefab(SerializationManager manager) => manager.CrewPrefab.gameObject;
    }
}
