/*
 * Tracks a poise pool on a destructible entity that RemovePoise drains, AddPoise refills and
 * Update changes each frame by a signed regeneration rate. The _poiseEmpty and _poiseFull latches
 * make the empty and full events fire once per crossing: each is set when its threshold is reached
 * and cleared by the opposite operation. With RefillOnEmpty, emptying schedules a full refill at
 * the end of the frame.
 */
namespace RENNOTIA.Nullpoint.Modules
{
    using UnityEngine;
    using System.Collections;

    [RequireComponent(typeof (DestructableEntity))]
    public class PoiseModule : BaseModule<DestructableEntity>
    {
        [Range(1, 999)] public float MaxPoise = 10;
        public float PoiseRegenPerSecond;

        public bool RefillOnEmpty;

        /// <summary>
        /// Set to MaxPoise in Start, so reads before Start see zero.
        /// </summary>
        private float _currentPoise;
        private Behavior.BasicBehaviors _behaviors;
        private bool _poiseEmpty;
        /// <summary>
        /// Starts true, so the full event only fires once poise has been removed and then restored.
        /// </summary>
        private bool _poiseFull = true;

        public System.Action<float> PoiseReducedEvent;
        public System.Action<float> PoiseAddedEvent;
        public System.Action PoiseEmptyEvent;
        public System.Action PoiseFullEvent;

        public float LastPoiseDamage { get; private set; }
        public float LastPoiseHeal { get; private set; }

        protected override void Awake ()
        {
            base.Awake ();
            _behaviors = this.Entity.destructable as Behavior.BasicBehaviors;
        }

        private void Start ()
        {
            _currentPoise = this.MaxPoise;
        }

        private void OnPoiseEmpty ()
        {
            // Repeated hits at zero do not raise PoiseEmptyEvent again until AddPoise has cleared
            // the latch.
            if (this._poiseEmpty)
            {
                return;
            }

            this._poiseEmpty = true;

            if (this.PoiseEmptyEvent != null)
            {
                this.PoiseEmptyEvent ();
            }

            if (this.RefillOnEmpty)
            {
                StartCoroutine(this.DelayedPoiseReset());
            }
        }

        /// <summary>
        /// The refill waits for the end of the frame, so for the rest of this frame poise stays at
        /// zero and IsPoiseEmpty returns true.
        /// </summary>
        private IEnumerator DelayedPoiseReset()
        {
            yield return new WaitForEndOfFrame();
            this.ResetPoise();
        }

        private void OnPoiseFull ()
        {
            if (this._poiseFull)
            {
                return;
            }

            this._poiseFull = true;

            if (this.PoiseFullEvent != null)
            {
                this.PoiseFullEvent ();
            }
        }

        public void ResetPoise()
        {
            // Adding the whole maximum always reaches the cap because AddPoise clamps, and it
            // clears the empty latch and, if poise had dropped, raises the full event.
            this.AddPoise(this.MaxPoise);
        }

        private void Update ()
        {
            if (PoiseRegenPerSecond > 0)
            {
                AddPoise(PoiseRegenPerSecond * Time.deltaTime);
            }
            else if (PoiseRegenPerSecond < 0)
            {
                // The rate is negative here, so it is negated to pass a positive amount that
                // RemovePoise lowers poise by.
                RemovePoise(-PoiseRegenPerSecond * Time.deltaTime);
            }
        }

        public bool IsPoiseFull ()
        {
            return this._poiseFull;
        }

        public bool IsPoiseEmpty ()
        {
            return this._poiseEmpty;
        }

        public float CurrentPoisePercent ()
        {
            return this._currentPoise / this.MaxPoise;
        }

        public float CurrentPoise ()
        {
            return this._currentPoise;
        }

        public void AdjustMaxPoise (float modifier)
        {
            // Keeps the fill ratio across the change. With MaxPoise 10 and poise 5, a modifier of
            // +10 gives MaxPoise 20 and poise 10; a modifier of -20 clamps MaxPoise to 1 and
            // leaves poise at 0.5.
            float currentPercent = this._currentPoise / this.MaxPoise;
            this.MaxPoise = Mathf.Max(1.0f, this.MaxPoise + modifier);
            this._currentPoise = currentPercent * this.MaxPoise;
        }

        public void RemovePoise (float poise)
        {
            // Clamped at zero; LastPoiseDamage and the event still report the requested amount,
            // not the amount actually lost.
            this._currentPoise = Mathf.Max (0.0f, this._currentPoise - poise);
            this._poiseFull = false;
            this.LastPoiseDamage = poise;

            if (this.PoiseReducedEvent != null)
            {
                this.PoiseReducedEvent (poise);
            }

            // An epsilon test rather than an equality test also counts a tiny positive remainder
            // left by float subtraction as empty.
            if (this._currentPoise < Mathf.Epsilon)
            {
                this.OnPoiseEmpty ();
            }
        }

        public void AddPoise (float poise)
        {
            this._currentPoise = Mathf.Min (this._currentPoise + poise, this.MaxPoise);
            this._poiseEmpty = false;
            this.LastPoiseHeal = poise;

            if (this.PoiseAddedEvent != null)
            {
                this.PoiseAddedEvent (poise);
            }

            // Likewise, poise within epsilon of the cap counts as full.
            if (this._currentPoise >= this.MaxPoise - Mathf.Epsilon)
            {
                this.OnPoiseFull ();
            }
        }
    }
}
