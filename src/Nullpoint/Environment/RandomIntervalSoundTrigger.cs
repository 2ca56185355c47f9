/*
 * Plays the AudioSource on the same GameObject again and again, waiting a freshly drawn random
 * time between MinWaitTime and MaxWaitTime before each play.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    public class RandomIntervalSoundTrigger : MonoBehaviour
    {
        public float MinWaitTime;
        public float MaxWaitTime;

        private float TimeElapsed;
        private float TimeUntilNext;

        private AudioSource source;

        private void Awake()
        {
            this.source = this.GetComponent<AudioSource>();
            this.TimeUntilNext = this.RandomWaitTime();
        }

        private void Update()
        {
            this.TimeElapsed += Time.deltaTime;

            if (this.TimeElapsed >= this.TimeUntilNext)
            {
                this.PlaySound();

                // Elapsed time is reset to zero rather than reduced, so any overshoot is dropped:
                // with a 3 s wait and 0.4 s frames the sound plays at 3.2 s and the next wait
                // counts from there.
                this.TimeElapsed = 0f;
                this.TimeUntilNext = this.RandomWaitTime();
            }
        }

        private void PlaySound()
        {
            if (this.source != null)
            {
                this.source.Play();
            }
        }

        private float RandomWaitTime()
        {
            return Random.Range(this.MinWaitTime, this.MaxWaitTime);
        }
    }
}
