/*
 * Maps asset GUIDs to index entries and loads the matching assets through Unity's Resources API.
 * Entries is the only serialized state; after Unity deserializes the object, OnAfterDeserialize
 * rebuilds three lookups from it: by parsed GUID, by asset path and by integer asset type. Lookups
 * accept GUIDs as strings or Guid values. The TEnum overloads convert the enum to int and then
 * call the explicit IResourceIndex methods, so every type comparison is between plain integers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RENNOTIA.Core;
using UnityEngine.Serialization;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

namespace RENNOTIA.AssetManagment
{
    public abstract class ResourceIndex<TEnum> : ScriptableObject, IResourceIndex, ISerializationCallbackReceiver where TEnum : struct, IConvertible
    {
        public int Version;
        public List<ResourceIndexEntry> Entries;

        //Transient data
        [NonSerialized]
        public Dictionary<Guid, ResourceIndexEntry> GuidToEntry;
        [NonSerialized]
        public Dictionary<string, ResourceIndexEntry> AssetPathToEntry;
        /// <summary>
        /// Groups entries by their integer AssetType. It has a private setter and is assigned only
        /// in OnAfterDeserialize, so type queries depend on that method having run.
        /// </summary>
        public Dictionary<int, List<ResourceIndexEntry>> AssetTypeToAllEntries { get; private set; }

        public UnityEvent Changed = new UnityEvent();

        protected ResourceIndex()
        {
        }

        /// <summary>
        /// True only when the GUID parses, is in the index and its entry's AssetType equals
        /// assetFlag exactly.
        /// </summary>
        bool IResourceIndex.ValidateGuid(string guid, int assetFlag)
        {
            ResourceIndexEntry entry;
            if (TryGuidToResourceIndexEntry(guid, out entry)) { return assetFlag == entry.AssetType; }
            return false;
        }

        /// <summary>
        /// Returns the index's own list for that type, not a copy, so a caller that adds to it
        /// changes the index; an unknown type yields a fresh empty list.
        /// </summary>
        List<ResourceIndexEntry> IResourceIndex.GetAssetsOfType(int assetType)
        {
            List<ResourceIndexEntry> list;
            if (!AssetTypeToAllEntries.TryGetValue(assetType, out list)) { list = new List<ResourceIndexEntry>(); }
            return list;
        }

        List<string> IResourceIndex.GetAssetPathsInPath(string path, int assetType)
        {
            var entries = new List<string>();

            // Directory.Exists checks the real file system, so a path that is not an existing
            // folder logs a warning and returns an empty list.
            if(!Directory.Exists(path))
            {
                Debug.LogWarning(string.Format("Path needs to be a folder {0}", path));
                return entries;
            }

            List<ResourceIndexEntry> list;
            if(AssetTypeToAllEntries.TryGetValue(assetType,out list))
            {
                for(int i = 0; i < list.Count; i++)
                {
                    // Substring test, so path may match anywhere in the asset path. Asset paths
                    // are collected.
                    if(list[i].AssetPath.Contains(path))
                    {
                        entries.Add(list[i].AssetPath);
                    }
                }
            }
            return entries;
        }

        /// <summary>
        /// Rebuild transient data after loading from disk
        /// </summary>
        public void OnAfterDeserialize()
        {
            // A missing list is replaced by an empty one, so the loop and later lookups never meet
            // null.
            if (Entries == null) { Entries = new List<ResourceIndexEntry>(); }
            GuidToEntry = new Dictionary<Guid, ResourceIndexEntry>();
            AssetPathToEntry = new Dictionary<string, ResourceIndexEntry>();
            AssetTypeToAllEntries = new Dictionary<int, List<ResourceIndexEntry>>();
            for (int i = 0; i < Entries.Count; i++)
            {
                var entry = Entries[i];
                try
                {
                    // An entry whose Guid text fails to parse is skipped with a warning and is
                    // left out of all three lookups. A duplicate GUID or asset path makes Add
                    // throw ArgumentException, which this catch does not handle.
                    var assetGUID = new Guid(entry.Guid);
                    GuidToEntry.Add(assetGUID, entry);
                    AssetPathToEntry.Add(entry.AssetPath, entry);

                    List<ResourceIndexEntry> list;
                    if (!AssetTypeToAllEntries.TryGetValue(entry.AssetType, out list))
                    {
                        list = new List<ResourceIndexEntry>();
                        AssetTypeToAllEntries.Add(entry.AssetType, list);
                    }
                    list.Add(entry);
                }
                catch (FormatException)
                {
                    UnityEngine.Debug.LogWarning(string.Format("Unable to parse assetGUID for {0} - {1}", Entries[i].AssetPath, Entries[i].Guid), this);
                }
            }
        }

        /// <summary>
        /// Nothing needs writing back, because the dictionaries are derived from Entries and Unity
        /// serializes Entries directly.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }

        /// <summary>
        /// An unknown GUID gives string.Empty rather than null.
        /// </summary>
        public string GuidToResourcePath(Guid guid)
        {
            ResourceIndexEntry entry;
            if (TryGuidToResourceIndexEntry(guid, out entry))
            {
                return entry.ResourcePath;
            }
            return string.Empty;
        }
        /// <summary>
        /// Null, empty or badly formatted text returns false with entry left null instead of
        /// throwing.
        /// </summary>
        public bool TryGuidToResourceIndexEntry(string guid, out ResourceIndexEntry entry)
        {
            entry = null;
            if (string.IsNullOrEmpty(guid)) { return false; }

            Guid assetGUID;
            try { assetGUID = new Guid(guid); }
            catch (FormatException) { return false; //invalid guid format on input
            }
            return GuidToEntry.TryGetValue(assetGUID, out entry);
        }
        public bool TryGuidToResourceIndexEntry(Guid guid, out ResourceIndexEntry entry)
        {
            return GuidToEntry.TryGetValue(guid, out entry);
        }

        public string GuidToResourcePath(string guid)
        {
            ResourceIndexEntry entry;
            if (TryGuidToResourceIndexEntry(guid, out entry)) { return entry.ResourcePath; }
            return string.Empty;
        }
        /// <summary>
        /// Strips the folder and extension, e.g. "Items/Sword.prefab" gives "Sword". If
        /// GetFileNameWithoutExtension throws ArgumentException, the full string from
        /// GuidToResourcePathDebug is returned unchanged.
        /// </summary>
        public string GuidToResourceFilenameDebug(string guid)
        {
            string resourcePath = GuidToResourcePathDebug(guid);
            string resultString = resourcePath;
            try { resultString = Path.GetFileNameWithoutExtension(resourcePath); }
            catch (ArgumentException) { }
            return resultString;
        }
        /// <summary>
        /// Never returns null or empty. Each failure gives a bracketed placeholder naming the
        /// cause, and it includes the GUID once the GUID has parsed.
        /// </summary>
        public string GuidToResourcePathDebug(string guid)
        {
            if (string.IsNullOrEmpty(guid)) { return "<null or empty guid>"; }

            Guid assetGUID;
            try { assetGUID = new Guid(guid); }
            catch (FormatException) { return "<invalid guid format>"; }

            ResourceIndexEntry entry;
            if (GuidToEntry.TryGetValue(assetGUID, out entry))
            {
                string resourcePath = GuidToEntry[assetGUID].ResourcePath;
                if (string.IsNullOrEmpty(resourcePath)) { return string.Format("<guid:{0} path empty>", guid); }
                return resourcePath;
            }
            return string.Format("<guid:{0} not found in index>", guid);
        }

        public bool GuidExists(string guid)
        {
            if (string.IsNullOrEmpty(guid)) { return false; }

            Guid assetGUID;
            try { assetGUID = new Guid(guid); }
            catch (FormatException) { return false;  //invalid guid format on input
            }
            return GuidToEntry.ContainsKey(assetGUID);
        }

        public bool GuidExists(Guid guid) { return GuidToEntry.ContainsKey(guid); }

        /// <summary>
        /// Converts the enum with ToInt32 under the invariant culture and compares it with the
        /// stored AssetType through the interface method.
        /// </summary>
        public bool ValidateGuid(string guid, TEnum assetType)
        {
            IResourceIndex thisAsResourceIndex = this;
            return thisAsResourceIndex.ValidateGuid(guid, assetType.ToInt32(CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// Ignores the stored AssetType. The GUID counts as valid only if its entry has a non-empty
        /// resource path and Resources.Load finds an object of the given type there, so this check
        /// actually loads the asset.
        /// </summary>
        public bool ValidateGuid(string guid, Type assetType)
        {
            ResourceIndexEntry entry;
            if (TryGuidToResourceIndexEntry(guid, out entry))
            {
                if (string.IsNullOrEmpty(entry.ResourcePath)) { return false; }
                return Resources.Load(entry.ResourcePath, assetType) != null;
            }
            return false;
        }
        
        /// <summary>
        /// Returns null when the GUID is unknown; Resources.Load also returns null when no TObject
        /// exists at the resource path.
        /// </summary>
        public TObject Load<TObject>(string guid) where TObject : UnityEngine.Object
        {
            ResourceIndexEntry entry;
            if (TryGuidToResourceIndexEntry(guid, out entry))
            {
                return Resources.Load<TObject>(entry.ResourcePath);
            }
            return null;
        }
        public TObject Load<TObject>(Guid guid) where TObject : UnityEngine.Object
        {
            ResourceIndexEntry entry;
            if (TryGuidToResourceIndexEntry(guid, out entry))
            {
                return Resources.Load<TObject>(entry.ResourcePath);
            }
            return null;
        }

        public List<ResourceIndexEntry> GetAssetsOfType(TEnum assetType)
        {
            IResourceIndex thisAsResourceIndex = this;
            return thisAsResourceIndex.GetAssetsOfType(assetType.ToInt32(CultureInfo.InvariantCulture));
        }

        public List<string> GetAssetPathsInPath(string path, TEnum assetType)
        {
            IResourceIndex thisAsResourceIndex = this;
            return thisAsResourceIndex.GetAssetPathsInPath(path, assetType.ToInt32(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// One serialized index record: project asset path, GUID text and integer asset type.
    /// </summary>
    [Serializable]
    public class ResourceIndexEntry
    {
        public string AssetPath;
        public string Guid;
        public int AssetType;

        public ResourceIndexEntry() {}

        /// <summary>
        /// Computed from AssetPath on every read rather than stored.
        /// </summary>
        public string ResourcePath { get { return AssetDirectoryUtility.GetResourceRelativePath(AssetPath); } }
    }
}
