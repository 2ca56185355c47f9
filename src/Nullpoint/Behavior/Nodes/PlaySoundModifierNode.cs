/*
 * Modifier node that plays the configured clip on the actor's sound listener at the given volume
 * and then moves straight on through its single output.
 */
using LanleVan.Vignette.Graph;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [BehaviorNodeMenu("Modifier/Play Sound")]
    public class PlaySoundModifierNode : ModifierBehaviorNode
    {
        public AudioClip clip;
        public float volume = 1.0f;

        private string[] outputLabels = new string[] { "Out" };
        public override string[] OutputLabels
        {
            get { return outputLabels; }
        }

        public override OutputRule OutputRule
        {
            get { return OutputRule.Static(outputLabels.Length); }
        }

        public override BehaviorAction Enter(IBehaviorActor actor, object context)
        {
            AIBehaviors ai = actor as AIBehaviors;

            ai.Entity.soundListener.PlaySound(clip, volume);

            // Exits through the lone "Out" path and enters the next node at once, so this node
            // returns whatever action that next node produces in the same step.
            return Exit(actor, null, context).Enter(actor, context);
        }
    }
}
