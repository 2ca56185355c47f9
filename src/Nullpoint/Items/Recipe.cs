/*
 * Stores a crafting recipe as a Unity asset: a display name, required items, a uniqueness flag,
 * and input and output bundles. After Unity deserializes the asset, each bundle is flattened into
 * an item-to-count dictionary, and the inventory slots the outputs need are computed from each
 * item's stack size. OnValidate only logs errors in the editor, when a single item is a consumable
 * or a consumable entry is not; it changes no data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Inventory;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Items
{
    [CreateAssetMenu(fileName = "NewRecipe.asset", menuName = "Nullpoint/Recipe", order = 100)]
    public class Recipe : ScriptableObject, ISerializationCallbackReceiver
    {
        [SerializeField] private string _displayName;
        [SerializeField] private Item _requiredItem;
        [SerializeField] private Item _inputRequiredItem;
        [SerializeField] private bool _unique;
        [SerializeField] private ItemBundle _input;
        [SerializeField] private ItemBundle _output;

        public string DisplayName
        {
            // An empty or null display name falls back to the asset's name.
            get { return string.IsNullOrEmpty(_displayName) ? name : _displayName; }
        }
        
        public Item RequiredItem
        {
            get { return _requiredItem; }
        }

        public Item InputRequiredItem
        {
            get { return _inputRequiredItem; }
        }
        
        public bool Unique
        {
            get { return _unique; }
        }
        
        public ItemBundle InputBundle
        {
            get { return _input; }
        }

        /// <summary>
        /// Set by OnAfterDeserialize; null when the input bundle is null.
        /// </summary>
        public Dictionary<Item, int> Inputs { get; private set; }
        
        public int InputCount
        {
            // Counts array entries, not quantities: one consumable entry with amount 5 counts as
            // 1.
            get { return _input == null ? 0 : _input.Count; }
        }
        
        public ItemBundle OutputBundle
        {
            get { return _output; }
        }

        public Dictionary<Item, int> Outputs { get; private set; }
        
        public int OutputCount
        {
            get { return _output == null ? 0 : _output.Count; }
        }

        /// <summary>
        /// Recomputed only when Outputs is non-null; otherwise it keeps its earlier value.
        /// </summary>
        public int RequiredOutputSlots { get; private set; }
        
        private void OnValidate()
        {
            // Both bundles go through the same checks, and a null bundle is skipped.
            foreach (var itemBundle in new []{ _input, _output })
            {
                if (itemBundle == null) continue;
                if(itemBundle.SingleItems != null)
                {
                    for (int i = 0; i < itemBundle.SingleItems.Length; i++)
                    {
                        if (itemBundle.SingleItems[i] is ConsumableItem)
                        {
                            Log.Error(this, "{0} contains Consumable {1} as SingleItem.", name, 
                                itemBundle.SingleItems[i] ? itemBundle.SingleItems[i].Name : "(null)");
                        }
                    }
                }

                if (itemBundle.ConsumableItems != null)
                {
                    for (int i = 0; i < itemBundle.ConsumableItems.Length; i++)
                    {
                        // A null Item also fails the is-check, so it is reported under the name
                        // (null).
                        if (! (itemBundle.ConsumableItems[i].Item is ConsumableItem))
                        {
                            Log.Error(this, "{0} contains Non-Consumable {1} as ConsumableItem.", name, 
                                itemBundle.ConsumableItems[i].Item ? itemBundle.ConsumableItems[i].Item.Name : "(null)");
                        }
                    }
                }
            }
        }

        public void OnBeforeSerialize() { }

        /// <summary>
        /// Rebuilds the dictionaries each time Unity loads the serialized fields, so they follow
        /// edits to the bundles.
        /// </summary>
        public void OnAfterDeserialize()
        {
            Inputs = _input == null ? null : _input.ToDictionary();
            Outputs = _output == null ? null : _output.ToDictionary();

            if (Outputs == null) return;
            
            RequiredOutputSlots = 0;
            using (var enumerator = Outputs.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    // Each output needs its count divided by its stack size, rounded up; the float
                    // cast avoids integer truncation. For example, 25 of an item stacking 10 gives
                    // ceil(2.5) = 3 slots, and 10 of a stack-1 item gives 10.
                    RequiredOutputSlots += Mathf.CeilToInt((float)enumerator.Current.Value / enumerator.Current.Key.StackSize);
                }
            }
        }

        private static readonly Notify Log = NotifyManager.GetInstance<Recipe>();
        
        [Serializable]
        public class ItemBundle
        {
            public Item[] SingleItems;
            public ConsumableItemState[] ConsumableItems;

            public int Count
            {
                get { return (SingleItems == null ? 0 : SingleItems.Length) + (ConsumableItems == null ? 0 : ConsumableItems.Length); }
            }

            public Dictionary<Item, int> ToDictionary()
            {
                // Capacity is the total entry count, an upper bound on distinct keys.
                Dictionary<Item, int> itemDictionary = new Dictionary<Item, int>(SingleItems.Length + ConsumableItems.Length);

                for (int i = 0; i < SingleItems.Length; i++)
                {
                    // ReferenceEquals bypasses Unity's overloaded null check, so only true null
                    // references are skipped.
                    if (ReferenceEquals(SingleItems[i], null)) continue;
                    // Duplicate single items add one each: [A, A, B] gives A=2, B=1.
                    if (itemDictionary.ContainsKey(SingleItems[i]))
                    {
                        itemDictionary[SingleItems[i]]++;
                    }
                    else
                    {
                        itemDictionary.Add(SingleItems[i], 1);
                    }
                }

                for (int i = 0; i < ConsumableItems.Length; i++)
                {
                    if (ReferenceEquals(ConsumableItems[i].Item, null)) continue;
                    if (itemDictionary.ContainsKey(ConsumableItems[i].Item))
                    {
                        // Consumable amounts add onto any count already present: a single A plus a
                        // consumable A with amount 3 gives A=4.
                        itemDictionary[ConsumableItems[i].Item] += ConsumableItems[i].Amount;
                    }
                    else
                    {
                        itemDictionary.Add(ConsumableItems[i].Item, ConsumableItems[i].Amount);
                    }
                }

                return itemDictionary;
            }
        }
    }
}
