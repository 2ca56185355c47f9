/*
 * Identifies a DunGen doorway by a token that is unique within its tile and records which doorway
 * on which tile it connects to. After deserialization, ReferenceFix looks up the TileId for
 * ConnectedTileIndex, then matches ConnectedDoorwayToken against that tile's DoorwayIds to set
 * Doorway.ConnectedDoorway. Awake requires both Token and Doorway.
 */
using System.Collections.Generic;
using UnityEngine;
using DunGen;
using RENNOTIA.Core;

namespace RENNOTIA.Nullpoint.Serialization
{
    public class DoorwayId : MonoBehaviour, IPostDeserializeReferences
    {
        public string Token;
        public Doorway Doorway;

        public string ConnectedDoorwayToken;
        /// <summary>
        /// Defaults to -1; unless the tile lookup has key -1, ReferenceFix throws for an index left
        /// unset.
        /// </summary>
        public int ConnectedTileIndex = -1;

        private void Awake()
        {
            if (string.IsNullOrEmpty(Token))
                throw new MissingReferenceException("Token is unset. Each DoorwayId MUST have a unique-per-tile string key.");

            if (!Doorway)
                throw new MissingReferenceException("Doorway is unset.");
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, so Doorway is
        /// filled from the same GameObject.
        /// </summary>
        private void Reset()
        {
            Doorway = GetComponent<Doorway>();
        }

        public void ReferenceFix(Dictionary<int, TileId> tileDereferenceLookup, Dictionary<int, CompoundEntity> compoundEntityDereferenceLookup)
        {
            TileId tileId;
            if (!tileDereferenceLookup.TryGetValue(ConnectedTileIndex, out tileId))
                throw new NullpointSerializationException(this, "DoorwayId {0} Token {1} has invalid ConnectedTileIndex {2}", gameObject.GetNodePath(), Token, ConnectedTileIndex);

            DoorwayId[] connectedTileDoorwayIds = tileId.DoorwayIds;
            for (int i = 0; i < connectedTileDoorwayIds.Length; i++)
            {
                // The first doorway on the connected tile whose Token equals ConnectedDoorwayToken
                // is linked, and the search stops there.
                if (ConnectedDoorwayToken != connectedTileDoorwayIds[i].Token) continue;
                Doorway.ConnectedDoorway = connectedTileDoorwayIds[i].Doorway;
                break;
            }

            // Throws when no token matched and ConnectedDoorway is still unset. A ConnectedDoorway
            // that was already set before the call also passes this check.
            if (!Doorway.ConnectedDoorway)
                throw new NullpointSerializationException(this, "DoorwayId {0} Token {1} could not locate ConnectedDoorwayToken {2} on Tile {3}",
                    gameObject.GetNodePath(), Token, ConnectedDoorwayToken, tileId.gameObject.GetNodePath());
        }
    }
}
