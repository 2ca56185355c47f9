/*
 * Runs a crafting station. OpenWorkshop stores the interacting entity, evaluates the available
 * recipes and asks the InventoryHelper to re-evaluate whenever watched inventories change;
 * CloseWorkshop clears the interactor and removes the watch. Craft depletes a recipe's inputs
 * across the configured inventories, adds its outputs to the output inventory, runs each
 * IPostCraft component on this object, then re-evaluates. The _craftingInProgress flag refuses
 * nested crafts and suppresses evaluations triggered mid-craft. SendToShip and UseOnInteractor are
 * two IPostCraft steps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Core;

namespace RENNOTIA.Nullpoint.Modules
{
    /// <summary>
    /// This object manages things like menus, inventories, availability, etc. for working with things like crafting or trading.
    /// </summary>
    public class WorkshopModule : BaseModule<CompoundEntity>
    {
        #region Access

        public static readonly Notify Log = NotifyManager.GetInstance<WorkshopModule>();

        public InventoryModule Input {get{return _inputInventory;}}
        public InventoryModule Output {get{return _outputInventory;}}

        public bool ShowInputOutput{get{return _showInputOutput;}}

        /// <summary>
        /// These are only filled after the workshop has evaluated its recipes at least once.
        /// </summary>
        public List<Recipe> ActiveRecipes{get{return _recipeCache;}}
        public List<bool> ActiveCanMakeRecipes{get{return _canMakeRecipeCache;}}

        #endregion

        #region Inspector

        [SerializeField]
        private InventoryHelper _inventoryHelper = null;

        [SerializeField]
        private InventoryModule _inputInventory = null;
        [SerializeField]
        private InventoryModule _outputInventory = null;

        /// <summary>
        /// Category flags that select which inventories Craft draws inputs from and which ones
        /// recipe evaluation checks.
        /// </summary>
        [EnumFlags]
        [SerializeField]
        private InventoryHelper.InventoryCategories _allInputInventories = 0;

        /// <summary>
        /// Pairs an item with a set of recipes; the bundles go whole to
        /// InventoryHelper.EvaluateRecipes, which decides how RequiredItem is used.
        /// </summary>
        [Serializable]
        public class RecipeBundle
        {
            public Item RequiredItem;
            public Recipe[] Recipes;
        }

        [SerializeField]
        private RecipeBundle[] _recipes = null;

        [SerializeField]
        private bool _showInputOutput = false;

        #endregion

        public Action RecipesChanged;

        /// <summary>
        /// Set by OpenWorkshop and cleared by CloseWorkshop; Craft reads its inventory, so Craft
        /// expects an open workshop.
        /// </summary>
        private CompoundEntity _interactor;
        private bool _craftingInProgress = false;
        private IPostCraft[] _postCraftActions;

        private List<Recipe> _recipeCache = new List<Recipe>();
        private List<bool> _canMakeRecipeCache = new List<bool>();

        #region Init

        protected override void Awake ()
        {
            base.Awake();
            // Collected once in Awake, and Craft and recipe evaluation reuse this array.
            _postCraftActions = GetComponents<IPostCraft>();
        }

        public void OpenWorkshop(CompoundEntity interactor)
        {
            _interactor = interactor;
            // Recipes are evaluated once up front; after that, the watch re-runs EvaluateRecipes
            // as the inventories change.
            EvaluateRecipes ();
            SetWatch (true);
        }

        public void CloseWorkshop ()
        {
            _interactor = null;
            SetWatch (false);
        }

        #endregion

        #region Crafting

        public interface IPostCraft
        {
            bool CanPostCraft(Item outputItem, CompoundEntity interactor);
            void PostCraft(InventoryModule output, CompoundEntity interactor);
        }

        public void Craft (Recipe recipe)
        {
            // Craft does not check on its own whether the inputs are present before depleting
            // them.
            if (_craftingInProgress)
            {
                Log.Warning(this, "Crafting while crafting in progress.");
                return;
            }
            // Set before depleting, so inventory changes caused by the craft do not re-evaluate
            // recipes halfway through.
            _craftingInProgress = true;

            _inventoryHelper.Deplete( _allInputInventories, recipe.Inputs, _inputInventory, _interactor.inventory);

            bool _unused;
            for( int i=0; i<recipe.OutputBundle.SingleItems.Length; i++ )
            {
                // Each single item gets its own default state and is added with no slot
                // preference; if AddItem refuses it, Craft throws.
                ItemState state = recipe.OutputBundle.SingleItems[i].GenerateDefaultItemState();
                if (_outputInventory.AddItem(state, null, false, out _unused) == false )
                    throw new NullpointInventoryException(this, "Failed to add ItemState {0} to Output - somehow there weren't enough slots", state.Item.Name);
            }
            for( int i=0; i<recipe.OutputBundle.ConsumableItems.Length; i++ )
            {
                // Consumable outputs are built as ConsumableItemState from the recipe's entries.
                ConsumableItemState state = new ConsumableItemState(recipe.OutputBundle.ConsumableItems[i]);
                if (_outputInventory.AddItem(state, null, false, out _unused ) == false )
                    throw new NullpointInventoryException(this, "Failed to add ItemState {0}-{1} to Output - somehow there weren't enough slots", state.Item.Name, state.Amount);
            }

            // Every post-craft component runs here; CanPostCraft is only consulted through recipe
            // evaluation.
            for (int i=0; i<_postCraftActions.Length; i++)
                _postCraftActions[i].PostCraft(_outputInventory, _interactor);

            // Cleared before re-evaluating, since EvaluateRecipes returns early while the flag is
            // set.
            _craftingInProgress = false;
            EvaluateRecipes ();
        }

        #endregion

        #region Helpers
        
        private void EvaluateRecipes ()
        {
            if (_craftingInProgress)
                return;

            // When no interactor is set, a null interactor inventory is passed.
            _inventoryHelper.EvaluateRecipes(_allInputInventories, _recipes, _postCraftActions, _interactor, _recipeCache, _canMakeRecipeCache, _outputInventory, _inputInventory, _interactor == null ? null : _interactor.inventory);

            //Need to call the callback here and not in the InventoryHelper because there could be one or more event handler watchers that need to be attached or removed from the helper in response.
            if (RecipesChanged != null)
                RecipesChanged ();
        }

        private void SetWatch (bool hook)
        {
            // Watches a fixed set of categories rather than _allInputInventories.
            _inventoryHelper.SetWatch(hook, InventoryHelper.InventoryCategories.Input | InventoryHelper.InventoryCategories.Ship | InventoryHelper.InventoryCategories.Storage | InventoryHelper.InventoryCategories.Interactor | InventoryHelper.InventoryCategories.Crew | InventoryHelper.InventoryCategories.Workshop, EvaluateRecipes);
        }

        #endregion
    }

    /// <summary>
    /// Moves crafted items from the output inventory into the ship's inventory. It is offered only
    /// in super-structure mode with a ship entity present, and PostCraft re-checks the same
    /// condition.
    /// </summary>
    public class SendToShip : MonoBehaviour, WorkshopModule.IPostCraft
    {
        public bool CanPostCraft(Item outputItem, CompoundEntity interactor)
        {
            return GameManager.current.IsSuperStructure && GameManager.current.ShipManager.ShipEntity;
        }

        public void PostCraft(InventoryModule output, CompoundEntity interactor)
        {
            if( !GameManager.current.IsSuperStructure || !GameManager.current.ShipManager.ShipEntity )
            {
                WorkshopModule.Log.Error(this, "Unable to locate ShipEntity to send output to");
                return;
            }

            InventoryModule shipInv = GameManager.current.ShipManager.ShipEntity.inventory;

            for (int i=0; i<output.Count; i++)
            {
                // Stops at the first slot without a state, so items after a gap stay in the
                // output.
                if( output[i].ItemState == null )
                    return;

                bool _unused;
                // Each state is handed whole to the ship, and the output slot is cleared afterward
                // whatever the ship reports about ownership.
                if (!shipInv.AddItem(output[i].ItemState, null, false, out _unused ))
                    throw new NullpointInventoryException( this, "Unable to add item {0} to ship inventory.", output[i].Item.Name );
                output[i].Clear();
            }
        }
    }

    /// <summary>
    /// Offered only for items that implement IUsableOnOthers and can be used on the interactor.
    /// PostCraft hands the whole output inventory to the workshop entity's ShipSystemsBehavior.
    /// </summary>
    public class UseOnInteractor : MonoBehaviour, WorkshopModule.IPostCraft
    {
        public bool CanPostCraft(Item outputItem, CompoundEntity interactor)
        {
            IUsableOnOthers usableOnOthers = outputItem as IUsableOnOthers;
            return usableOnOthers != null && usableOnOthers.CanUseOn(interactor);
        }

        public void PostCraft( InventoryModule output, CompoundEntity interactor )
        {
            ShipSystemsBehavior shipBehavior = output.Entity.behavior as ShipSystemsBehavior;
            // The cast gives null when the behavior is of another type; an error is then logged
            // and nothing is used.
            if (!shipBehavior)
            {
                WorkshopModule.Log.Error(this, "Unable to locate ShipSystemsBehavior to use output items through");
                return;
            }
          
            shipBehavior.CommandUseAllItemsOnAgent( interactor, output );

        }
    }


}
