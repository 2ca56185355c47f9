/*
 * Graph node that rolls a random timeout between its two limits for each new timeout exit
 * condition.
 */
namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.BehaviorNodeMenu("Exit Conditions/Timeout")]
    public class TimeoutExitConditionNode : RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode
    {
        // ===== FIELDS =====
        public float minExitTime;
        public float maxExitTime;

        // ===== CONSTRUCTORS =====
        public TimeoutExitConditionNode()
        {

        }


        public override RENNOTIA.Behavior.BehaviorExitCondition GetExitCondition()
        {
            // A Random.value of 0.4 with limits 2 and 5 gives 3.2 seconds. Equal limits give a
            // fixed time.
            float exitTime = UnityEngine.Mathf.Lerp(minExitTime, maxExitTime, UnityEngine.Random.value);
            return new ExitConditions.TimeoutExitCondition(exitTime, this);
        }
    }
}
