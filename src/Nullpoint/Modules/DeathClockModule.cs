/*
 * Kills its entity after a countdown by draining all current health through the HealthModule once
 * the timer runs out. The countdown can be stopped and later resumed or restarted.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
    public class DeathClockModule : BaseModule<DestructableEntity>
    {
        public bool autoStart = true;
        public float countDown = 10.0f; // Em segundos

        private bool activated;
        private float timer;

        protected override void Awake()
        {
            base.Awake();

            if (autoStart)
                StartCountDown(true);
        }

        /// <summary>
        /// Passing false resumes from the current timer; when autoStart fires, the timer starts at
        /// countDown seconds.
        /// </summary>
        public void StartCountDown(bool resetTimer) 
        {
            activated = true;

            if (resetTimer)
                timer = countDown;
        }

        public void StopCountDown()
        {
            activated = false;
        }

        void Update()
        {
            if (!activated)
                return;

            timer -= Time.deltaTime;

            // At 60 fps each frame subtracts about 0.0167, so the default 10 seconds runs out
            // after roughly 600 frames. The clock then disarms itself so the kill happens once.
            if (timer <= 0)
            {
                Entity.healthMod.RemoveHealth(Entity.healthMod.CurrentHealth());
                activated = false;
            }
        }
    }
}
