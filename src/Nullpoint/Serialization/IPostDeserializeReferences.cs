/*
 * Lets a deserialized object turn integer ids back into tile and compound-entity references using
 * the supplied lookups.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Serialization
{
    public interface IPostDeserializeReferences
    {
        void ReferenceFix(Dictionary<int, TileId> tileDereferenceLookup, Dictionary<int, CompoundEntity> compoundEntityDereferenceLookup);
    }
}
