/*
 * Holds the saved state of an AIBehaviors module. It is tagged ISaveCurrentLevelOnly, so
 * CompoundEntitySave.RemoveCurrentLevelOnlySaves filters it out.
 */
using System.ComponentModel;
using UnityEngine;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Entities;

namespace RENNOTIA.Nullpoint.Serialization
{
    public class AIBehaviorsSave : ModuleSave<AIBehaviors, AIBehaviorsSave>, ISaveCurrentLevelOnly
    {
        [DefaultValue(null)] public string BehaviorGraphToken;
        [DefaultValue(0)] public int BehaviorCurrentNodeId;

        /// <summary>
        /// Its declared default is -1, while the node id defaults to 0.
        /// </summary>
        [DefaultValue(-1)] public int TargetCompoundEntityIndex;

        
        public float Speed;
        public Vector3 TargetPosition;
    }
}
