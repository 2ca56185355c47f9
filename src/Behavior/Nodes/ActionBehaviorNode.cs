using System.Collections.Generic;
using LanleVan.Vignette.Graph;

namespace RENNOTIA.Behavior.Nodes
{
    /// <summary>
    /// A node whose Enter makes the action the actor does. Its children are exit condition nodes:
    /// each gives the action one exit condition, and the graph goes on through the child of the
    /// exit condition node whose condition fired.
    /// </summary>
    public abstract class ActionBehaviorNode : BehaviorNode, ICollectExitConditionNodes
    {
        [System.NonSerialized]
        private ExitConditionBehaviorNode[] exitConditionNodes;

        /// <summary>
        /// One output for each exit condition node.
        /// </summary>
        public override OutputRule OutputRule
        {
            get { return OutputRule.Variable(); }
        }

        public void CollectExitConditionNodes()
        {
            List<ExitConditionBehaviorNode> nodes = new List<ExitConditionBehaviorNode>();
            for (int i = 0; i < BehaviorNodeChildren.Length; i++)
            {
                ExitConditionBehaviorNode node = BehaviorNodeChildren[i] as ExitConditionBehaviorNode;
                if (node != null)
                {
                    nodes.Add(node);
                }
            }
            exitConditionNodes = nodes.ToArray();
        }

        /// <summary>
        /// A new exit condition from each exit condition node, for one new action.
        /// </summary>
        protected BehaviorExitCondition[] GatherExitConditions(IBehaviorActor actor)
        {
            BehaviorExitCondition[] exitConditions = new BehaviorExitCondition[exitConditionNodes.Length];
            for (int i = 0; i < exitConditionNodes.Length; i++)
            {
                exitConditions[i] = exitConditionNodes[i].GetExitCondition();
            }
            return exitConditions;
        }

        /// <summary>
        /// Leaves through the node that made the exit condition.
        /// </summary>
        public override BehaviorNode Exit(IBehaviorActor actor, BehaviorExitCondition exitCondition, object context)
        {
            if (exitCondition == null)
            {
                return base.Exit(actor, null, context);
            }

            return exitCondition.Owner.Exit(actor, exitCondition, context);
        }
    }
}
