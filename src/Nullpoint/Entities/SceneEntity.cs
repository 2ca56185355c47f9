/*
 * Asset describing one scene: its name, asset path, an identifying GUID and three enum settings.
 * Generate builds an in-memory entity from a scene path and works out where to save it. The save
 * path mirrors the scene's subfolder under Assets/Scenes inside a Resources folder, which lets All
 * load every saved entity back. Validate reports each missing or inconsistent field, IsMatch
 * compares the enums with level settings, and GetSceneRoot finds the loaded SceneRoot that refers
 * to this asset.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Scenes;

namespace RENNOTIA.Nullpoint.Entities {
    public class SceneEntity : Entity {
        /// <summary>
        /// ASSET_FILE_LOCATION is RESOURCE_LOCATION inside a Resources folder, so assets saved at
        /// paths from DeriveFilePath are found by All.
        /// </summary>
        public const string ASSET_FILE_LOCATION     = "Assets/Resources/Entities/Scenes/";
        public const string RESOURCE_LOCATION       = "Entities/Scenes";
        public const string SCENE_ASSET_LOCATION    = "Assets/Scenes/";

        /// <summary>
        /// Name of the scene: e.g.: My_Test_Scene
        /// </summary>
        public string sceneName;
        /// <summary>
        /// Full asset path to the scene: e.g. Assets/Scenes/Debug/My_Test_Scene.unity
        /// </summary>
        public string scenePath;
        /// <summary>
        /// A GUID assigned to this scene entity that can be used to detect if a SceneRoot is assigned to the right SceneEntity.
        /// </summary>
        public string sceneGUID;

        public TilesetType tilesetType;
        public GameType gameType;
        public GeneratorType generatorType;

        /// <summary>
        /// Returns the fixed scene folder; the argument is not used.
        /// </summary>
        public static string SceneAssetLocation(SceneEntity baseEntity)
        {
            return SceneEntity.SCENE_ASSET_LOCATION;
        }

        /// <summary>
        /// Example: Assets/Scenes/Debug/My_Test_Scene.unity with sceneName My_Test_Scene gives
        /// Assets/Scenes/Debug. This relies on scenePath ending in sceneName plus .unity, and every
        /// occurrence of that piece is removed.
        /// </summary>
        public string ContainingPath { get { return scenePath.Replace("/" + sceneName + ".unity", string.Empty); } }

        /// <summary>
        /// Searches the loaded SceneRoot objects on each call and returns the first whose Entity is
        /// this asset, or null.
        /// </summary>
        public SceneRoot GetSceneRoot() {
            var sceneRoots = FindObjectsOfType<SceneRoot>();
            for(int i = 0; i < sceneRoots.Length; i++) {
                if(sceneRoots[i].Entity == this) {
                    return sceneRoots[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The entity exists only in memory, and the caller gets the path to save it at. sceneGUID
        /// and the localized name are left unset, so Validate reports both until they are assigned.
        /// </summary>
        public static SceneEntity Generate(string scenePath, out string filePath) {
            var entity = GenerateSceneEntity<SceneEntity>(Path.GetFileNameWithoutExtension(scenePath));
            entity.scenePath = scenePath;
            filePath = DeriveFilePath(entity);
            return entity;
        }

        /// <summary>
        /// Generic so subclasses get the same setup; n becomes sceneName.
        /// </summary>
        internal static T GenerateSceneEntity<T>(string n) where T : SceneEntity {
            T entity = CreateInstance<T>();
            entity.sceneName = n;
            return entity;
        }

        internal static string DeriveFilePath(SceneEntity entity)
        {
            // Example: for Assets/Scenes/Debug/My_Test_Scene.unity this gives
            // Assets/Resources/Entities/Scenes/Debug/My_Test_Scene_SceneEntity.asset.
            return ASSET_FILE_LOCATION + GetVaryingFilePath(entity) + entity.sceneName + "_SceneEntity.asset";
        }

        public static string GetVaryingFilePath(SceneEntity baseEntity)
        {
            return GetVaryingFilePath(baseEntity.scenePath);
        }

        /// <summary>
        /// Expects a path starting with Assets/Scenes/. Example:
        /// Assets/Scenes/Debug/My_Test_Scene.unity loses its 14-character prefix and then its file
        /// name, leaving Debug/; a scene directly in Assets/Scenes gives an empty string. A path
        /// shorter than the prefix throws.
        /// </summary>
        public static string GetVaryingFilePath(string baseScenePath)
        {
            string filename = Path.GetFileName(baseScenePath);
            string start = baseScenePath.Remove(0, SceneEntity.SCENE_ASSET_LOCATION.Length);
            return start.Remove(start.Length - filename.Length);
        }
        
        public static SceneEntity[] All() {
            return Resources.LoadAll<SceneEntity>(SceneEntity.RESOURCE_LOCATION);
        }

        public override bool Validate(bool logImmediately) {
            // Every check runs without stopping at the first failure, so with logImmediately set,
            // each problem gets its own warning.
            bool success = ValidateName(GetType().Name, logImmediately);

            if (string.IsNullOrEmpty(sceneName)) {
                if(logImmediately) Log.Warning(this, "SceneEntity '{0}' doesn't have its sceneName set.", name);
                success = false;
            }

            if (string.IsNullOrEmpty(scenePath)) {
                if (logImmediately) Log.Warning(this, "SceneEntity '{0}' doesn't have its scenePath set.", name);
                success = false;
            }

            // GetFileNameWithoutExtension returns null for a null path, so a missing path and a
            // missing name together do not also trip this check.
            if (Path.GetFileNameWithoutExtension(scenePath) != sceneName) {
                if (logImmediately) Log.Warning(this, "SceneEntity '{0}' has a sceneName ({1}) that doesn't match its scenePath ({2})", name, sceneName, scenePath);
                success = false;
            }

            if (string.IsNullOrEmpty(sceneGUID)) {
                if (logImmediately) Log.Warning(this, "SceneEntity '{0}' doesn't have its sceneGUID set.", name);
                success = false;
            }

            return success;
        }

        public bool IsMatch(LevelSettings settings) {
            // All three settings must be equal for a match.
            if(settings.gameType != gameType) { return false; }
            if(settings.generatorType != generatorType) { return false; }
            if(settings.tilesetType != tilesetType) { return false; }
            return true;
        }
    }
}
