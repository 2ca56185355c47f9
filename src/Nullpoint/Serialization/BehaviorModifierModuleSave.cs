/*
 * Saves a BehaviorModifierModule's modifier array, which defaults to null. It is tagged
 * ISaveCurrentLevelOnly, so RemoveCurrentLevelOnlySaves drops it.
 */
using System.ComponentModel;
using RENNOTIA.Behavior;
using RENNOTIA.Nullpoint.Behavior;

namespace RENNOTIA.Nullpoint.Serialization
{
    public class BehaviorModifierModuleSave : ModuleSave<BehaviorModifierModule, BehaviorModifierModuleSave>, ISaveCurrentLevelOnly
    {
        [DefaultValue(null)] public BehaviorModifier[] Modifiers;
    }
}
