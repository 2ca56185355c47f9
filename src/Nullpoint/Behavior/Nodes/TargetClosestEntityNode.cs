using LanleVan.Vignette.Graph;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Actions;

namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    // Designer-Time Mask Setting
    // Enter Node
    // Crawls loS for all DestructableEntities that match settings.
    // Handle case not finding valid target (exit paths)
    // otherwise validate search and set entity

    [BehaviorNodeMenu("Modifier/Target Closest Entity")]
    public class TargetClosestEntityNode : ModifierBehaviorNode
    {
        public Visibility aggroMask;

        /// <summary>
        /// Output order matters here: index 0 is "Target Set" and index 1 is "No Target", and the
        /// result values below pick between them.
        /// </summary>
        private string[] outputLabels = new string[] { "Target Set", "No Target" };

        public override OutputRule OutputRule
        {
            get { return OutputRule.Static(outputLabels.Length); }
        }

        public override string[] OutputLabels
        {
            get { return outputLabels; }
        }

        public override BehaviorAction Enter(IBehaviorActor actor, object context)
        {
            int result = 0; // Target set
            AIBehaviors ai = actor as AIBehaviors;
            
            // The search starts from the agent's feet position and only considers entities that
            // match aggroMask.
            DestructableEntity entity = ai.Entity.los_Manager.GetClosest<DestructableEntity>(aggroMask, ai.Entity.agent.GetFeetPosition(), float.MaxValue);
            // This is assigned even when the result is null, so a failed search clears the
            // previous target entity.
            ai.TargetEntity = entity;

            if (ai.TargetEntity != null)
            {
                // The target position is a snapshot of where the entity is now; it does not follow
                // the entity afterwards.
                ai.Target = entity.Position;
                ActionDebugger.LogTrace(ai, ai, "'{0}' is now targeting '{1}'", ai.RichTextName,  ai.TargetEntity.RichTextName);
            }
            else
            {
                result = 1; // never found a target
                ActionDebugger.LogTrace(ai, ai, "'{0}' failed to acquire a new target.", ai.RichTextName);
            }

            // Leaves through the chosen output and enters the next node right away.
            return ExitByPath(result, actor, null, context).Enter(actor, context);
        }
    }
}
