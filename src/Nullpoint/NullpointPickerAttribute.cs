/*
 * Picker attribute for serialized fields. It passes the asset type, the ResourceTypes value cast
 * to int, a label and whether parent assets are accepted to the base picker, and it can also carry
 * a default directory.
 */
using System;
using RENNOTIA.AssetManagment;

namespace RENNOTIA.Nullpoint
{
    public class NullpointPickerAttribute : ResourceIndexPickerAttribute
    {
        public string DefaultDirectory;
        
        public NullpointPickerAttribute(Type assetType, ResourceTypes resourceAssetType, string pickerLabel, bool acceptParentAssets) 
            : base(assetType, (int)resourceAssetType, pickerLabel, acceptParentAssets)
        { }
        
        public NullpointPickerAttribute(Type assetType, ResourceTypes resourceAssetType, string pickerLabel, bool acceptParentAssets, string defaultDirectory) 
            : base(assetType, (int)resourceAssetType, pickerLabel, acceptParentAssets)
        {
            DefaultDirectory = defaultDirectory;
        }
    }
}
