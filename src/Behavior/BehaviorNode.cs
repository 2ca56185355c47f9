using LanleVan.Vignette.Graph;

namespace RENNOTIA.Behavior
{
    /// <summary>
    /// A node of a BehaviorGraph. Entering a node runs it and returns the action the actor does
    /// next (nodes that make no action pass on to the next node in the same call); Exit names the
    /// node that follows it.
    /// </summary>
    public abstract class BehaviorNode : VignetteNode
    {
        /// <summary>
        /// The children that are BehaviorNodes, in output order; set by the graph.
        /// </summary>
        public BehaviorNode[] BehaviorNodeChildren { get; set; }

        public BehaviorGraph Graph { get; private set; }

        public override void OnGraphStarted(VignetteGraph graph)
        {
            base.OnGraphStarted(graph);
            Graph = graph as BehaviorGraph;
        }

        public abstract BehaviorAction Enter(IBehaviorActor actor, object context);

        /// <summary>
        /// Leaves through the first output.
        /// </summary>
        public virtual BehaviorNode Exit(IBehaviorActor actor, BehaviorExitCondition exitCondition, object context)
        {
            return ExitByPath(0, actor, exitCondition, context);
        }

        /// <summary>
        /// The child on the given output; an output with no child leads back to the graph entry.
        /// </summary>
        protected BehaviorNode ExitByPath(int path, IBehaviorActor actor, BehaviorExitCondition exitCondition, object context)
        {
            if (BehaviorNodeChildren != null && path >= 0 && path < BehaviorNodeChildren.Length && BehaviorNodeChildren[path] != null)
            {
                return BehaviorNodeChildren[path];
            }

            return Graph.GetEntry();
        }
    }
}
