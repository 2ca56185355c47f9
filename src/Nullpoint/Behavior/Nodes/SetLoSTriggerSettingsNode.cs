/*
 * Modifier node that reconfigures the actor's line-of-sight manager on entry. Depending on
 * targetDefaults, it either restores the manager's standard settings or applies the node's own
 * settings, then continues through the base entry.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [BehaviorNodeMenu("Modifier/Set Agent LoS")]
    public class SetLoSTriggerSettingsNode : ModifierBehaviorNode
    {
        public bool targetDefaults;
        public LoSTriggerSettings settings;

        public override BehaviorAction Enter(IBehaviorActor actor, object context)
        {
            AIBehaviors ai = actor as AIBehaviors;

            // When targetDefaults is true, the settings field is not used at all.
            if (targetDefaults)
            {
                ai.Entity.los_Manager.SetToStandard();
            }
            else
            {
                ai.Entity.los_Manager.SetLoSTargeting(settings);
            }

            return base.Enter(actor, context);
        }
    }
}
