/*
 * Saves the flags of a CrewAgentBehaviors module. It is tagged ISaveCurrentLevelOnly, so
 * RemoveCurrentLevelOnlySaves drops it. Both hold-fire flags default to true, and the others to
 * false.
 */
using System.ComponentModel;
using UnityEngine;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Entities;

namespace RENNOTIA.Nullpoint.Serialization
{
    public class CrewAgentBehaviorsSave : ModuleSave<CrewAgentBehaviors, CrewAgentBehaviorsSave>, ISaveCurrentLevelOnly
    {
        [DefaultValue(false)] public bool Deployed;
        [DefaultValue(false)] public bool ForceWalk;
        [DefaultValue(true)] public bool HoldFire;
        [DefaultValue(true)] public bool HoldFireDeployed;
    }
}
