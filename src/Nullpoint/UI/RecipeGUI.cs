/*
 * Displays one recipe: its name, a craft button enabled by the can-make flag, and icon rows for
 * the input and output bundles. Configure always refreshes the flag but rebuilds the name and
 * icons only when the recipe object changes. ConfigureItemIcons turns a bundle into sprite and
 * count pairs and hands them to a PopulatedList built from a hidden prototype. ConfigureIcon then
 * sets each element's sprite and count text. Craft forwards the recipe to the workshop of the
 * owning WorkshopGUI.
 */
using System;
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
    public class RecipeGUI : UIBehaviour
    {
        [SerializeField] WorkshopGUI _workshopGUI;
        [SerializeField] Button _craft;
        [SerializeField] Text _recipeName;

        [SerializeField] GameObject _inputIconPrototype;
        [SerializeField] GameObject _outputIconPrototype;

        Recipe _recipe;
        bool _canMake;
        List<IconCountTuple> _inputIcons;
        List<IconCountTuple> _outputIcons;
        PopulatedList<IconCountTuple> _inputPopulatedList;
        PopulatedList<IconCountTuple> _outputPopulatedList;

        protected override void Awake()
        {
            base.Awake();

            // The prototypes are hidden so that only the elements made from them are visible.
            _inputIconPrototype.SetActive( false );
            _outputIconPrototype.SetActive( false );
        }

        public void Configure( Recipe recipe, bool canMake )
        {
            _canMake = canMake;
            // Set before the same-recipe check, so a refresh that changes only the can-make flag
            // still updates the button.
            if ( _craft )
                _craft.interactable = _canMake;

            //A refresh configure does not hit below.
            if ( _recipe == recipe )
                return;

            _recipe = recipe;
            if ( _recipeName )
                _recipeName.text = _recipe.name;

            // The ref parameters let lists created on the first call be stored back into these
            // fields.
            ConfigureItemIcons( _recipe.InputBundle, _inputIconPrototype, ref _inputIcons, ref _inputPopulatedList );
            ConfigureItemIcons( _recipe.OutputBundle, _outputIconPrototype, ref _outputIcons, ref _outputPopulatedList );
        }

        static void ConfigureItemIcons( Recipe.ItemBundle bundle, GameObject iconPrototype, ref List<IconCountTuple> icons, ref PopulatedList<IconCountTuple> populatedList )
        {
            if ( bundle == null )
            {
                // A missing bundle empties any existing icons and syncs the list so no stale icons
                // remain. If nothing was created yet, nothing is created now.
                icons?.Clear();
                populatedList?.SyncWith( icons, false );
                return;
            }

            if ( icons == null )
                icons = new List<IconCountTuple>( bundle.Count );
            else
                icons.Clear();

            // Single items come first, each with count 1, followed by consumables with their
            // Amount. Example: two single items and one consumable with Amount 3 give counts 1, 1,
            // 3.
            if ( bundle.SingleItems != null )
            {
                for ( int i = 0; i < bundle.SingleItems.Length; i++ )
                    icons.Add( new IconCountTuple( bundle.SingleItems[ i ].Icon, 1 ) );
            }

            if ( bundle.ConsumableItems != null )
            {
                for ( int i = 0; i < bundle.ConsumableItems.Length; i++ )
                    icons.Add( new IconCountTuple( bundle.ConsumableItems[ i ].GetIcon(), bundle.ConsumableItems[ i ].Amount ) );
            }

            if ( populatedList == null )
                populatedList = new PopulatedList<IconCountTuple>( iconPrototype, 4, icons, ConfigureIcon );
            else
                populatedList.SyncWith( icons, false );
        }

        static void ConfigureIcon( IconCountTuple iconTuple, GameObject element, int index )
        {
            var icon = element.GetComponent<Image>();
            if ( icon )
                icon.overrideSprite = iconTuple.Icon;

            var text = element.GetComponentsInChildren<Text>( true );
            // An element without any Text child shows only its sprite.
            if ( !SgArray.IsIndexInBounds( text, 0 ) )
                return;

            // Counts of 1 or less hide the number, so a single item shows only its icon while a
            // count of 3 shows "3".
            if ( iconTuple.Number > 1 )
            {
                text[ 0 ].gameObject.SetActive( true );
                text[ 0 ].text = iconTuple.Number.ToString();
            }
            else
            {
                text[ 0 ].gameObject.SetActive( false );
            }
        }

        /// <summary>
        /// Assigned to GUI control.
        /// </summary>
        public void Craft()
        {
            // Crafting while the can-make flag is false raises an inventory exception that names
            // the recipe.
            if ( _canMake )
                _workshopGUI.Workshop.Craft( _recipe );
            else
                throw new NullpointInventoryException( this, "Attempted to craft {0} but Can Make is false.", _recipe.name );
        }

        /// <summary>
        /// Pairs a sprite with a count. Equality compares both fields. The hash XORs them, and a
        /// null or destroyed sprite contributes 0.
        /// </summary>
        struct IconCountTuple : IEquatable<IconCountTuple>
        {
            public readonly Sprite Icon;
            public readonly int Number;

            public IconCountTuple( Sprite icon, int number )
            {
                Icon = icon;
                Number = number;
            }

            public bool Equals( IconCountTuple other )
            {
                return Number == other.Number && Icon == other.Icon;
            }

            public override bool Equals( object obj )
            {
                if ( obj is IconCountTuple )
                    return Equals( (IconCountTuple)obj );
                return false;
            }

            public override int GetHashCode()
            {
                return Number.GetHashCode() ^
                       ( Icon ? Icon.GetHashCode() : 0 );
            }
        }
    }
}
