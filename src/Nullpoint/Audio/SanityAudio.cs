/*
 * Drives three music layers and a stinger from an intensity value. UpdateIntensity compares the
 * intensity with each layer's threshold, starts that layer's source if it is not playing, and sets
 * the layer's target volume to its maximum or to zero. Update then eases each source's volume
 * toward its target every frame. The layers are tested independently, so any combination can be
 * audible at once.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.Audio
{
    public class SanityAudio : MonoBehaviour
    {
        public AudioSource layer1;
        public AudioSource layer2;
        public AudioSource layer3;
        public AudioSource stinger;

        [Tooltip("Speed at which a layer will lerp to its target volume")]
        public float transitionSpeed;
        [Tooltip("Amount of intensity that triggers this channel")]
        public float layer1Treshold;
        [Tooltip("Amount of intensity that triggers this channel")]
        public float layer2Treshold;
        [Tooltip("Amount of intensity that triggers this channel")]
        public float layer3Treshold;


        public float layer1MaxVolume = 1;
        public float layer2MaxVolume = 1;
        public float layer3MaxVolume = 1;

        float layer1TargetVol;
        float layer2TargetVol;
        float layer3TargetVol;

        private float currentIntensity;
        private float timeSinceLastEvent;


        private void OnEnable()
        {
            // Layers start silent on enable, so they fade in from zero once UpdateIntensity raises
            // their targets.
            layer1.volume = 0;
            layer2.volume = 0;
            layer3.volume = 0;
        }

        public void PlayStinger()
        {
            if (!stinger.isPlaying)
            {
                stinger.Play();
            }
        }

        public void UpdateIntensity(float intensity)
        {
            timeSinceLastEvent = 0;

            currentIntensity = intensity;

            // Example: with thresholds 0.2, 0.5 and 0.8, an intensity of 0.6 targets layers 1 and
            // 2 at their max volumes and layer 3 at 0; the test is >=, so exactly 0.5 still
            // triggers layer 2.
            if (currentIntensity >= layer1Treshold)
            {
                if(!layer1.isPlaying)
                {
                    layer1.Play();
                }

                layer1TargetVol = layer1MaxVolume;
            }
            else
            {
                layer1TargetVol = 0;
            }

            if (currentIntensity >= layer2Treshold)
            {
                if (!layer2.isPlaying)
                {
                    layer2.Play();
                }

                layer2TargetVol = layer2MaxVolume;
            }
            else
            {
                layer2TargetVol = 0;
            }

            if (currentIntensity >= layer3Treshold)
            {
                if (!layer3.isPlaying)
                {
                    layer3.Play();
                }

                layer3TargetVol = layer3MaxVolume;
            }
            else
            {
                layer3TargetVol = 0;
            }

        }

        #region Transition
        /// <summary>
        /// Lerp with Time.deltaTime * transitionSpeed closes a fraction of the remaining gap each
        /// frame; for example, speed 2 at 60 fps moves about 3.3% of the way. Unity clamps that
        /// factor at 1, where the volume snaps to its target.
        /// </summary>
        void Update()
        {
            timeSinceLastEvent += Time.deltaTime;
            //fade
            #region Fade
            layer1.volume = Mathf.Lerp(layer1.volume, layer1TargetVol, Time.deltaTime * transitionSpeed);
            layer2.volume = Mathf.Lerp(layer2.volume, layer2TargetVol, Time.deltaTime * transitionSpeed);
            layer3.volume = Mathf.Lerp(layer3.volume, layer3TargetVol, Time.deltaTime * transitionSpeed);
            #endregion
        }
        #endregion
    }
}
