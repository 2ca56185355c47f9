using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Inventory;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Items
{
    /// <summary>
    /// Base Class for all item ScriptableObjects.
    /// </summary>
    public abstract class Item : ScriptableObject
    {

        /// <summary>
        /// One logger shared by all item assets.
        /// </summary>
        protected static readonly Notify Log = NotifyManager.GetInstance<Item>();
        public Sprite Icon;
        public Sprite LargeIcon;
        public string Name;
        [TextArea(3, 10)]
        public string Flavor;

        public AudioClip EquipSFX;
        public AudioClip UseSFX;

        [Tooltip("The prefab that represents the representation of this item.")]
        public GameObject pickupPrefabAsset;

        [Tooltip("Whether or not this item can be dropped on the ground")]
        public bool CannotDrop;

        /// <summary>
        /// The token used to look up this item in the ScriptableObjectLibrary.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private string _token;
        public string Token { get { return _token; } }

        /// <summary>
        /// The default maximum capacity of an inventory slot containing this Item.
        /// Set to one by default - ConsumableItems can be stacked.
        /// </summary>
        public virtual int StackSize
        {
            // Non-consumables never stack, so each occupies its own slot.
            get { return 1; }
        }

        /// <summary>
        /// Generates a new ItemState object for this item.
        /// </summary>
        /// <returns>New ItemState instance.</returns>
        public abstract ItemState GenerateDefaultItemState();

    }
}
