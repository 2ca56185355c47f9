/*
 * Extends the ship's compound entity save with one ShipSystemSave per ship system module listed by
 * LevelDirector. Serialize writes the modules in list order. Deserialize matches saved entries to
 * scene modules by Token, so their order may differ between save and load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Serialization
{
    public class ShipSave : CompoundEntitySave
    {
        [DefaultValue(null)]
        public ShipSystemSave[] SystemSaves;

        protected override GameObject GetPrefab(SerializationManager manager)
        {
            return manager.ShipPrefab.gameObject;
        }

        /// <summary>
        /// Custom Serialize for ship that includes module saves
        /// </summary>
        public override void Serialize(CompoundEntity entity,
                                       Dictionary<UnityEngine.Object, int> referenceLookup)
        {
            base.Serialize(entity, referenceLookup);
            ReadOnlyCollection<ShipSystemModule> systemModules = LevelDirector.Instance.All<ShipSystemModule>();
            // Resized to the module count; existing entries are reused and empty slots get new
            // ShipSystemSave instances.
            Array.Resize(ref SystemSaves, systemModules.Count);
            for (int i = 0; i < systemModules.Count; ++i)
            {
                if (!SystemSaves[i])
                {
                    SystemSaves[i] = ScriptableObject.CreateInstance<ShipSystemSave>();
                }

                SystemSaves[i].Serialize(systemModules[i], referenceLookup);
            }
        }

        /// <summary>
        /// Custom deserialize for ship that includes module save
        /// </summary>
        public override void Deserialize(SerializationManager manager)
        {
            base.Deserialize(manager);
            
            // Saves with no system entries restore only the base entity.
            if (!SgArray.IsIndexInBounds(SystemSaves, 0))
            {
                return;
            }
            ReadOnlyCollection<ShipSystemModule> systemModules = LevelDirector.Instance.All<ShipSystemModule>();
            Dictionary<string, CompoundEntity> systemLookup = new Dictionary<string, CompoundEntity>(systemModules.Count);
            for (int i = 0; i < systemModules.Count; ++i)
            {
                // Tokens must be unique in the scene, or a saved entry could not be matched to one
                // module.
                if (systemLookup.ContainsKey(systemModules[i].Token))
                {
                    throw new NullpointSerializationException(systemModules[i],
                        "Ship System has token {0} which is already present in scene.", systemModules[i].Token);
                }
                systemLookup.Add(systemModules[i].Token, systemModules[i].Entity);
            }

            for (int i = 0; i < SystemSaves.Length; ++i)
            {
                CompoundEntity systemCompound;
                // Every saved system must exist in the scene; a missing token throws and stops the
                // load.
                if (!systemLookup.TryGetValue(SystemSaves[i].Token, out systemCompound))
                {
                    throw new NullpointSerializationException(SystemSaves[i],
                        "Ship System Save has token {0} which is not present in scene.", SystemSaves[i].Token);
                }

                SystemSaves[i].DeserializeModuleSaves(manager, systemCompound);
            }
        }
    }
}
