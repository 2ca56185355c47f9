using System;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;
using Xunit;

namespace Nullpoint.Tests
{
    /// <summary>
    /// The item jobs as start/scripts/items.txt and item-drags.txt play them: a new game's start room holds a med kit,
    /// a sedative, pistol ammo, C-4, a pistol and a storage; the crew's items are clicked and dragged in the portraits'
    /// inventories and the item and storage menus.
    /// </summary>
    [Collection("Global state")]
    public class ItemJobTests : GameTest
    {
        const string Portraits = "Substrate_Shell01/Canvas/PortraitContainer/";
        const string Kim = Portraits + "Portrait(Clone)[1]";
        const string ItemMenu = "Substrate_Shell01/Canvas/Menus/ItemMenuLoader/ItemMenu(Clone)/Layout/";

        /// <summary>A new game with the starting member named and selected: returns it.</summary>
        static CompoundEntity StartLevel()
        {
            BootToLevel("Ada", 42, 220);
            Play("key down Return", "key up Return", "click world 0 0.9 -2");
            return CrewManager.current.initialCrewMember;
        }

        [Fact]
        public void PickedUpItemsAreUsedDroppedAndReloadedFromTheItemMenu()
        {
            CompoundEntity kim = StartLevel();
            // H lets her fire at will (standing crew hold fire): she shoots the Shambler that comes in.
            Play("key down H", "key up H", "click world -3.5 0.25 -0.5", "run 150", "click world 1.5 0.25 0", "run 150");
            Assert.Equal("C-4", kim.inventory[1].ItemState.GetName());
            Assert.Equal(2, kim.inventory[2].Amount);

            // Plant the C-4, walk off, detonate it: the blast hurts Kim and the detonator is used up.
            Play("click " + Kim + "/Inventory/Slot1 right", "click " + ItemMenu + "Use", "run 150", "click world -1 0 -0.5 right", "run 90");
            Assert.Equal("C-4 Detonator", kim.inventory[1].ItemState.GetName());
            Play("click " + Kim + "/Inventory/Slot1 right", "click " + ItemMenu + "Use", "run 2");
            float hurt = kim.healthMod.CurrentHealthPercent();
            Assert.True(hurt < 1f);
            Assert.False(kim.inventory[1].Valid);

            // The med kit on herself: use-on mode, then her own portrait.
            Play("click " + Kim + "/Inventory/Slot2 right", "click " + ItemMenu + "Use", "click " + Kim, "run 150");
            Assert.True(kim.healthMod.CurrentHealthPercent() > hurt);
            Assert.Equal(1, kim.inventory[2].Amount);

            // Drop the pistol, take the one on the floor and the ammo, reload from the menu: the clip is full again.
            InventorySlot weaponSlot = kim.inventory[0];
            ItemState dropped = weaponSlot.ItemState;
            Play("click " + Kim + "/Inventory/Slot0 right", "click " + ItemMenu + "Drop", "click world -2.5 0.25 -2", "run 200");
            Assert.NotSame(dropped, weaponSlot.ItemState);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<WeaponPickup>(), p => p.Interactive);
            Play("click world 3.5 0.25 0.5", "run 300", "click " + Kim + "/Inventory/Slot0 right");
            int clip = kim.weaponMod.Weapon.Ammo, carried = kim.inventory[1].Amount;
            Play("click " + ItemMenu + "Reload", "run 92");
            Assert.Equal(10, kim.weaponMod.Weapon.Ammo);
            Assert.Equal(carried - (10 - clip), kim.inventory[1].Amount);
            Assert.Empty(_errors);
        }

        [Fact]
        public void ASedativeUsedOnAMemberWithinItsRadiusIsAppliedWhereTheHealerStands()
        {
            CompoundEntity kim = StartLevel();
            Play("click world -1.5 0.25 0", "run 150", "click world 0 0.5 2", "run 300", "key down Return", "key up Return", "click " + Kim);
            CompoundEntity bob = Array.Find(CrewManager.current.ActiveCrew, c => c && c != kim);

            // Kim steps back to about 2.8 m from Bob, inside the sedative's use-on radius of 4 m: she applies it from there.
            Play("click world 0 0 -1 right", "run 150");
            Vector3 at = kim.transform.position;
            bob.sanity.RemoveSanity(0.5f, false);
            float hurt = bob.sanity.CurrentSanity;
            Play("click " + Kim + "/Inventory/Slot1 right", "click " + ItemMenu + "Use", "click " + Portraits + "Portrait(Clone)[2]", "run 300");
            Assert.True(Vector3.Distance(at, kim.transform.position) < 0.1f);
            Assert.Equal(hurt + 0.3f, bob.sanity.CurrentSanity, 2);
            Assert.Empty(_errors);
        }

        [Fact]
        public void DraggedItemsMoveBetweenSlotsToTheGroundToAnotherMemberAndThroughTheStorage()
        {
            CompoundEntity kim = StartLevel();
            Play("click world 1.5 0.25 0", "run 120", "click world -1.5 0.25 0", "run 150", "click world 0 0.5 2", "run 300",
                "key down Return", "key up Return", "click " + Kim);
            CompoundEntity bob = Array.Find(CrewManager.current.ActiveCrew, c => c != kim);

            // Between slots, then onto Bob's portrait (a trade), then the sedative onto the empty screen area (dropped).
            Play("drag " + Kim + "/Inventory/Slot1/Item " + Kim + "/Inventory/Slot3", "run 5");
            Assert.False(kim.inventory[1].Valid);
            Assert.Equal("Med Kit", kim.inventory[3].Item.Name);
            Play("drag " + Kim + "/Inventory/Slot3/Item " + Portraits + "Portrait(Clone)[2]", "run 120");
            Assert.False(kim.inventory[3].Valid);
            Assert.Equal("Med Kit", bob.inventory[1].Item.Name);
            Assert.Equal(2, bob.inventory[1].Amount);
            Play("drag " + Kim + "/Inventory/Slot2/Item Substrate_Shell01/Canvas/GroundDrop", "run 5");
            Assert.False(kim.inventory[2].Valid);
            Assert.Equal(2, Assert.Single(UnityEngine.Object.FindObjectsOfType<SedativePickup>()).Amount);

            // The storage: open it (a click on it), drag the pistol in and back out into the weapon slot.
            InventoryModule storage = UnityEngine.Object.FindObjectOfType<StorageIEO>().GetComponent<InventoryModule>();
            Play("click world 4 0.5 -2", "run 200",
                "drag " + Kim + "/Inventory/Slot0/Item Substrate_Shell01/Canvas/Menus/StorageLoader/StorageMenu(Clone)/Inventory/Slot0", "run 60");
            Assert.Equal("Pistol", storage[0].Item.Name);
            Assert.Null(kim.weaponMod.Weapon);
            Play("drag Substrate_Shell01/Canvas/Menus/StorageLoader/StorageMenu(Clone)/Inventory/Slot0/Item " + Kim + "/Inventory/Slot0", "run 10");
            Assert.False(storage[0].Valid);
            Assert.NotNull(kim.weaponMod.Weapon);
            Assert.Empty(_errors);
        }

        [Fact]
        public void AWatchedValueIsReportedOnlyWhenASetChangesIt()
        {
            // The portrait's hold-fire toggles and the crew behaviour set each other from their Updated handlers, so a
            // report of an unchanged value would loop (the portraits carry the crew inventories).
            var monitor = new CommandActionPropertyMonitor<bool>();
            int reports = 0;
            monitor.Updated += value => reports++;
            monitor.Value = true;
            monitor.Value = true;
            Assert.Equal(1, reports);
        }
    }
}
