/*
 * Menu for one workshop. Setting Workshop moves the RecipesChanged subscription from the old
 * workshop to the new one. The input and output inventory panels show only when the workshop asks
 * for them, and the recipe list is rebuilt. RecipeUpdate creates or syncs a PopulatedList made
 * from the RecipeGUI prototype. ConfigureRecipeGUI then gives each element its recipe and the
 * can-make flag at the same index.
 */
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.UI
{
    public class WorkshopGUI : MenuGUIController
    {
        [SerializeField] InventoryGUI _inputInventoryGUI;
        [SerializeField] InventoryGUI _outputInventoryGUI;
        [SerializeField] RecipeGUI _recipeGUIPrototype;

        WorkshopModule _workshop;
        PopulatedList<Recipe> _recipeList;

        public WorkshopModule Workshop
        {
            get { return _workshop; }
            private set
            {
                // Unsubscribes before replacing the workshop, so the previous workshop's
                // RecipesChanged no longer refreshes this menu.
                UnregisterEvents();
                _workshop = value;
                // A null workshop hides both inventory panels.
                var showInputOutput = _workshop && _workshop.ShowInputOutput;
                _inputInventoryGUI.gameObject.SetActive( showInputOutput );
                _outputInventoryGUI.gameObject.SetActive( showInputOutput );
                if ( showInputOutput )
                {
                    _inputInventoryGUI.SetInventory( _workshop.Input );
                    _outputInventoryGUI.SetInventory( _workshop.Output );
                }
                RecipeUpdate();
                RegisterEvents();
            }
        }

        void RecipeUpdate()
        {
            // Without a workshop or a prototype, the list is left as it is.
            if ( !Workshop || !_recipeGUIPrototype )
                return;

            if ( _recipeList == null )
                _recipeList = new PopulatedList<Recipe>( _recipeGUIPrototype.gameObject, 5, Workshop.ActiveRecipes, ConfigureRecipeGUI );
            else
                _recipeList.SyncWith( Workshop.ActiveRecipes, true );
        }

        void ConfigureRecipeGUI( Recipe recipe, GameObject recipeGUIObject, int index )
        {
            var recipeGUI = recipeGUIObject.GetComponent<RecipeGUI>();

            // ActiveCanMakeRecipes is read at the same index as ActiveRecipes, so both must match
            // in length and order.
            recipeGUI.Configure( recipe, _workshop.ActiveCanMakeRecipes[ index ] );
        }

        public void Activate( WorkshopModule workshop )
        {
            Activate();
            Workshop = workshop;
        }

        public void Dismiss( WorkshopModule workshop )
        {
            if ( workshop == Workshop )
                Dismiss();
        }

        void OnEnable()
        {
            // The component re-subscribes when it is enabled and unsubscribes when it is disabled.
            RegisterEvents();
        }

        void OnDisable()
        {
            UnregisterEvents();
        }

        void RegisterEvents()
        {
            if ( !Workshop )
                return;

            Workshop.RecipesChanged += RecipeUpdate;
        }

        void UnregisterEvents()
        {
            if ( !Workshop )
                return;

            Workshop.RecipesChanged -= RecipeUpdate;
        }
    }
}
