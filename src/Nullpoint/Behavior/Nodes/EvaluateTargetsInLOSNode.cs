/*
 * Evaluation node that takes output 0 when any entity currently visible to the line-of-sight
 * manager passes the aggro mask. It takes output 1 when none passes or nothing is visible.
 */
namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.BehaviorNodeMenu("Eval/Has Targets In LOS")]
    public class EvaluateTargetsInLOSNode : RENNOTIA.Behavior.Nodes.EvaluationBehaviorNode
    {
        // ===== FIELDS =====
        public Visibility aggroMask;

        private string[] outputLabels = new string[] { "True", "False" };

        // ===== CONSTRUCTORS =====
        public EvaluateTargetsInLOSNode()
        {

        }

        // ===== PROPERTIES =====
        public override string[] OutputLabels {
            get { return outputLabels; }
        }

        public override LanleVan.Vignette.Graph.OutputRule OutputRule {
            get { return LanleVan.Vignette.Graph.OutputRule.Static(2); }
        }

        // ===== METHODS =====
        public override int Evaluate(RENNOTIA.Behavior.IBehaviorActor actor)
        {
            AIBehaviors ai = actor as AIBehaviors;
            
            // Copies the visible set into an array before the scan.
            VisibleEntity[] visibleEnts = ai.Entity.los_Manager.VisibleEntities.ToArray();
            for (int i = 0; i < visibleEnts.Length; i++)
            {
                if (visibleEnts[i].EvaluateMask(aggroMask))
                    return 0;
            }
            return 1;
        }
    }
}
