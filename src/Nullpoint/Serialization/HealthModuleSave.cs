/*
 * Saved state of a HealthModule: max and current health, both defaulting to 20, plus bleeding-out
 * and dead flags and a death timer. It is not tagged current-level-only, so
 * RemoveCurrentLevelOnlySaves keeps it.
 */
using System.ComponentModel;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.Serialization
{
    public class HealthModuleSave : ModuleSave<HealthModule, HealthModuleSave>
    {
        [DefaultValue(20f)] public float MaxHealth;
        [DefaultValue(20f)] public float CurrentHealth;

        [DefaultValue(false)] public bool BleedingOut;

        [DefaultValue(false)] public bool Dead;
        [DefaultValue(0f)] public float DeathTimer;
    }
}
