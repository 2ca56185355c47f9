/*
 * Holds the scene's tables of prefabs and assets that saves refer to by token, and turns a
 * resource type and token back into the object. During deserialization, objects that store
 * references as ids register here. ReferenceFix later resolves all of them from tile and entity
 * lookups and then empties the list. The exception type below logs through this class's Log
 * whenever it is constructed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using RENNOTIA.Behavior;
using RENNOTIA.Core;
using RENNOTIA.Json;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Entities;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityObject = UnityEngine.Object;

namespace RENNOTIA.Nullpoint.Serialization
{
    /// <summary>
    /// Primary class for serializing and deserializing data 
    /// </summary>
    public class SerializationManager : MonoBehaviour
    {
        public static readonly Notify Log = NotifyManager.GetInstance<SerializationManager>();
        /// <summary>
        /// Set in Awake, where the most recent Awake wins; null until one has run.
        /// </summary>
        private static SerializationManager _instance;
        public CompoundEntity CrewPrefab;
        public CompoundEntity ShipPrefab;

        /// <summary>
        /// Each table is searched in order by Token and the first match is returned.
        /// </summary>
        public TileId[] TilePrefabs;

        //Used to look up the backing prefab for other tile data
        public DoorId[] DoorPrefabs;
        public Item[] ItemDefinitions;
        public MonsterId[] MonsterPrefabs;
        public BehaviorGraph[] BehaviorGraphs;
        public LevelTransitionIEO[] LevelTransitionPrefabs;

        /// <summary>
        /// Objects waiting for ReferenceFix, added during deserialization.
        /// </summary>
        private readonly List<IPostDeserializeReferences> _toReferenceFix = new List<IPostDeserializeReferences>();

        public static SerializationManager Instance
        {
            get { return _instance; }
        }

        private void Awake()
        {
            _instance = this;
        }

        /// <summary>
        /// Linear search per type. Tiles, doors and monsters return their GameObject, items and
        /// behavior graphs return the asset itself, and level transitions return GetRoot().
        /// </summary>
        public UnityObject ObjectByToken(ResourceTypes resourceType, string token)
        {
            switch (resourceType)
            {
                case ResourceTypes.TileToken:
                    for (int i = 0; i < TilePrefabs.Length; ++i)
                    {
                        if (TilePrefabs[i].Token == token)
                        {
                            return TilePrefabs[i].gameObject;
                        }
                    }
                    break;

                case ResourceTypes.DoorToken:
                    for (int i = 0; i < DoorPrefabs.Length; ++i)
                    {
                        if (DoorPrefabs[i].Token == token)
                        {
                            return DoorPrefabs[i].gameObject;
                        }
                    }
                    break;

                case ResourceTypes.Item:
                    for (int i = 0; i < ItemDefinitions.Length; ++i)
                    {
                        if (ItemDefinitions[i].Token == token)
                        {
                            return ItemDefinitions[i];
                        }
                    }
                    break;

                case ResourceTypes.Monster:
                    for (int i = 0; i < MonsterPrefabs.Length; ++i)
                    {
                        if (MonsterPrefabs[i].Token == token)
                        {
                            return MonsterPrefabs[i].gameObject;
                        }
                    }
                    break;
                case ResourceTypes.BehaviorGraph:
                    for (int i = 0; i < BehaviorGraphs.Length; ++i)
                    {
                        if (BehaviorGraphs[i].Token == token)
                        {
                            return BehaviorGraphs[i];
                        }
                    }
                    break;
                case ResourceTypes.LevelTransitionToken:
                    for (int i = 0; i < LevelTransitionPrefabs.Length; ++i)
                    {
                        if (LevelTransitionPrefabs[i].Token == token)
                        {
                            return LevelTransitionPrefabs[i].GetRoot();
                        }
                    }
                    break;
                // An enum value with no case throws ArgumentOutOfRangeException. A known type with
                // no matching token falls through to the exception below.
                default:
                    throw new ArgumentOutOfRangeException("resourceType", resourceType, null);
            }
            throw new NullpointSerializationException(this, "Unable to locate object for {0} : {1}",resourceType, token);
        }

        public void RegisterForReferenceFix(IPostDeserializeReferences toReferenceFix)
        {
            _toReferenceFix.Add(toReferenceFix);
        }

        /// <summary>
        /// Run once everything that registered has been created, so both lookups are complete.
        /// Clearing the list afterwards means each object is fixed only once.
        /// </summary>
        public void ReferenceFix(Dictionary<int, TileId> tileDereferenceLookup,
                                 Dictionary<int, CompoundEntity> compoundEntityDereferenceLookup)
        {
            for (int i = 0; i < _toReferenceFix.Count; ++i)
            {
                _toReferenceFix[i].ReferenceFix(tileDereferenceLookup, compoundEntityDereferenceLookup);
            }

            _toReferenceFix.Clear();
        }
    }

    /// <summary>
    /// Logs through SerializationManager.Log as soon as it is constructed, so the error is recorded
    /// even if a caller catches it.
    /// </summary>
    public class NullpointSerializationException : Exception
    {
        /// <summary>
        /// message is a string.Format pattern, so literal braces in it must be doubled.
        /// </summary>
        public NullpointSerializationException(UnityObject source, string message, params object[] formatArgs) :
            base(string.Format(message, formatArgs))
        {
            SerializationManager.Log.Error(source, message, formatArgs);
        }

        public NullpointSerializationException(UnityObject source, string message, Exception innerException,
                                               params object[] formatArgs) :
            base(string.Format(message, formatArgs), innerException)
        {
            SerializationManager.Log.Error(source, message, formatArgs);
        }
    }
}
