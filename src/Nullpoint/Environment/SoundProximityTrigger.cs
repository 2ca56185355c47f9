/*
 * Plays the AudioSource on the same GameObject when a CompoundEntity on the Crew visibility layer
 * enters the volume, once by default or on every entry if PlayOnlyOnce is cleared.
 */
using RENNOTIA.Nullpoint.Core;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    public class SoundProximityTrigger : ProximityTrigger
    {
        public bool PlayOnlyOnce = true;
        private AudioSource source;
        private bool Triggered;

        protected override void Awake()
        {
            this.source = this.GetComponent<AudioSource>();
        }

        protected override void OnTriggerEnter(Collider col)
        {
            // Triggered is set only after an actual play, so non-crew colliders entering do not
            // use up the single play.
            if (!this.Triggered || !this.PlayOnlyOnce)
            {
                CompoundEntity ce = col.GetComponent<CompoundEntity>();
                if (ce != null && ce.VisibilityLayer == Visibility.Crew)
                {
                    this.PlaySound();
                }
            }
        }

        private void PlaySound()
        {
            this.source.Play();
            this.Triggered = true;
        }
    }
}
