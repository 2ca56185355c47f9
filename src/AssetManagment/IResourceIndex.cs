using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace RENNOTIA.AssetManagment
{
    /// <summary>
    /// Lookup of assets by Guid. Most queries come as a string overload and a System.Guid overload,
    /// and both should give the same result for the same id. GuidExists accepting a Guid does not
    /// mean Load succeeds, so always null-check what Load returns. Assets stored in one Blob share
    /// the same returned path. When the individual asset matters, use TryGuidToResourceIndexEntry,
    /// whose entry carries the BlobId; when it returns false the entry is null. ValidateGuid goes
    /// beyond GuidExists by also checking the asset type, given as a System.Type or as an int flag.
    /// </summary>
    public interface IResourceIndex
    {
        /// <summary>
        /// Gets the dictionary of AssetType -> [CachedId, Resource Path, BlobId, AssetType, TypeData]. Use AssetTypeCycler to access.
        /// </summary>
        Dictionary<int, List<ResourceIndexEntry>> AssetTypeToAllEntries { get; }

        /// <summary>
        /// Converts the guid to a resource path. If the asset exist in a Blob, the path will only contain the Blob's path.
        /// </summary>
        string GuidToResourcePath(System.Guid guid);

        /// <summary>
        /// Converts the Guid to a resource path. If the asset exist in a Blob, the path will only contain the Blob's path.
        /// </summary>
        /// <param name="guid">Guid to convert.</param>
        string GuidToResourcePath(string guid);

        /// <summary>
        /// Gets the path of the Guid
        /// </summary>
        /// <param name="guid">Guid as string</param>
        /// <param name="entry">ResourceIndexEntry; null if not found</param>
        bool TryGuidToResourceIndexEntry(string guid, out ResourceIndexEntry entry);

        /// <summary>
        /// Gets the path of the Guid
        /// </summary>
        /// <param name="guid">Guid as a .Net Guid</param>
        /// <param name="entry">ResourceIndexEntry; null if not found</param>
        bool TryGuidToResourceIndexEntry(System.Guid guid, out ResourceIndexEntry entry);

        /// <summary>
        /// Checks if a Guid exist in this Index.
        /// </summary>
        /// <param name="guid">Guid as string</param>
        bool GuidExists(string guid);

        /// <summary>
        /// Checks if a Guid exist in this Index.
        /// </summary>
        /// <param name="guid">Guid as a .Net Guid</param>
        bool GuidExists(System.Guid guid);

        /// <summary>
        /// Loads an asset and returns a true .Net object reference to it.
        /// Will always return an object, but it's not guarantied to return non-null, even if guid pointed to a valid resource.
        /// </summary>
        /// <typeparam name="TObject">The object type to cast the resources as.</typeparam>
        /// <param name="guid">Guid as a string</param>
        TObject Load<TObject>(string guid) where TObject : UnityEngine.Object;

        /// <summary>
        /// Loads an asset and returns a true .Net object reference to it.
        /// Will always return an object, but it's not guarantied to return non-null, even if guid pointed to a valid resource.
        /// </summary>
        /// <typeparam name="TObject">The object type to cast the resources as.</typeparam>
        /// <param name="guid">Guid as a .Net Guid</param>
        TObject Load<TObject>(System.Guid guid) where TObject : UnityEngine.Object;

        /// <summary>
        /// Validates that the guid is within this resource index and that it points to a resource of assetType.
        /// </summary>
        /// <param name="guid">Guid to validate as string</param>
        /// <param name="assetType">Type of asset that should be pointed to</param>
        bool ValidateGuid(string guid, System.Type assetType);

        /// <summary>
        /// Validates that the guid is within this resource index and that it points to a resource of assetFlag.
        /// </summary>
        /// <param name="guid">Guid to validate as string</param>
        /// <param name="assetFlag">assetFlag that should be pointed to</param>
        bool ValidateGuid(string guid, int assetFlag);

        /// <summary>
        /// Gets all assets in this resource index that match the type indicated by assetFlag. 
        /// </summary>
        List<ResourceIndexEntry> GetAssetsOfType(int assetFlag);

        /// <summary>
        /// Get all paths of this asset type under a certain directory.
        /// </summary>
        List<string> GetAssetPathsInPath(string path, int assetFlag);
    }
}
