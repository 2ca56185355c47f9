using RENNOTIA.Nullpoint.Scenes;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Core
{
    /// <summary>
    /// The GameManager's handle on its scene's SceneRoot, found once there is one.
    /// </summary>
    public class SceneHandle : MonoBehaviour
    {
        private SceneRoot _sceneRoot;

        public SceneRoot SceneRoot
        {
            get
            {
                if (_sceneRoot == null)
                {
                    _sceneRoot = FindObjectOfType<SceneRoot>();
                }
                return _sceneRoot;
            }
        }

        public bool HasSceneRoot()
        {
            return SceneRoot != null;
        }
    }
}
