/*
 * Spawns the selected prefab, lets the first Randomizer found on it or its children randomize it,
 * then places it at the marker; as a StaticSpawnMarker it also removes itself after spawning when
 * oneShot is set.
 */
namespace RENNOTIA.Nullpoint.Environment.Spawning
{
    public class RandomizedSpawnMarker : StaticSpawnMarker
    {
        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Spawn(SpawnerData selectedData)
        {
            // Spawning is skipped only when a parent exists and is itself inactive.
            if (this.transform.parent == null || this.transform.parent.gameObject.activeSelf)
            {
                var obj = selectedData.Instantiate();
                var randomizer = obj.GetComponentInChildren<Randomizer>();
                if (randomizer != null)
                {
                    randomizer.Randomize();
                }
                obj.transform.position = this.transform.position;
                obj.transform.forward = this.transform.forward;

                Managers.LevelDirector.Instance.LogSpawn(selectedData.token);
            }
        }
    }
}
