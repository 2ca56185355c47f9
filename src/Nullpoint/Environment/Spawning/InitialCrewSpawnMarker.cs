/*
 * Registers itself with the LevelDirector as an InitialCrewSpawnMarker on Awake and unregisters on
 * destroy, skipping that call while the director reports it is shutting down.
 */
using RENNOTIA.Nullpoint.Core;

namespace RENNOTIA.Nullpoint.Environment.Spawning
{
    public class InitialCrewSpawnMarker : InitialEntityMarker
    {
        protected override void Awake()
        {
            base.Awake();
            Managers.LevelDirector.Instance.Track<InitialCrewSpawnMarker>(this);
        }

        private void OnDestroy()
        {
            if (!Managers.LevelDirector.ShuttingDown)
            {
                Managers.LevelDirector.Instance.UnTrack<InitialCrewSpawnMarker>(this);
            }
        }
    }
}
