using RENNOTIA.Nullpoint.Entities;
using RENNOTIA.Nullpoint.Managers;

namespace RENNOTIA.Nullpoint.Scenes
{
    /// <summary>
    /// Finds the listed scene (SceneListing) for a level's settings or a scene entity.
    /// </summary>
    public class SceneManager
    {
        private static SceneManager _instance;

        public static SceneManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SceneManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The scene of the first scene entity whose types match the settings.
        /// </summary>
        public Scene GetScene(LevelSettings settings)
        {
            SceneEntity[] entities = SceneEntity.All();
            for (int i = 0; i < entities.Length; i++)
            {
                if (entities[i].IsMatch(settings))
                {
                    return GetScene(entities[i]);
                }
            }

            throw new NullpointContentException("No SceneEntity matches the level settings {0}, {1}, {2}.",
                settings.gameType, settings.generatorType, settings.tilesetType);
        }

        public Scene GetScene(SceneEntity entity)
        {
            return SceneListing.Instance.GetScene(entity.sceneName);
        }
    }
}
