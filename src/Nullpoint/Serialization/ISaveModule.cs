/*
 * Splits save support into two interfaces. A non-generic side serializes, given an existing save
 * and a lookup from Unity objects to integers. A generic side, contravariant in its save type,
 * restores from a typed save through the manager.
 */
#region INCLUDES
using System;
using System.Collections.Generic;
using UnityEngine;
#endregion

#region NAMESPACE
namespace RENNOTIA.Nullpoint.Serialization
{
    public interface ISaveModule
    {
        bool SaveOptional { get; }
        ModuleSave Serialize(ModuleSave existingSave, Dictionary<UnityEngine.Object, int> referenceLookup);
    }

    public interface ISaveModule<in TModuleSave> : ISaveModule
        where TModuleSave : ModuleSave
    {
        void Deserialize(SerializationManager manager, TModuleSave save);
    }
}
#endregion
