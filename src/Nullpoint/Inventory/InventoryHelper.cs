/*
 * Gathers the crew, ship, storage and workshop inventories of a level and answers questions across
 * all of them: whether an item is held, which recipes are visible and craftable, and how to remove
 * recipe inputs. Once LevelGenerator reports it is initialized, the crew and ship inventories are
 * hooked, Initialized is set and PostInitalize fires; storage and workshop inventories join later
 * through TrackShipSystemInventory. Each inventory change is routed to a per-category callback
 * table that other components fill through SetWatch. Queries walk the inventories in a fixed order
 * through InventoryCrawl, and recipe evaluation and depletion keep their working state in reused
 * fields, so each call must finish before the next begins.
 */
using System;
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Inventory
{
    /// <summary>
    /// Helper class for recipe/workstation evaluation.
    /// One owner class per type i.e. there should only be one InventoryHelper for all crew, one for all ship inventories, and one for each workbench instance.
    /// </summary>
    public class InventoryHelper : MonoBehaviour, ISerializationCallbackReceiver
    {
        /// <summary>
        /// Shared logger; NullpointInventoryException also writes its errors here.
        /// </summary>
        public static readonly Notify Log = NotifyManager.GetInstance<InventoryHelper>();

        public bool HasShipInventory
        {
            // Uses Unity's object-to-bool conversion, so this is false until
            // SetupShipInventoryWatch stores a ship inventory and also false once that inventory
            // is destroyed.
            get { return _shipInventory; }
        }

        /// <summary>
        /// Set after the crew and ship watches are in place, just before PostInitalize fires.
        /// </summary>
        public bool Initialized { get; private set; }

        /// <summary>
        /// Bit flags, so categories combine with | and are tested with &amp;. Input and Interactor
        /// name inventories supplied by the caller rather than inventories this helper tracks.
        /// </summary>
        [System.Flags]
        public enum InventoryCategories
        {
            Input = 1 << 0,
            Ship = 1 << 1,
            Storage = 1 << 2,
            Interactor = 1 << 3,
            Crew = 1 << 4,
            Workshop = 1 << 5
        }
        /// <summary>
        /// Same mask that EvaluateRecipes and Deplete pass to InventoryCrawl.
        /// </summary>
        public const InventoryCategories ALL_CATEGORIES = InventoryCategories.Input | InventoryCategories.Ship | InventoryCategories.Storage | InventoryCategories.Interactor | InventoryCategories.Crew | InventoryCategories.Workshop;

        /// <summary>
        /// Inventories of active crew members, each hooked to OnCrewInventoryChanged while it is
        /// listed.
        /// </summary>
        private List<InventoryModule> _crewInventories;
        private InventoryModule _shipInventory;
        private List<ExpandableInventoryModule> _shipStorageInventories;  // only these should be Expandable
        private List<InventoryModule> _shipWorkshopInventories;

        private delegate bool InventoryCrawlDelegate(InventoryModule inventoryToCrawl, InventoryHelper.InventoryCategories category);
        /// <summary>
        /// Only Crew, Ship, Storage and Workshop have keys. SetWatch therefore ignores the Input
        /// and Interactor bits, and OnInventoryChanged can index any of these four keys without a
        /// missing-key error.
        /// </summary>
        private Dictionary<InventoryCategories, Action> _watchDelegates = new Dictionary<InventoryCategories, Action>
          {
            { InventoryCategories.Crew, null }, { InventoryCategories.Ship, null }, { InventoryCategories.Storage, null }, { InventoryCategories.Workshop, null }
          };

        [SerializeField]
        private Item[] _collectiveItems; // ammunition, fuel, money, stuff like that.
        /// <summary>
        /// Built from _collectiveItems in OnAfterDeserialize. Items in this set count from every
        /// inventory category, both when recipe inputs are checked and when they are depleted.
        /// </summary>
        private HashSet<Item> _collectiveItemHashSet;

        /// <summary>
        /// Invoked once after initialization and then set to null, so handlers added after that
        /// point never run.
        /// </summary>
        public Action PostInitalize;

        /// <summary>
        /// Input-category mask for the EvaluateRecipes call in progress; EvaluateRecipesCrawl reads
        /// it because the crawl delegate receives only an inventory and a category.
        /// </summary>
        private InventoryCategories _reusedInputCategories;
        /// <summary>
        /// Item totals across every crawled inventory, cleared and refilled on each EvaluateRecipes
        /// call.
        /// </summary>
        private Dictionary<Item, int> _reusedAllCountDictionary = new Dictionary<Item, int>(32);
        /// <summary>
        /// Item totals from only those inventories whose category overlaps _reusedInputCategories.
        /// </summary>
        private Dictionary<Item, int> _reusedInputCountDictionary = new Dictionary<Item, int>(32);

        /// <summary>
        /// Amounts still to remove during Deplete; an entry is dropped once its amount has been
        /// fully removed.
        /// </summary>
        private Dictionary<Item, int> _reusedDepleteInputDict = new Dictionary<Item, int>(4);
        /// <summary>
        /// Categories Deplete may draw from; read by DepleteCrawl.
        /// </summary>
        private InventoryCategories _reusedDepleteCategories;

        private void Start()
        {
            // Inventories are gathered only after level generation, when the crew and ship exist.
            LevelGenerator.Initialized += OnLevelGeneratorInitialized;
        }

        private void OnLevelGeneratorInitialized()
        {
            LevelGenerator.Initialized -= OnLevelGeneratorInitialized;

            SetupCrewInventoryWatch();
            // Every crew size change re-runs the setup, so inventories of added or removed members
            // are hooked or unhooked.
            CrewManager.current.CrewSizeChanged += SetupCrewInventoryWatch;

            // Without a ShipManager the ship inventory stays unset, and Ship crawls and
            // HasShipInventory find nothing.
            if (GameManager.current.ShipManager)
            {
                SetupShipInventoryWatch();
            }
            Initialized = true;
            // Handlers run once, and the field is then cleared so they are not kept or called
            // again.
            if (PostInitalize != null)
            {
                PostInitalize();
                PostInitalize = null;
            }
        }

        private void SetupCrewInventoryWatch()
        {
            var crew = CrewManager.current.ActiveCrew;
            // Walks the stored list from the end, unhooking and removing entries until it reaches
            // an index that still has a live crew member. For example, with 4 stored entries and 3
            // crew, index 3 is removed and the walk stops at index 2.
            if (_crewInventories != null)
            {
                for (int i = _crewInventories.Count - 1; i >= 0; --i)
                {
                    if (crew.IsIndexInBounds(i) && crew[i])
                        break;

                    if (_crewInventories[i])
                        _crewInventories[i].InventoryUpdated -= OnCrewInventoryChanged;
                    _crewInventories.RemoveAt(i);
                }
            }
            if (_crewInventories == null)
                _crewInventories = new List<InventoryModule>(crew.Length);

            // Each live crew member's inventory is written at that member's crew index. A
            // different inventory already stored there is unhooked and replaced; otherwise the
            // inventory is appended. An entry that already matches keeps its existing hook.
            for (int i = 0; i < crew.Length; ++i)
            {
                if (!crew[i])
                {
                    continue;
                }
                if (i < _crewInventories.Count)
                {
                    if (_crewInventories[i] == crew[i].inventory)
                    {
                        continue;
                    }
                    if (_crewInventories[i])
                        _crewInventories[i].InventoryUpdated -= OnCrewInventoryChanged;
                    _crewInventories[i] = crew[i].inventory;
                }
                else
                {
                    _crewInventories.Add(crew[i].inventory);
                }
                // Hooked only for new or replaced entries, so a matching inventory is not
                // subscribed a second time.
                _crewInventories[i].InventoryUpdated += OnCrewInventoryChanged;
            }
            // Fires the Crew watch once so watchers see the current crew set.
            OnCrewInventoryChanged();
        }

        private void SetupShipInventoryWatch()
        {
            var shipEntity = GameManager.current.ShipManager.ShipEntity;
            // A ShipManager without a ShipEntity is an error; the exception is logged through Log
            // as it is built.
            if (!shipEntity)
                throw new NullpointInventoryException(shipEntity, "ShipEntity not found.");

            _shipInventory = shipEntity.inventory;
            _shipInventory.InventoryUpdated += OnShipInventoryChanged;
            // Fires the Ship watch at once so watchers read the initial contents.
            OnShipInventoryChanged();
        }

        /// <summary>
        /// Hooks or unhooks one callback for each category bit that has a key in _watchDelegates;
        /// for example, Ship | Input touches only Ship. Matching categories are collected first
        /// because assigning a dictionary value while enumerating that dictionary invalidates the
        /// enumerator.
        /// </summary>
        public void SetWatch(bool hook, InventoryCategories categories, Action watchCallback)
        {
            var categoriesToWatch = new List<InventoryCategories>();
            using (var enumerator = _watchDelegates.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if ((categories & enumerator.Current.Key) == 0)
                        continue;

                    categoriesToWatch.Add(enumerator.Current.Key);
                }
            }

            for (int i = 0; i < categoriesToWatch.Count; ++i)
            {
                if (hook)
                {
                    _watchDelegates[categoriesToWatch[i]] += watchCallback;
                }
                else
                {
                    _watchDelegates[categoriesToWatch[i]] -= watchCallback;
                }
            }
        }

        private void OnInventoryChanged(InventoryCategories category)
        {
            // A null entry means nothing is watching this category.
            if (_watchDelegates[category] != null)
                _watchDelegates[category]();
        }

        private void OnCrewInventoryChanged() { OnInventoryChanged(InventoryCategories.Crew); }
        private void OnShipInventoryChanged() { OnInventoryChanged(InventoryCategories.Ship); }
        private void OnShipStorageChanged() { OnInventoryChanged(InventoryCategories.Storage); }
        private void OnShipWorkshopChanged() { OnInventoryChanged(InventoryCategories.Workshop); }

        /// <summary>
        /// Sorts a ship-system inventory by type: an ExpandableInventoryModule is Storage and
        /// anything else is Workshop. Adding the same inventory twice throws, and each add fires
        /// the watch for its category at once.
        /// </summary>
        public void TrackShipSystemInventory(InventoryModule inventory)
        {
            var storageInventory = inventory as ExpandableInventoryModule;
            if (storageInventory != null)
            {
                if (_shipStorageInventories == null)
                    _shipStorageInventories = new List<ExpandableInventoryModule>();

                if (_shipStorageInventories.Contains(storageInventory))
                    throw new NullpointInventoryException(storageInventory, "Inventory already contained.");

                _shipStorageInventories.Add(storageInventory);
                storageInventory.InventoryUpdated += OnShipStorageChanged;
                OnShipStorageChanged();
            }
            else
            {
                if (_shipWorkshopInventories == null)
                    _shipWorkshopInventories = new List<InventoryModule>();

                if (_shipWorkshopInventories.Contains(inventory))
                    throw new NullpointInventoryException(inventory, "Inventory already contained.");

                _shipWorkshopInventories.Add(inventory);
                inventory.InventoryUpdated += OnShipWorkshopChanged;
                OnShipWorkshopChanged();
            }
        }

        /// <summary>
        /// Reverses TrackShipSystemInventory. Removing an inventory that was never added throws,
        /// and the category's watch fires after the removal.
        /// </summary>
        public void UnTrackShipSystemInventory(InventoryModule inventory)
        {
            var storageInventory = inventory as ExpandableInventoryModule;
            if (storageInventory != null)
            {
                if (!_shipStorageInventories.Contains(storageInventory))
                    throw new NullpointInventoryException(storageInventory, "Inventory not contained.");

                _shipStorageInventories.Remove(storageInventory);
                storageInventory.InventoryUpdated -= OnShipStorageChanged;
                OnShipStorageChanged();
            }
            else
            {
                if (!_shipWorkshopInventories.Contains(inventory))
                    throw new NullpointInventoryException(inventory, "Inventory not contained.");

                _shipWorkshopInventories.Remove(inventory);
                inventory.InventoryUpdated -= OnShipWorkshopChanged;
                OnShipWorkshopChanged();
            }
        }

        public bool HasAny(Item item, InventoryCategories categories, InventoryModule inputInventory = null, InventoryModule interactorInventory = null)
        {
            return HasCount(item, 1, categories, inputInventory, interactorInventory);
        }

        /// <summary>
        /// The closure captures maxCount and lowers it as each inventory is counted, ending the
        /// crawl once it reaches zero. For example, needing 3 with 2 in the ship and 1 in storage
        /// stops the crawl after the first storage inventory.
        /// </summary>
        private bool HasCount(Item item, int maxCount, InventoryCategories categories, InventoryModule inputInventory, InventoryModule interactorInventory)
        {
            InventoryCrawlDelegate invCrawlFunc = delegate (InventoryModule module, InventoryCategories category)
            {
                var count = module.CountItem(item, maxCount);
                maxCount -= count;
                return maxCount <= 0;
            };
            
            return InventoryCrawl(categories, invCrawlFunc, inputInventory, interactorInventory);
        }

        /// <summary>
        /// Visits inventories in a fixed order: input, ship, each storage, interactor, each crew
        /// member, then each workshop. A category is visited only if its flag is set and its
        /// inventory exists. Returns true as soon as crawlFunc does, or false after the last visit.
        /// </summary>
        private bool InventoryCrawl(InventoryCategories categoriesToCrawl, InventoryCrawlDelegate crawlFunc, InventoryModule inputInventory, InventoryModule interactorInventory)
        {
            bool endSearch = false;

            if (inputInventory && (categoriesToCrawl & InventoryCategories.Input) != 0)
            {
                endSearch = crawlFunc(inputInventory, InventoryCategories.Input);
            }

            if (endSearch)
                return true;

            if (_shipInventory && (categoriesToCrawl & InventoryCategories.Ship) != 0)
            {
                endSearch = crawlFunc(_shipInventory, InventoryCategories.Ship);
                if (endSearch)
                    return true;
            }
            if (_shipStorageInventories != null && (categoriesToCrawl & InventoryCategories.Storage) != 0)
            {
                for (int i = 0; i < _shipStorageInventories.Count; ++i)
                {
                    endSearch = crawlFunc(_shipStorageInventories[i], InventoryCategories.Storage);
                    if (endSearch)
                        return true;
                }
            }

            if (interactorInventory && (categoriesToCrawl & InventoryCategories.Interactor) != 0)
            {
                endSearch = crawlFunc(interactorInventory, InventoryCategories.Interactor);
            }

            if (endSearch)
                return true;

            if (_crewInventories != null && (categoriesToCrawl & InventoryCategories.Crew) != 0)
            {
                for (int i = 0; i < _crewInventories.Count; ++i)
                {
                    // The interactor inventory was already visited under Interactor, so skipping
                    // it here keeps its items from being counted twice.
                    if (interactorInventory && _crewInventories[i] == interactorInventory)
                        continue;

                    endSearch = crawlFunc(_crewInventories[i], InventoryCategories.Crew);
                    if (endSearch)
                        return true;
                }
            }
            if (_shipWorkshopInventories != null && (categoriesToCrawl & InventoryCategories.Workshop) != 0)
            {
                for (int i = 0; i < _shipWorkshopInventories.Count; ++i)
                {
                    // The input inventory was already visited under Input, so skipping it here
                    // keeps its items from being counted twice.
                    if (inputInventory && _shipWorkshopInventories[i] == inputInventory)
                        continue;

                    endSearch = crawlFunc(_shipWorkshopInventories[i], InventoryCategories.Workshop);
                    if (endSearch)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fills visibleRecipes and canMakeRecipeStatus in parallel, with one entry each per
        /// visible recipe. A bundle or recipe is hidden when its RequiredItem is held nowhere, or
        /// when its InputRequiredItem is absent from the input categories. A unique recipe is
        /// hidden once any of its outputs is held anywhere.
        /// </summary>
        public void EvaluateRecipes(InventoryCategories inputCategories, WorkshopModule.RecipeBundle[] recipeBundles, WorkshopModule.IPostCraft[] postCraftActions, CompoundEntity interactor, List<Recipe> visibleRecipes, List<bool> canMakeRecipeStatus, InventoryModule outputInventory, InventoryModule inputInventory = null, InventoryModule interactorInventory = null)
        {
            int numEmptyOutputSlots = outputInventory.EmptySlots;
            _reusedAllCountDictionary.Clear();
            _reusedInputCountDictionary.Clear();

            _reusedInputCategories = inputCategories;
            // EvaluateRecipesCrawl always returns false, so every inventory is visited and
            // totalled.
            InventoryCrawl(InventoryCategories.Input | InventoryCategories.Ship | InventoryCategories.Storage | InventoryCategories.Interactor | InventoryCategories.Crew | InventoryCategories.Workshop, EvaluateRecipesCrawl, inputInventory, interactorInventory);

            visibleRecipes.Clear();
            canMakeRecipeStatus.Clear();

            for (int i = 0; i < recipeBundles.Length; ++i)
            {
                var bundle = recipeBundles[i];

                if (bundle.RequiredItem && !_reusedAllCountDictionary.ContainsKey(bundle.RequiredItem))
                    continue;

                for (int j = 0; j < bundle.Recipes.Length; ++j)
                {
                    var recipe = bundle.Recipes[j];

                    if (recipe.InputRequiredItem && !_reusedInputCountDictionary.ContainsKey(recipe.InputRequiredItem))
                        continue;
                    if (recipe.RequiredItem && !_reusedAllCountDictionary.ContainsKey(recipe.RequiredItem))
                        continue;

                    if (recipe.Unique)
                    {
                        bool output = false;
                        using (var invEnum = recipe.Outputs.GetEnumerator())
                        {
                            while (invEnum.MoveNext())
                            {
                                if (!_reusedAllCountDictionary.ContainsKey(invEnum.Current.Key))
                                    continue;
                                output = true;
                                break;
                            }
                        }
                        if (output)
                            continue;
                    }

                    visibleRecipes.Add(recipe);
                    // A visible recipe can be made only if the output inventory has enough empty
                    // slots, every input amount is available, and every post-craft action accepts
                    // every output.
                    bool hasEnoughForRecipe = recipe.RequiredOutputSlots <= numEmptyOutputSlots;

                    if (hasEnoughForRecipe)
                    {
                        using (var enumerator = recipe.Inputs.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                var itemKvp = enumerator.Current;
                                var item = itemKvp.Key;

                                int countForItem;
                                // Collective items are counted from all inventories, other items
                                // only from the input categories. For example, a recipe needing 2
                                // of a collective item passes with 1 in the ship and 1 in storage
                                // even when inputCategories is just Input.
                                if (_collectiveItemHashSet.Contains(item))
                                {
                                    _reusedAllCountDictionary.TryGetValue(item, out countForItem);
                                }
                                else
                                {
                                    _reusedInputCountDictionary.TryGetValue(item, out countForItem);
                                }

                                if (countForItem < itemKvp.Value)
                                {
                                    hasEnoughForRecipe = false;
                                    break;
                                }
                            }
                        }

                        // If any post-craft action refuses any output, the recipe cannot be made.
                        if (hasEnoughForRecipe && postCraftActions.IsIndexInBounds(0))
                        {
                            using (var invEnum = recipe.Outputs.GetEnumerator())
                            {
                                while (invEnum.MoveNext())
                                {
                                    var item = invEnum.Current.Key;
                                    for (int k = 0; k < postCraftActions.Length; k++)
                                    {
                                        if (postCraftActions[k].CanPostCraft(item, interactor))
                                            continue;

                                        hasEnoughForRecipe = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // Appended only for visible recipes, so index i here matches index i of
                    // visibleRecipes.
                    canMakeRecipeStatus.Add(hasEnoughForRecipe);
                }
            }
        }

        /// <summary>
        /// Adds each occupied slot's amount to the all-items total and, when the category overlaps
        /// _reusedInputCategories, to the input total as well; the same item across several slots
        /// is summed.
        /// </summary>
        private bool EvaluateRecipesCrawl(InventoryModule inventory, InventoryCategories category)
        {
            for (int i = 0; i < inventory.Count; ++i)
            {
                var slot = inventory[i];
                if (!slot.Item)
                    continue;

                if (_reusedAllCountDictionary.ContainsKey(slot.Item))
                    _reusedAllCountDictionary[slot.Item] += slot.Amount;
                else
                    _reusedAllCountDictionary.Add(slot.Item, slot.Amount);

                if ((category & _reusedInputCategories) == 0)
                    continue;

                if (_reusedInputCountDictionary.ContainsKey(slot.Item))
                    _reusedInputCountDictionary[slot.Item] += slot.Amount;
                else
                    _reusedInputCountDictionary.Add(slot.Item, slot.Amount);
            }
            return false;
        }

        public void OnBeforeSerialize()
        {
        }

        /// <summary>
        /// Rebuilds the lookup set after Unity deserializes _collectiveItems. The set is created
        /// even when the array is null, so later Contains calls have a set to query.
        /// </summary>
        public void OnAfterDeserialize()
        {
            _collectiveItemHashSet = new HashSet<Item>();
            if (_collectiveItems == null)
                return;

            for (int i = 0; i < _collectiveItems.Length; ++i)
            {
                _collectiveItemHashSet.Add(_collectiveItems[i]);
            }
        }

        /// <summary>
        /// Copies inputs so the caller's dictionary is left unchanged, then removes the amounts
        /// from inventories in InventoryCrawl order. It throws if any amount is still left after
        /// the last inventory.
        /// </summary>
        public void Deplete(InventoryCategories allInputInventories, Dictionary<Item, int> inputs, InventoryModule inputInventory, InventoryModule interactorInventory = null)
        {
            _reusedDepleteInputDict.Clear();
            _reusedDepleteCategories = allInputInventories;

            using (var enumerator = inputs.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    _reusedDepleteInputDict.Add(enumerator.Current.Key, enumerator.Current.Value);
                }
            }

            var retVal = InventoryCrawl(InventoryCategories.Input | InventoryCategories.Ship | InventoryCategories.Storage | InventoryCategories.Interactor | InventoryCategories.Crew | InventoryCategories.Workshop, DepleteCrawl, inputInventory, interactorInventory);

            if (!retVal)
                throw new NullpointInventoryException(this, "DepleteCrawl failed - somehow the recipe was allowed to be created without having the right inventory items available.");
        }

        private bool DepleteCrawl(InventoryModule inventory, InventoryCategories category)
        {
            for (int i = 0; i < inventory.Count; ++i)
            {
                int countToRemove;
                var slotItem = inventory[i].Item;

                if (!slotItem || !_reusedDepleteInputDict.TryGetValue(slotItem, out countToRemove))
                    continue;

                if ((category & _reusedDepleteCategories) == 0 && !_collectiveItemHashSet.Contains(slotItem))
                    continue;
                // bail if the item is from a non-valid input source and is not considered a collective item

                var amountRemoved = inventory.Deplete(slotItem, countToRemove);
                // A fully removed item leaves the dictionary, while a partial removal lowers the
                // amount still owed. For example, needing 5 and removing 3 leaves 2 for later
                // inventories.
                if (amountRemoved == countToRemove)
                    _reusedDepleteInputDict.Remove(slotItem);
                else
                    _reusedDepleteInputDict[slotItem] -= amountRemoved;
            }
            // True once every input has been removed, which stops the crawl.
            return _reusedDepleteInputDict.Count == 0;
        }
    }

    public class NullpointInventoryException : System.Exception
    {
        /// <summary>
        /// Formats the message with formatArgs for the exception text and passes the unformatted
        /// message and arguments to Log.Error, so each exception is logged when it is constructed.
        /// </summary>
        public NullpointInventoryException(UnityEngine.Object source, string message, params object[] formatArgs) : base(String.Format(message, formatArgs))
        {
            InventoryHelper.Log.Error(source, message, formatArgs);
        }

        public NullpointInventoryException(UnityEngine.Object source, string message, Exception innerException, params object[] formatArgs) : base(String.Format(message, formatArgs), innerException)
        {
            InventoryHelper.Log.Error(source, message, formatArgs);
        }
    }
}
