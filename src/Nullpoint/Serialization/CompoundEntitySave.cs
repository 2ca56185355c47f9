/*
 * Saves and rebuilds a compound entity. Serialize copies the entity's name and transform, then
 * collects one save per serializable module into ModuleSaves. Deserialize instantiates the
 * subclass's prefab at the saved pose and replays every module save onto the new entity.
 * DeserializedEntity then exposes that instance to callers such as crew and ship loading.
 * RemoveCurrentLevelOnlySaves strips the module saves tagged ISaveCurrentLevelOnly.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using RENNOTIA.Nullpoint.Entities;

namespace RENNOTIA.Nullpoint.Serialization
{
    public abstract class CompoundEntitySave : EntitySave
    {
        [DefaultValue(null)] public ModuleSave[] ModuleSaves;
        protected abstract GameObject GetPrefab(SerializationManager manager);

        [JsonIgnore] public CompoundEntity DeserializedEntity { get; private set; }

        /// <summary>
        /// referenceLookup is handed unchanged to each module's Serialize.
        /// </summary>
        public virtual void Serialize(CompoundEntity entity, Dictionary<Object, int> referenceLookup)
        {
            name = entity.name;
            Position = entity.transform.position;
            EulerRotation = entity.transform.eulerAngles;

            ISaveModule[] modules = entity.GetSerializableModules();
            List<ModuleSave> newModuleSaves = new List<ModuleSave>(modules.Length);
            var oldModuleSaveCount = ModuleSaves == null ? 0 : ModuleSaves.Length;

            for (int i = 0; i < modules.Length; i++)
            {
                // Old saves are reused by position: module i receives the old save at index i if
                // one exists, else null. With 3 modules and 2 old saves, module 2 gets null. Null
                // results are left out, so a null result shifts every later save down one index.
                var moduleSave = i < oldModuleSaveCount ? ModuleSaves[i] : null;
                ModuleSave result = modules[i].Serialize(moduleSave, referenceLookup);
                if (result != null)
                    newModuleSaves.Add(result);
            }

            ModuleSaves = newModuleSaves.ToArray();
        }

        public override void Deserialize(SerializationManager manager)
        {
            // Each failing step throws NullpointSerializationException, naming the save and its
            // Token.
            GameObject prefab = GetPrefab(manager);
            if (!prefab)
                throw new NullpointSerializationException(manager, "Unable to locate prefab for {0} Token {1}", name, Token);

            GameObject instance = Object.Instantiate(prefab, Position, Quaternion.Euler(EulerRotation));
            if (!instance)
                throw new NullpointSerializationException(manager, "Failed to generate instance for {0} Token {1}", name, Token);

            CompoundEntity instanceEntity = instance.GetComponent<CompoundEntity>();
            if (!instanceEntity)
                throw new NullpointSerializationException(manager, "Failed to locate CompoundEntity for {0} Token {1}", name, Token);
            // It is assigned as soon as the component is found, so it is already set even if a
            // module deserialize throws afterwards.
            DeserializedEntity = instanceEntity;

            DeserializeModuleSaves(manager, instanceEntity);

            // The instance is renamed to the stats Name only when a stats module exists. Otherwise
            // it keeps Unity's default clone name.
            if (DeserializedEntity.stats)
                instance.name = DeserializedEntity.stats.Name;
        }

        protected internal void DeserializeModuleSaves(SerializationManager manager, CompoundEntity instancedEntity)
        {
            // Requires ModuleSaves to be non-null; unlike RemoveCurrentLevelOnlySaves, there is no
            // null check here.
            for (int i = 0; i < ModuleSaves.Length; i++)
            {
                var moduleSave = ModuleSaves[i];
                moduleSave.Deserialize(manager, instancedEntity);
            }
        }

        public void RemoveCurrentLevelOnlySaves()
        {
            if (ModuleSaves == null) return;

            // Keeps only saves not tagged ISaveCurrentLevelOnly. For example, AIBehaviorsSave and
            // CrewAgentBehaviorsSave are dropped, while HealthModuleSave and InventoryModuleSave
            // stay.
            ModuleSaves = ModuleSaves.Where(x => !(x is ISaveCurrentLevelOnly)).ToArray();
        }
    }
}
