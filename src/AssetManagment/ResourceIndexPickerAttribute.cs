/*
 * Abstract property attribute whose constructor stores the target asset type, an integer resource
 * type, a label wrapped in GUIContent and whether parent assets are accepted.
 */
using System;
using UnityEngine;

namespace RENNOTIA.AssetManagment
{
    public abstract class ResourceIndexPickerAttribute:UnityEngine.PropertyAttribute
    {
        public Type AssetType;
        public int ResourceType;
        public GUIContent PickerLabel;
        
        public bool AcceptParentAssets = false;

        protected ResourceIndexPickerAttribute(Type assetType, int resourceType, string pickerLabel, bool acceptParentAssets)
        {
            AssetType = assetType;
            ResourceType = resourceType;
            PickerLabel = new GUIContent(pickerLabel);
            AcceptParentAssets = acceptParentAssets;
        }
    }
}
