using System.IO;
using UnityEngine;

namespace RENNOTIA.Core
{
    /// <summary>
    /// Converts between project asset paths ("Assets/...") and the paths the game loads them by.
    /// </summary>
    public static class AssetDirectoryUtility
    {
        const string RESOURCES_FOLDER = "Resources/";

        /// <summary>
        /// The path Resources.Load takes for an asset under a Resources folder: the part after the
        /// last "Resources/" without its extension, e.g. "Assets/Resources/ResourceIndex.asset"
        /// gives "ResourceIndex".
        /// </summary>
        public static string GetResourceRelativePath(string assetPath)
        {
            string path = assetPath.Replace('\\', '/');
            int folder = path.LastIndexOf(RESOURCES_FOLDER);
            if (folder >= 0)
            {
                path = path.Substring(folder + RESOURCES_FOLDER.Length);
            }

            int extension = path.LastIndexOf('.');
            return extension > path.LastIndexOf('/') ? path.Substring(0, extension) : path;
        }

        /// <summary>
        /// The absolute path of a path relative to the project folder (the one holding
        /// "Assets"); an empty path gives the project folder with a trailing slash.
        /// </summary>
        public static string GetFullPath(string relative)
        {
            return Path.GetDirectoryName(Application.dataPath).Replace('\\', '/') + "/" + relative;
        }
    }
}
