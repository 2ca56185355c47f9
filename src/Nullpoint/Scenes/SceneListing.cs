/*
 * Loads one scene registry asset from Resources on first access to Instance and indexes it.
 * Enabled scenes go into a table keyed by file name without extension and into a name array kept
 * in listing order. Category filters lazily compute and cache the scene IDs whose paths match any
 * of their wildcard patterns. Ignore patterns decide whether a path is valid.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Utility;


namespace RENNOTIA.Nullpoint.Scenes
{
    [Serializable]
    public class Scene
    {
        public string Path;
        public string SceneID;
        public bool Enabled;

        public Scene(string path) {
            Enabled = true;
            Path = path;
            // For example, a path ending in Levels/Intro.unity gives the ID Intro.
            SceneID = System.IO.Path.GetFileNameWithoutExtension(Path);
        }

        public override string ToString()
        {
            return string.Format("'{0}' from path '{1}'", SceneID, Path);
        }
    }

    public class SceneListing : ScriptableObject
    {
        public const string SCENE_LISTING_PATH = "Scenes";

        /// <summary>
        /// Holds the names of the scene listed valid for use in the game.
        /// </summary>
        public Scene[] Scenes;

        public string[] PathIgnorePatterns = new string[] { };

        public CategoryFilter[] CategoryFilters = new CategoryFilter[] { };

        /// <summary>
        /// The names of scenes that are enabled for use and not filtered.
        /// </summary>
        public string[] SceneNames { get; private set; }

        public Dictionary<String, Scene> SceneTable{ get; private set; }
        
        
        private static SceneListing instance;

        public static SceneListing Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load(SCENE_LISTING_PATH, typeof(SceneListing)) as SceneListing;
                    instance.Initialize();
                }

                return instance;
            }
        }

        private void Initialize()
        {
            SceneTable = new Dictionary<String, Scene>();
            List<string> sceneNames = new List<string>();

            // Disabled scenes are left out; when two enabled paths share a file name, only the
            // first is kept.
            for (int i = 0; i < Scenes.Length; ++i)
            {
                if (Scenes[i].Enabled)
                {
                    string sceneID = System.IO.Path.GetFileNameWithoutExtension(Scenes[i].Path);
                    if (!SceneTable.ContainsKey(sceneID))
                    {
                        sceneNames.Add(sceneID);
                        SceneTable.Add(sceneID, Scenes[i]);
                    }
                }
            }

            SceneNames = sceneNames.ToArray();
        }

        [Serializable]
        public class CategoryFilter
        {
            public string Name;
            public string[] Patterns;

            /// <summary>
            /// Cache filled by GetFilteredNames. The copy constructor leaves it null, so a copy
            /// recomputes it.
            /// </summary>
            [NonSerialized]
            internal string[] FilteredNames = null;

            /// <summary>
            /// Copies the pattern array element by element, so later edits to either filter's
            /// patterns don't affect the other.
            /// </summary>
            public CategoryFilter(CategoryFilter other)
            {
                Name = other.Name;
                Patterns = new string[other.Patterns.Length];
                for (int i = 0; i < Patterns.Length; ++i)
                {
                    Patterns[i] = other.Patterns[i];
                }
            }
        }

        public string[] GetFilteredNames(int filterIndex)
        {
            // An index of -1 or one past the end means no filter and returns every enabled name.
            if (filterIndex == -1 || filterIndex >= CategoryFilters.Length)
            {
                return SceneNames;
            }

            CategoryFilter filter = CategoryFilters[filterIndex];

            if (filter.FilteredNames == null)
            {
                List<string> filtered = new List<string>();

                // Unlike SceneNames, a filtered list includes disabled scenes and keeps duplicate
                // IDs.
                for (int i = 0; i < Scenes.Length; ++i)
                {
                    string path = Scenes[i].Path;
                    bool add = false;
                    for (int p = 0; p < filter.Patterns.Length; ++p)
                    {
                        string pattern = filter.Patterns[p];
                        if (StringUtil.MatchWildcardString(pattern, path))
                        {
                            add = true;
                            break;
                        }
                    }

                    if (add)
                    {
                        filtered.Add(Scenes[i].SceneID);
                    }
                }

                // Computed once; changes to Patterns afterward are not reflected while
                // FilteredNames stays set.
                filter.FilteredNames = filtered.ToArray();
            }

            return filter.FilteredNames;
        }

        public bool ValidPath(string path)
        {

            // A path is invalid as soon as any ignore pattern matches, and with no patterns every
            // path is valid.
            foreach (string pattern in PathIgnorePatterns)
            {
                if (StringUtil.MatchWildcardString(pattern, path)) {
                  return false;
                }
            }

            return true;
        }

        public bool SceneExists(string sceneName)
        {
            return SceneTable.ContainsKey(sceneName);
        }

        public Scene GetScene(string sceneName)
        {
            if (SceneExists(sceneName))
            {
                return SceneTable[sceneName];
            }

            return null;
        }
    }
}
