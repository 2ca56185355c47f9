/*
 * Lazily loaded singleton for the resource index asset. The first access loads it from Resources
 * using the path relative to the Resources folder and caches it in a static field; if the asset is
 * missing, it throws with a hint to rebuild the index.
 */
using System;
using RENNOTIA.AssetManagment;
using RENNOTIA.Core;
using UnityEngine;

namespace RENNOTIA.Nullpoint
{
    public class NullpointResourceIndex : ResourceIndex<ResourceTypes>
    {
        public const string INDEX_ASSET_LOCATION = "Assets/Resources/ResourceIndex.asset";

        private static NullpointResourceIndex _index;

        public static NullpointResourceIndex Index
        {
            get
            {
                if(_index == null)
                {
                    _index = Resources.Load<NullpointResourceIndex>(AssetDirectoryUtility.GetResourceRelativePath(INDEX_ASSET_LOCATION));

                    if(_index == null)
                    {
                        throw new Exception("ResourceIndex missing. Run Nullpoint/Debug/Rebuild Resource Index");
                    }
                }
                
                return _index;
            }
        }
    }
}
