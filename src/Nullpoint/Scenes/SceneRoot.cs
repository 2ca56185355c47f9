/*
 * Marks the top object of a scene's content hierarchy and links it to a SceneEntity. Static
 * helpers find a root by searching all active roots, by climbing a transform's parent chain, or by
 * matching the linked entity.
 */
using System;
using RENNOTIA.Nullpoint.Drawer;
using RENNOTIA.Nullpoint.Entities;
using RENNOTIA.Nullpoint.Core;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Scenes {
    public class SceneRoot : MonoBehaviour {

        [SerializeField]
        [SceneRootEntity]
        private SceneEntity _entity;

        /// <summary>
        /// Will be set by the content build scripts if this scene file actually had this game object present when it was being loaded.
        /// </summary>
        [NonSerialized]
        public bool wasLoaded = false;

        public SceneEntity Entity { get { return _entity; } set { _entity = value; } }

        // should be used at the inspector, when the user pust it into the scene.
        string GenerateGuid() {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Requires exactly one active SceneRoot. More than one always throws. None throws unless
        /// errorsAsExceptions is false, in which case it logs an error and returns null.
        /// </summary>
        public static SceneRoot Get(bool errorsAsExceptions = true){
            SceneRoot[] roots = FindObjectsOfType<SceneRoot>();
            if(roots == null || roots.Length == 0){
                if(errorsAsExceptions)
                    throw new NullpointContentException("There is no SceneRoot in the scene, this is required."); ;
                Debug.LogError("No SceneRoot Components were found in this Scene.");
            }
            else if(roots.Length > 1){
                throw new NullpointContentException("Multiple SceneRoot Components detected. There should be only one in a given scene.");
            }
            else return roots[0];
            return null;
        }

        public virtual bool CheckValidityOfHierarchy(){
            bool valid = false;

            // During play or in a build this always reports invalid; in the editor a root is valid
            // only when it has no parent.
            if(Application.isEditor && !Application.isPlaying){
                valid = transform.parent == null;
            }

            return valid;
        }

        public T[] GetObjectsOfType<T>() where T : UnityEngine.Component {
            return FindObjectsOfType<T>(this);
        }

        public static T[] FindObjectsOfType<T>(SceneRoot root) where T : UnityEngine.Component {
            // Passing true includes inactive objects, and the root's own object is searched too.
            return root.gameObject.GetComponentsInChildren<T>(true);
        }

        /// <summary>
        /// <para> Climbs the scene node tree to its top object and reads the SceneRoot component there. </para>
        /// </summary>
        /// <returns>Returns the entity of the root at the top of the tree </returns>
        public static SceneEntity GetSceneRootEntity(Transform t) {
            // Climbs to the topmost ancestor; the result is null when that top object carries no
            // SceneRoot.
            Transform pathNode = t;
            Transform parentNode = pathNode.parent;
            while (parentNode != null) {
                pathNode = parentNode;
                parentNode = pathNode.parent;
            }

            SceneRoot rootComponent = pathNode.GetComponent<SceneRoot>();
            return rootComponent == null ? null : rootComponent._entity;
        }

        /// <summary>
        /// Searches ancestors only, starting at the parent, so a SceneRoot on the component's own
        /// object is never returned. Returns null when no ancestor has one.
        /// </summary>
        public static SceneRoot GetSceneRootOfObject(Component component) {
            Transform pathNode = component.transform;
            Transform parentNode = pathNode.parent;
            if(parentNode == null)
                return null;

            while(parentNode != null && parentNode.GetComponent<SceneRoot>() == null){
                pathNode = parentNode;
                parentNode = pathNode.parent;
            }

            return parentNode == null ? null : parentNode.GetComponent<SceneRoot>();
        }
        
        public static SceneRoot GetSceneRoot(Transform t) {
            Transform pathNode = t;
            Transform parentNode = pathNode.parent;
            while(parentNode != null) {
                pathNode = parentNode;
                parentNode = pathNode.parent;
            }
            
            return pathNode.GetComponent<SceneRoot>();
        }

        public static SceneRoot GetSceneRootByEntity(SceneEntity entity){
            // Linear search over active roots; the first match wins, and null is returned when
            // none match.
            SceneRoot[] roots = FindObjectsOfType<SceneRoot>();
            if(roots == null)
                return null;

            for(int i = 0; i < roots.Length; ++i){
                if (roots[i]._entity == entity)
                    return roots[i];
            }
            return null;
        }

        public static SceneRoot GetSceneRootForTransform(Transform targetTransform) {
            return GetSceneRoot(targetTransform);
        }

        public static SceneEntity GetSceneRootEntityForTransform(Transform targetTransform) {
            return GetSceneRootEntity(targetTransform);
        }
    }
}
