/*
 * Saves and rebuilds one generated tile. Serialize copies the tile's transform, token and
 * placement data, then stores each local prop set's active value and each doorway's connection as
 * parallel arrays keyed by token. Deserialize instantiates the prefab found by that token,
 * rebuilds placement, and matches saved keys to the new instance's components by token, warning
 * about keys found on only one side. Connections are stored as a tile index and a doorway token
 * rather than object references, and Deserialize registers connected doorways with the manager so
 * the reference can be fixed later.
 */
using DunGen;
using DunGen.Graph;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Scenes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Serialization
{
	[Serializable]
	public class TileSave : EnvironmentSave
	{
		public int PathDepth;
		public float NormalizedPathDepth;
		public int BranchDepth;
		public float NormalizedBranchDepth;
		public bool IsOnMainPath;
		public Bounds Bounds;

		/// <summary>
		/// Parallel arrays: LocalPropSetKeys[i] is a prop set's token and LocalPropSetValues[i] is
		/// its active value; Deserialize throws if their lengths differ.
		/// </summary>
		public string[] LocalPropSetKeys;
		public int[] LocalPropSetValues;

		/// <summary>
		/// Three parallel arrays per doorway: its token, the reference-lookup index of the
		/// connected tile (-1 when unconnected) and the connected doorway's token (null when
		/// unconnected).
		/// </summary>
		public string[] DoorwayKeys;
		public int[] DoorwayConnectedTileIndex;
		public string[] DoorwayConnectedDoorwayToken;

		/// <summary>
		/// referenceLookup must already contain every Tile that a connected doorway leads to, so it
		/// has to be filled for all tiles before any tile is serialized.
		/// </summary>
		public void Serialize(TileId tileId, Dictionary<UnityEngine.Object, int> referenceLookup)
		{
			Position = tileId.transform.position;
			EulerRotation = tileId.transform.eulerAngles;
			Token = tileId.Token;
			// Deserialize finds the prefab by this token, so a tile without one could not be
			// rebuilt.
			if(string.IsNullOrEmpty(Token))
			{
				throw new NullpointSerializationException(tileId, "Tile {0} has no token set", tileId.gameObject.GetNodePath());
			}

			DunGen.Tile tile = tileId.Tile;

			tile.Placement.Serialize(this);

			LocalPropSetId[] localPropSetIds = tileId.LocalPropSetIds;
			// Arrays are sized for every id, filled only for live entries, then trimmed to count,
			// so destroyed components leave no gaps; for example, 4 ids with one destroyed give
			// arrays of length 3.
			Array.Resize(ref LocalPropSetKeys, localPropSetIds.Length);
			Array.Resize(ref LocalPropSetValues, localPropSetIds.Length);

			int count = 0;
			for(int i = 0; i < localPropSetIds.Length; ++i)
			{
				LocalPropSetId localPropSetId = localPropSetIds[i];
				if(!localPropSetId) continue;

				LocalPropSet localPropSet = localPropSetIds[i].LocalPropSet;
				// Only sets that always pick exactly one prop are accepted, because a single int
				// ActiveValue is stored per set.
				if(localPropSet.PropCount.Min != 1 || localPropSet.PropCount.Max != 1)
				{
					throw new NullpointSerializationException(localPropSet, "LocalPropSet {0} has PropCount != 1, this is unsupported by save format", localPropSet.gameObject.GetNodePath());
				}
				LocalPropSetKeys[count] = localPropSetId.Token;
				LocalPropSetValues[count] = localPropSetId.ActiveValue;
				count++;
			}

			Array.Resize(ref LocalPropSetKeys, count);
			Array.Resize(ref LocalPropSetValues, count);

			DoorwayId[] doorwayIds = tileId.DoorwayIds;
			Array.Resize(ref DoorwayKeys, doorwayIds.Length);
			Array.Resize(ref DoorwayConnectedTileIndex, doorwayIds.Length);
			Array.Resize(ref DoorwayConnectedDoorwayToken, doorwayIds.Length);

			count = 0;
			for(int i = 0; i < doorwayIds.Length; ++i)
			{
				DoorwayId doorwayId = doorwayIds[i];
				if(!doorwayId) continue;

				DoorwayKeys[count] = doorwayId.Token;

				Doorway doorway = doorwayId.Doorway;
				if(doorway.ConnectedDoorway)
				{
					DunGen.Tile doorwayTile = doorway.ConnectedDoorway.Tile;

					if(!doorwayTile)
					{
						throw new NullpointSerializationException(doorway, "Doorway {0} Token {1} is Connected but does not connect to Tile", doorway.name, DoorwayKeys[count]);
					}

					int tileIndex;
					// A neighbour tile with no index in the lookup makes the save fail instead of
					// storing a dangling link.
					if(!referenceLookup.TryGetValue(doorwayTile, out tileIndex))
					{
						throw new NullpointSerializationException(doorway, "Doorway {0} Token {1} connects to Tile {2} not in referenceLookup", doorway.name, DoorwayKeys[count], doorwayTile.gameObject.GetNodePath());
					}
					DoorwayConnectedTileIndex[count] = tileIndex;
					DoorwayConnectedDoorwayToken[count] = doorway.ConnectedDoorway.GetComponent<DoorwayId>().Token;
				}
				else
				{
					DoorwayConnectedTileIndex[count] = -1;
					DoorwayConnectedDoorwayToken[count] = null;
				}
				count++;
			}

			Array.Resize(ref DoorwayKeys, count);
			Array.Resize(ref DoorwayConnectedTileIndex, count);
			Array.Resize(ref DoorwayConnectedDoorwayToken, count);

		}

		/// <summary>
		/// parent may be null, which leaves the new instance where Instantiate placed it.
		/// </summary>
		public TileId Deserialize(SerializationManager manager, GameObject parent)
		{
			// The cast throws if the token resolves to something other than a GameObject.
			GameObject prefab = (GameObject) manager.ObjectByToken(ResourceTypes.TileToken, Token);
			GameObject gameObject = UnityEngine.Object.Instantiate(prefab, Position, Quaternion.Euler(EulerRotation));
			if(!gameObject)
			{
				throw new NullpointSerializationException(manager, "Failed to generate instance for {0} : {1}", ResourceTypes.TileToken, Token);
			}

			if(parent != null)
			{
				gameObject.ReparentTo(parent);
			}

			TileId tileId = gameObject.GetComponent<TileId>();
			if(!tileId)
			{
				throw new NullpointSerializationException(manager, "Failed to locate TileId component for {0} : {1}", ResourceTypes.TileToken, Token);
			}

			// Placement is rebuilt from this save instead of being taken from the prefab; the
			// doorway loop below fills its UsedDoorways and UnusedDoorways lists.
			tileId.Tile.Placement = new TilePlacementData(tileId.Tile, this);

			LocalPropSetId[] localPropSetIds = tileId.LocalPropSetIds;
			// Components are mapped by token, and matched entries are removed later, so what
			// remains afterwards exists on the prefab but not in the save. Duplicate tokens would
			// make matching ambiguous, so they throw.
			Dictionary<string, LocalPropSetId> localPropSetIdDictionary = new Dictionary<string, LocalPropSetId>(localPropSetIds.Length);
			for(int i = 0; i < localPropSetIds.Length; ++i)
			{
				if(localPropSetIdDictionary.ContainsKey(localPropSetIds[i].Token))
				{
					throw new NullpointSerializationException(localPropSetIds[i], "Duplicate token values {0} for LocalPropSetId {1}", localPropSetIds[i].Token, localPropSetIds[i].gameObject.GetNodePath());
				}

				localPropSetIdDictionary.Add(localPropSetIds[i].Token, localPropSetIds[i]);
			}

			if(LocalPropSetKeys.Length != LocalPropSetValues.Length)
			{
				throw new NullpointSerializationException(null, "Mismatch between LocalPropSetKeys {0} and LocalPropSetValues {1}", LocalPropSetKeys.Length, LocalPropSetValues.Length);
			}

			for(int i = 0; i < LocalPropSetKeys.Length; ++i)
			{
				string localPropSetToken = LocalPropSetKeys[i];
				LocalPropSetId localPropSetId;
				if(localPropSetIdDictionary.TryGetValue(localPropSetToken, out localPropSetId))
				{
					localPropSetId.ActiveValue = LocalPropSetValues[i];
					localPropSetIdDictionary.Remove(localPropSetToken);
				}
				else
				{
					SerializationManager.Log.Warning(gameObject, "Unable to locate corresponding instanced LocalPropSet for token {0}, no value will be applied", localPropSetToken);
				}
			}

			// Prop sets that are not in the save get ActiveValue 0; destroyed components fail the
			// check and are skipped.
			foreach(KeyValuePair<string, LocalPropSetId> i in localPropSetIdDictionary)
			{
				if(i.Value)
				{
					SerializationManager.Log.Warning(gameObject, "Unable to locate corresponding saved LocalPropSet for {0} token {1}, default value will be applied", i.Value.gameObject.GetNodePath(), i.Key);
					i.Value.ActiveValue = 0;
				}

			}

			DoorwayId[] doorwayIds = tileId.DoorwayIds;
			Dictionary<string, DoorwayId> doorwayDictionary = new Dictionary<string, DoorwayId>(doorwayIds.Length);
			for(int i = 0; i < doorwayIds.Length; ++i)
			{
				if(doorwayDictionary.ContainsKey(doorwayIds[i].Token))
				{
					throw new NullpointSerializationException(doorwayIds[i], "Duplicate token values {0} for DoorwayId {1}", doorwayIds[i].Token, doorwayIds[i].gameObject.GetNodePath());
				}

				doorwayDictionary.Add(doorwayIds[i].Token, doorwayIds[i]);
			}

			// The three doorway arrays are indexed together, so any difference in length means the
			// data cannot be matched.
			if(DoorwayKeys.Length != DoorwayConnectedTileIndex.Length || DoorwayKeys.Length != DoorwayConnectedDoorwayToken.Length)
			{
				throw new NullpointSerializationException(null, "Mismatch between DoorwayKeys {0}, DoorwayConnectedTileIndex {1}, DoorwayConnectedDoorwayToken {2}", DoorwayKeys.Length, DoorwayConnectedTileIndex.Length, DoorwayConnectedDoorwayToken.Length);
			}

			for(int i = 0; i < DoorwayKeys.Length; ++i)
			{
				string doorwayToken = DoorwayKeys[i];
				DoorwayId doorwayId;
				if(doorwayDictionary.TryGetValue(doorwayToken, out doorwayId))
				{
					// Each doorway is bound to the new tile before its connection data is stored.
					doorwayId.Doorway.Tile = tileId.Tile;

					doorwayId.ConnectedTileIndex = DoorwayConnectedTileIndex[i];
					doorwayId.ConnectedDoorwayToken = DoorwayConnectedDoorwayToken[i];
					doorwayDictionary.Remove(doorwayToken);

					List<GameObject> objectsToRemove;

					// -1 marks an unconnected doorway. Connected doorways are registered for the
					// manager to resolve their index and token later, drop their AddWhenNotInUse
					// objects and count as used. Unconnected doorways drop their AddWhenInUse
					// objects and count as unused.
					if(doorwayId.ConnectedTileIndex != -1)
					{
						manager.RegisterForReferenceFix(doorwayId);
						objectsToRemove = doorwayId.Doorway.AddWhenNotInUse;

						tileId.Tile.Placement.UsedDoorways.Add(doorwayId.Doorway);
					}
					else
					{
						objectsToRemove = doorwayId.Doorway.AddWhenInUse;
						tileId.Tile.Placement.UnusedDoorways.Add(doorwayId.Doorway);
					}

					// DestroyImmediate removes the objects before this method returns, not at the
					// end of the frame.
					for(int l = 0; l < objectsToRemove.Count; ++l)
					{
						if(objectsToRemove[l])
						{
							UnityEngine.Object.DestroyImmediate(objectsToRemove[l]);
						}
					}
				}
				else
				{
					SerializationManager.Log.Warning(gameObject, "Unable to locate corresponding instanced Doorway for token {0}, no value will be applied", doorwayToken);
				}
			}

			// Doorways on the prefab that are missing from the save lose only their AddWhenInUse
			// objects; they are not added to either placement list.
			foreach(KeyValuePair<string, DoorwayId> i in doorwayDictionary)
			{
				SerializationManager.Log.Warning(gameObject, "Unable to located corresponding saved Doorway for token {0}, will be tagged as not in use", i.Key);

				i.Value.Doorway.Tile = tileId.Tile;

				List<GameObject> objectsToRemove = i.Value.Doorway.AddWhenInUse;
				for(int l = 0; l < objectsToRemove.Count; ++l)
				{
					if(objectsToRemove[l])
					{
						UnityEngine.Object.DestroyImmediate(objectsToRemove[l]);
					}
				}
			}

			tileId.Tile.AddTriggerVolume();

			return tileId;
		}
	}
}
