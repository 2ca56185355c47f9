/*
 * Graph node that builds a received-damage exit condition from an aggro mask that defaults to
 * Crew.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.BehaviorNodeMenu("Exit Conditions/Received Damage")]
    public class ReceivedDamageExitConditionNode : RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode
    {
        // ===== FIELDS =====
        [EnumFlags()]
        public Visibility aggroMask = Visibility.Crew;

        // ===== CONSTRUCTORS =====
        public ReceivedDamageExitConditionNode() { }

        // ===== METHODS =====
        public override RENNOTIA.Behavior.BehaviorExitCondition GetExitCondition()
        {
            // A zero mask logs through Unity's Debug.LogWarning, but the condition is still
            // returned.
            if (aggroMask == 0)
                Debug.LogWarning(string.Format("aggroMask of '{0} [{1}]' is set to 'Nothing'. This ExitCondition will never execute.", name, NodeID));

            return new ExitConditions.ReceivedDamageExitCondition(aggroMask, this);
        }
    }
}
