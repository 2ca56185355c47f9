/*
 * Saves an InventoryModule's item states, defaulting to null. It is not tagged
 * ISaveCurrentLevelOnly, so RemoveCurrentLevelOnlySaves keeps it.
 */
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using System.ComponentModel;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.Serialization
{
    public class InventoryModuleSave : ModuleSave<InventoryModule, InventoryModuleSave>
    {
        [DefaultValue(null)] public ItemState[] ItemStates;
    }
}
