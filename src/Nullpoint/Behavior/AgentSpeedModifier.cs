/*
 * Eases a movable agent's speed toward a target value by at most a fixed amount per second, and
 * finishes once the speed matches the target exactly. The target speed and the rate are written to
 * JSON, but the agent reference is not. Deserialize must therefore reattach the agent from the
 * owning entity before Update runs.
 */
namespace RENNOTIA.Nullpoint.Behavior
{
    public class AgentSpeedModifier : RENNOTIA.Behavior.BehaviorModifier
    {
        // ===== FIELDS =====
        [System.NonSerialized]
        Modules.MovableAgent agent;

        [Newtonsoft.Json.JsonProperty]
        private float targetSpeed = 1.0f;
        [Newtonsoft.Json.JsonProperty]
        private float ratePerSecond = 1.0f;

        // ===== CONSTRUCTORS =====
        public AgentSpeedModifier() { }
        public AgentSpeedModifier(float targetSpeed, float ratePerSecond, Modules.MovableAgent agent)
        {
            this.targetSpeed = targetSpeed;
            this.ratePerSecond = ratePerSecond;
            this.agent = agent;
        }

        // ===== METHODS =====
        public override void Activate(RENNOTIA.Behavior.IModifyBehavior owner)
        {
            base.Activate(owner);
        }

        public override void Update()
        {
            // Largest change allowed this frame: a rate of 2 with a 0.02 s frame allows 0.04. A
            // rate of 0 never moves the speed, so Complete is reached only if the speed already
            // equals the target.
            float maxThisFrame = ratePerSecond * UnityEngine.Time.deltaTime;

            if (agent.Speed > targetSpeed)
            {
                // Clamping to the target stops overshoot. Speed 1.0, target 0.98 and step 0.04
                // give Max(0.96, 0.98) = 0.98.
                agent.Speed = UnityEngine.Mathf.Max(agent.Speed - maxThisFrame, targetSpeed);
            }
            else if (agent.Speed < targetSpeed)
            {
                agent.Speed = UnityEngine.Mathf.Min(agent.Speed + maxThisFrame, targetSpeed);
            }
            else
            {
                // Reached only on the frame after the speed lands on the target, because the
                // clamping frames take the branches above.
                Complete();
            }            
        }

        public override string ToString()
        {
            return string.Format("{0} [Target Speed = {1}, Rate = {2}", base.ToString(), targetSpeed, ratePerSecond);
        }

        public override void Deserialize(RENNOTIA.Behavior.IModifyBehavior instantiatedOwner, CompoundEntity entity)
        {
            base.Deserialize(instantiatedOwner, entity);
            agent = entity.agent;
        }
    }
}
