/*
 * Declares an item type that adds nothing to SpecialItem, so its default state is a
 * SpecialItemState.
 */
using RENNOTIA.Core;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Items
{
    public class UnlockItem : SpecialItem
    {
    }
}
