/*
 * Graph node that builds a hear-noise exit condition from a hearing mask. It warns when the mask
 * is zero but still creates the condition.
 */
namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.BehaviorNodeMenu("Exit Conditions/Hear Noise")]
    public class HearNoiseExitConditionNode : RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode
    {
        // ===== FIELDS =====
        [EnumFlags()]
        public Hearing.Hearable aggroMask;

        public HearNoiseExitConditionNode() { }

        public override RENNOTIA.Behavior.BehaviorExitCondition GetExitCondition()
        {
            if (aggroMask == 0)
                Log.Warning(this, string.Format("aggroMask of '{0} [{1}]' is set to 'Nothing'. This ExitCondition will never execute.", name, NodeID));

            return new ExitConditions.HearNoiseExitCondition(aggroMask, this);
        }
    }
}
