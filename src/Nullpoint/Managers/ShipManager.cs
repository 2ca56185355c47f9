using System.Linq;
using RENNOTIA.Nullpoint.Environment.Spawning;
using RENNOTIA.Nullpoint.Serialization;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Managers
{
    /// <summary>
    /// Keeps the ship of a SuperStructure level: spawned new at a ship marker, or handed over when
    /// a save restores it.
    /// </summary>
    public class ShipManager : MonoBehaviour
    {
        #region Instance Properties

        public CompoundEntity ShipEntity { get; private set; }

        #endregion
        #region Instance Methods

        /// <summary>
        /// Spawns the ship prefab at the first initial ship marker, or else the first existing one.
        /// </summary>
        public void SpawnShipAgent()
        {
            Transform marker = LevelDirector.Instance.All<InitialShipSpawnMarker>().Select(x => x.transform).FirstOrDefault()
                               ?? LevelDirector.Instance.All<ExistingShipSpawnMarker>().Select(x => x.transform).FirstOrDefault();
            if (marker == null)
            {
                throw new NullpointException("Unable to spawn the ship because there are no ship spawn markers in the scene.");
            }

            ShipEntity = Instantiate(SerializationManager.Instance.ShipPrefab, marker.position, marker.rotation);
        }

        public void OnDeserialize(CompoundEntity entity)
        {
            ShipEntity = entity;
        }

        #endregion
    }
}
