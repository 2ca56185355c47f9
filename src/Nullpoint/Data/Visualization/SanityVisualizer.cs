/*
 * Turns sanity-loss events into a full-screen image effect and an audio level. TrackModule
 * subscribes to a module's SanityUpdated event. Each event is scaled by tick and critical
 * amplifiers and a distance falloff, and it raises the current intensity only when it exceeds it,
 * which restarts a hold timer. Once the hold time has passed, OnPreRender lowers the intensity
 * linearly and reports the normalized level to the audio. OnRenderImage maps the same level
 * through a curve and blits the camera image through the overlay material, which is created in
 * OnEnable and destroyed in OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;
using RENNOTIA.Nullpoint.Audio;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.Data.Visualization {
    [RequireComponent(typeof(Camera))]
    public class SanityVisualizer : MonoBehaviour {

        public SanityAudio sound;

        [Tooltip("Amount current intensity is decreased over the course of 1 second")]
        public float decayPerSecond;
        [Tooltip("Maximum intensity of effect")]
        public float maxIntensity;
        [Tooltip("Amount of time that must pass after an event that exceeds current intensity is received in order to decay")]
        public float holdTime = 0.25f;

        /// <summary>
        /// OnEnable sets this to holdTime so decay is not held back on the first frame.
        /// </summary>
        private float timeSinceLastEvent;

        public AnimationCurve intensityCurve;

        private float currentIntensity;

        [SerializeField]
        private Shader shader;
        [SerializeField]
        private Texture2D overlayTexture;
        private Material mat;


        /// <summary>
        /// Events from sources at or beyond this distance contribute zero.
        /// </summary>
        public float maxDistance = 20f;
        public float perTickAmplifier = 10f;
        public float criticalAmplifier = 10f;

        private List<SanityModule> tracked = new List<SanityModule>();

        private void Awake() {
        }

        /// <summary>
        /// Subscribes once per module; a repeated call does nothing.
        /// </summary>
        public void TrackModule(SanityModule module) {
            if (!tracked.Contains(module)) {
                tracked.Add(module);
                module.SanityUpdated += SanityUpdated;
            }
        }

        public void ReleaseModule(SanityModule module) {
            if (tracked.Contains(module)) {
                tracked.Remove(module);
                module.SanityUpdated -= SanityUpdated;
            }
        }

        private void OnEnable() {
            // After DestroyImmediate in OnDisable, Unity's overloaded null check treats mat as
            // null, so re-enabling builds a fresh material.
            if (mat == null) {
                mat = new Material(shader);
                mat.SetTexture("_Overlay", overlayTexture);
            }

            timeSinceLastEvent = holdTime;
        }

        private void OnDisable() {
            if (mat != null) {
                DestroyImmediate(mat);
            }
        }

        private void SanityUpdated(SanityData sd) {
            // Negative losses are ignored; a zero loss gives zero, which can never exceed the
            // current intensity.
            if (sd.sanityLost < 0f)
                return;

            // Example: a tick loss of 0.5 with perTickAmplifier 10 gives 5, and a critical event
            // with criticalAmplifier 10 makes it 50; at distance 5 with maxDistance 20 the falloff
            // is 1 - 0.25 = 0.75, so 37.5, then capped at maxIntensity.
            float value = sd.fromTick ? sd.sanityLost * perTickAmplifier : sd.sanityLost;
            value *= sd.critical ? criticalAmplifier : 1f;

            float distance = Vector3.Distance(transform.position, sd.source.Position.position);
            float dist = 1f - Mathf.Clamp01(distance / maxDistance);
            value *= dist;

            // Weaker events neither lower the level nor restart the hold.
            if (value > currentIntensity) {
                timeSinceLastEvent = 0f;
                currentIntensity = Mathf.Min(value, maxIntensity);
            }
        }

        private void OnPreRender() {
            timeSinceLastEvent += Time.deltaTime;

            // The audio only hears the level during decay, so a rise reaches it on the first frame
            // after holdTime. Example: decayPerSecond 2 with deltaTime 0.1 removes 0.2 per frame,
            // never going below 0.
            if (timeSinceLastEvent >= holdTime) {
                currentIntensity = Mathf.Max(currentIntensity - (decayPerSecond * Time.deltaTime), 0f);
                sound.UpdateIntensity(currentIntensity/maxIntensity);
            }
        }

        private void OnRenderImage(RenderTexture src, RenderTexture dest) {
            // The value is clamped to 0..1 before the curve, so the curve's x axis is the fraction
            // of maxIntensity, and intensities above it read as 1.
            mat.SetFloat("_Intensity", intensityCurve.Evaluate(Mathf.Clamp01(currentIntensity /maxIntensity)));
            Graphics.Blit(src, dest, mat);
        }

    }
}
