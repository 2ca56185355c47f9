/*
 * Declares what a behavior actor exposes to a behavior graph: its host MonoBehaviour, name, graph,
 * current node and action. It also has operations to enter the head or a node, exit an action with
 * a condition and context, and escape the graph. A second interface adds and removes modifiers.
 */
using UnityEngine;

namespace RENNOTIA.Behavior
{
    public interface IBehaviorActor
    {
        MonoBehaviour Implementor { get; }
        string Name { get; }
        BehaviorGraph Graph { get; }
        BehaviorNode CurrentNode { get; }
        /// <summary>
        /// CurrentAction is the only settable member, so implementers must accept assignment from
        /// outside.
        /// </summary>
        BehaviorAction CurrentAction { get; set; }

        BehaviorAction GetDefaultAction();
        void ApplyModifier(BehaviorModifier modifier);
        BehaviorAction EnterHead();
        BehaviorAction EnterNode(BehaviorNode node);
        void ExitAction(BehaviorExitCondition exitCondition, object context);
        void EscapeGraph();
        void SetNode(BehaviorNode node);
    }

    public interface IModifyBehavior
    {
        void AddModifier(BehaviorModifier modifier);
        void RemoveModifier(BehaviorModifier modifier);
    }
}
