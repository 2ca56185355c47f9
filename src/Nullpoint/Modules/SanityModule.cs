/*
 * Tracks an entity's sanity up to MaxSanity. Losses come from tracked SanityBleederModules, which
 * are added and removed as they enter and leave line of sight, from the entity's own damage
 * events, and from a periodic tick that sums the penalties of all tracked bleeders. When a tick
 * has no drain and the drain delay has passed, low sanity regenerates. Reaching zero starts an
 * insanity action and disables the component. Sedatives pass through RequestUseSedative,
 * ApplySedative, a timed use and a heal routine, while particles and panting audio show recent
 * loss and low sanity.
 */
namespace RENNOTIA.Nullpoint.Modules
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using RENNOTIA.Nullpoint.Data;
    using RENNOTIA.Nullpoint.Items;
    using RENNOTIA.Nullpoint.Inventory;
    using RENNOTIA.Nullpoint.Actions;
    using RENNOTIA.Nullpoint.Serialization;
    using Behavior;
    using UnityEngine;

    public class SanityModule : BaseModule<CompoundEntity>, ISaveModule<SanityModuleSave>
    {
        private static readonly RENNOTIA.Core.Notify Log = RENNOTIA.Core.NotifyManager.GetInstance<SanityModule>();

        public System.Action<SanityData> SanityUpdated;
        public System.Action HealComplete;

        /// <summary>
        /// Doubles as MaxSanity through the property below, and is also the value sanity starts at.
        /// </summary>
        [SerializeField] private float initialSanity = 1.0f;
        [SerializeField]
        [Tooltip("How much time in seconds between ticks")]
        private float tickInterval;
        [Tooltip("Amount of time that must have elapsed before regeneration takes place.")]
        public float regenDelay;
        [Tooltip("Amount of Sanity that will regenerate per tick.")]
        public float regenRate;
        [Tooltip("The percent beneath which regeneration kicks in.")]
        public float MinRegenPercent = 0.2f;
        [Tooltip("Do damage events received from this Entity's HealthModule effect Sanity?")]
        public bool selfDamageEffector;
        [Tooltip("Amount of sanity deducted with each damage event")]
        public float selfDamagePenalty;
        [Tooltip("Amount of sanity lost when a comrade's death is witnessed")]
        public float comradeDeathPenalty;
        public GameObject TransformationEffectPrefab;
        public GameObject TransformedAgentPrefab;

        public float MaxSanityEmissionRate = 30;
        public float EffectIntensityMultiplier = 2f;
        public float EffectIntensityMultiplier_Tick = 5f;
        public float SanityEffectDecay = 1f;
        /// <summary>
        /// Progress of the particle fade from 0 to 1; starting at 1 means no fade runs until the
        /// first loss resets it to 0.
        /// </summary>
        private float SanityEffectCounter = 1;


        [Header("Sanity Loss FX Data: ")]

        public ParticleSystem FX_SanityLoss;

        public Transform ParentJoint;

        private ParticleSystem cachedSanityParticle;

        private bool SanityEffectInitialized = false;

        [Header("Sanity Audio Data: ")]
        public AudioSource CharacterSanityAudio;
        public AudioClip MaleLowSanityPanting;
        public AudioClip FemaleLowSanityPanting;
        private bool sanityPanting;

        private List<SanityBleederModule> effectors = new List<SanityBleederModule>();
        /// <summary>
        /// Reset to 0 in OnEnable, so the first tick comes one full interval after enabling.
        /// </summary>
        private float timeSinceLastTick = float.MaxValue;
        /// <summary>
        /// Starting at the maximum means the regen delay counts as already elapsed before any loss.
        /// </summary>
        private float timeSinceLastLostSanity = float.MaxValue;
        /// <summary>
        /// Used only within a tick, as the running sum of bleeder penalties.
        /// </summary>
        private float amountToRemove;

        private BasicBehaviors behaviors;
        private InventoryModule inventory;

        private float currentSanity;
        private bool deathState;
        private bool insane;

        [Header("Sanity Death Data: ")]
        [Tooltip("The amount of time it will take the InsanityAction to complete.")]
        public float insanityTimer = 2.8f;

        /// <summary>
        /// Get the maximum amount of Sanity.
        /// </summary>
        public float MaxSanity
        {
            get { return this.initialSanity; }
            set { initialSanity = value; }
        }

        /// <summary>
        /// Get the current amount of Sanity remaining.
        /// </summary>
        public float CurrentSanity
        {
            get { return this.currentSanity; }
        }

        /// <summary>
        /// Get whether or not the entity is insane.
        /// </summary>
        public bool IsInsane
        {
            get { return this.insane; }
        }

        public float Progress { get; private set; }

        public bool ApplyingSedative { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            this.currentSanity = this.initialSanity;
            this.InitializeSanityEffect();
            this.inventory = GetComponent<InventoryModule>();
        }
        
        private void OnEnable()
        {
            Entity.healthMod.DamagedEvent += SelfDamage;
			Entity.los_Manager.GainedSight += OnGainedSight;
			Entity.los_Manager.LostSight += OnLostSight;
            // OnEnable also runs after re-enabling, so the tick timer restarts then too.
            timeSinceLastTick = 0;
        }

		private void OnDisable()
		{
			Entity.healthMod.DamagedEvent -= SelfDamage;
			Entity.los_Manager.GainedSight -= OnGainedSight;
			Entity.los_Manager.LostSight -= OnLostSight;
		}
        private void OnGainedSight(VisibleEntity entity)
        {
            if(entity.sanityBleeder != null)
            {
                this.AddEffector(entity.sanityBleeder);
            }
        }
        private void OnLostSight(VisibleEntity entity)
        {
            if (entity.sanityBleeder != null)
            {
                this.RemoveEffector(entity.sanityBleeder);
            }
        }

        /// <summary>
        /// Adds a module to this agent. This will cause this agent to have its sanity decreased by this module.
		/// </summary>
		/// <param name="effector">The SanityBleeder to track</param>
		public void AddEffector(SanityBleederModule effector)
        {
            // The Contains check keeps each bleeder subscribed once; a second subscription would
            // make every event it raises drain sanity twice.
            if (!this.effectors.Contains (effector))
            {
                this.effectors.Add (effector);
                effector.SanityEvent += this.ReceiveSanityEvent;
            }
            else
            {
                Log.Error ("Attempting to add effector '{0}' to '{1}' " +
                           "but it is already tracked", effector.name, this.Entity.RichTextName);
            }
        }

        /// <summary>
        /// Stop affecting sanity.
        /// </summary>
		/// <param name="effector">
		///     The SanityBleeder to stop tracking
		/// </param>
        public void RemoveEffector (SanityBleederModule effector)
        {
            // Removing a bleeder that is not tracked only logs an error and leaves the list
            // unchanged.
            if (this.effectors.Contains (effector))
            {
                this.effectors.Remove (effector);
                effector.SanityEvent -= this.ReceiveSanityEvent;
            }
            else
            {
                Log.Error ("Attempting to remove a effector '{0}' from '{1}' " +
                "but it is not tracked", effector.name, this.Entity.RichTextName);
            }
        }

        /// <summary>
        /// Reduce Sanity.
        /// </summary>
        /// <param name="amount">Amount to remove</param>
        public void RemoveSanity(float amount, bool fromTick)
        {
            // Once insane, all losses are ignored until Heal clears the flag.
            if (insane) return;

            // Not clamped, so sanity can go below zero, and the percent computed below reflects
            // that value.
            currentSanity -= amount;
            timeSinceLastLostSanity = 0;
            // The last flag is computed after the loss, so it tells whether sanity is now under
            // the regen threshold.
            SanityData sd = new SanityData(amount, this.Entity, fromTick, this.CurrentSanityPercent() < this.MinRegenPercent);

            if (this.SanityUpdated != null)
            {
                this.SanityUpdated(sd);
            }
            
            if (CurrentSanity <= 0)
            {
                // Runs before the effect update below, which still executes in the same call.
                InsanityDeath();
            }

            if (SanityEffectInitialized)
            {
                SanityEffectCounter = 0;

                // With the default multipliers, a tick loss of 0.1 gives 0.1 × 2 × 5 = 1, while a
                // bleeder event of 0.1 gives 0.2; here the rate only ever rises, and
                // SanityEffectDisplay caps it at MaxSanityEmissionRate.
                float tmp = amount * EffectIntensityMultiplier;

                if (fromTick) tmp *= EffectIntensityMultiplier_Tick;

                if (cachedSanityParticle.emissionRate < tmp)
                {
                    SanityEffectDisplay(tmp);
                }
            }

        }

        /// <summary>
        /// Received SanityData events from tracked SanityBleederModules.
        /// </summary>
        /// <param name="sd"></param>
        public void ReceiveSanityEvent(SanityData sd)
        {
            // Bleeder events count as non-tick losses, so their effect intensity skips the tick
            // multiplier.
            this.RemoveSanity(sd.sanityLost, false);
        }

        /// <summary>
        /// Add Sanity.
        /// </summary>
        /// <param name="amount">Amount to add</param>
        public void AddSanity(float amount, bool fromTick)
        {
            // Does nothing at or above the maximum, so a full entity raises no SanityUpdated
            // event.
            if (currentSanity < MaxSanity)
            {
                currentSanity = Mathf.Min(currentSanity + amount, MaxSanity);
                if (this.SanityUpdated != null)
                {
                    // The event carries the negated requested amount, not the amount added after
                    // clamping: at 0.9 of 1.0, adding 0.5 raises sanity to 1.0 but reports -0.5.
                    this.SanityUpdated(new SanityData(-amount, this.Entity, fromTick, false));
                }
            }
        }

        /// <summary>
        /// Get the current amount of Sanity remaining as a percentage.
        /// </summary>
        /// <returns>The current amount of Sanity as a percentage</returns>
        public float CurrentSanityPercent()
        {
            // With the default MaxSanity of 1 this equals CurrentSanity.
            return currentSanity / MaxSanity;
        }

        public void InitializeSanityEffect()
        {
            // Both the prefab and the joint are required; without them SanityEffectInitialized
            // stays false and every effect step below is skipped.
            if (FX_SanityLoss != null && ParentJoint != null)
            {
                GameObject cachedSanityObj = Instantiate(FX_SanityLoss.gameObject, transform.position, transform.rotation);
                cachedSanityObj.transform.position = ParentJoint.position;
                cachedSanityObj.transform.rotation = ParentJoint.rotation;
                // The instance is parented without keeping its world position and then zeroed
                // locally, so it sits exactly on the joint and follows it.
                cachedSanityObj.transform.SetParent(ParentJoint, false);
                cachedSanityObj.transform.localPosition = Vector3.zero;

                cachedSanityParticle = cachedSanityObj.GetComponent<ParticleSystem>();
                // Emission starts at zero, so nothing shows until the first loss.
                cachedSanityParticle.emissionRate = 0;

                SanityEffectInitialized = true;
            }
        }

        private void SelfDamage(DamageData dd)
        {
            // Each damage event costs the same fixed penalty, whatever the damage amount.
            if (!selfDamageEffector) return;
            this.RemoveSanity(selfDamagePenalty, false);
        }

        public void SanityEffectDisplay(float amount)
        {
            if (SanityEffectInitialized)
            {
                cachedSanityParticle.emissionRate = Mathf.Clamp(amount, 0, MaxSanityEmissionRate);
            }
        }

        private void InsanityDeath()
        {
            insane = true;

            if (SanityEffectInitialized)
            {
                SanityEffectDisplay(0);
            }

            // Disabling stops Update ticks and unsubscribes events; effectors are unsubscribed
            // from their SanityEvent and cleared.
            this.enabled = false;
            effectors.ForEach(e => e.SanityEvent -= this.ReceiveSanityEvent);
            effectors.Clear();
            // The running command is cancelled before it is replaced, and the InsanityAction is
            // started at once.
            Entity.behavior.CurrentCommandAction.Cancel(false);
            Entity.behavior.CurrentCommandAction = new InsanityAction(Entity.behavior as CrewAgentBehaviors);
            Entity.behavior.CurrentCommandAction.Start();
        }

		public void DoTransformation()
		{
			GameObject tranformationEffect = GameObject.Instantiate (this.TransformationEffectPrefab);
			tranformationEffect.transform.position = this.Entity.Position.position;
			GameObject transformedAgent = GameObject.Instantiate (this.TransformedAgentPrefab);
			transformedAgent.transform.position = this.Entity.Position.position;
			transformedAgent.transform.rotation = this.Entity.Position.rotation;
		}

        /// <summary>
        /// Only viewers that are CrewLoSManager instances are notified; the rest are skipped.
        /// </summary>
        public void ImpactfulDeath(LoSManager[] viewers)
        {
            foreach (LoSManager viewer in viewers)
            {
                CrewLoSManager crewViewer = viewer as CrewLoSManager;
                if (crewViewer != null)
                {
                    crewViewer.WitnessComradeDeath(Entity);
                }
            }
        }

        void Update()
        {
            // Refreshed first so the effect and audio steps below see this frame's death state.
            UpdateDeathState();

            timeSinceLastTick += Time.deltaTime;
            timeSinceLastLostSanity += Time.deltaTime;
            if (timeSinceLastTick >= tickInterval)
            {
                timeSinceLastTick = 0;
                amountToRemove = 0;
                for (int i = 0; i < effectors.Count; i++)
                {
                    // Each bleeder tracked at tick time adds its penalty for the entity's current
                    // position.
                    amountToRemove += effectors[i].CalculateSanityPenalty(Entity.Position.position);
                }
                if (amountToRemove > 0)
                {
                    this.RemoveSanity(amountToRemove, true);
                }
                else if (timeSinceLastLostSanity >= regenDelay && this.MinRegenPercent >= this.CurrentSanityPercent())
                {
                    // Regen needs no drain this tick, the delay since the last loss, and sanity at
                    // or below MinRegenPercent. With MinRegenPercent 0.2 and regenRate 0.1, sanity
                    // at 0.15 rises to 0.25 and then stops regenerating.
                    this.AddSanity(regenRate, true);
                }
            }

            if (deathState)
            {
                if (SanityEffectInitialized && cachedSanityParticle.emissionRate > 0)
                {
                    SanityEffectDisplay(0);
                }
            }
            else if (SanityEffectInitialized && SanityEffectCounter < 1f)
            {
                // Each frame lerps the current rate toward zero by the counter's progress, so the
                // fade speeds up as the counter grows; at SanityEffectDecay 1 it ends after about
                // one second.
                SanityEffectDisplay(Mathf.Lerp(cachedSanityParticle.emissionRate, 0, SanityEffectCounter));
                SanityEffectCounter += (Time.deltaTime * SanityEffectDecay);
            }

            // Panting plays while sanity is under MinRegenPercent, stops once it gets there, and
            // always stops on death; the sanityPanting flag keeps each branch from restarting the
            // clip every frame.
            if (deathState)
            {
                if (sanityPanting)
                {
                    this.ToggleSanityPanting(false);
                }
            }
            else if (this.CurrentSanityPercent() < MinRegenPercent && sanityPanting == false)
            {
                this.ToggleSanityPanting(true);
            }
            else if (this.CurrentSanityPercent() >= this.MinRegenPercent && sanityPanting == true)
            {
                this.ToggleSanityPanting(false);
            }
        }

        private void UpdateDeathState()
        {
            // An entity without a health module is never treated as dead.
            if (this.Entity.healthMod != null && this.Entity.healthMod.IsDead())
            {
                this.deathState = true;
            }
            else
            {
                this.deathState = false;
            }
        }

        public void CancelHeal()
        {
            ApplyingSedative = false;
            // Stops every coroutine on this component, which ends both a sedative still in use and
            // a heal in progress.
            StopAllCoroutines();
        }

        public bool RequestUseSedative()
        {
            if (this.ApplyingSedative)
            {
                return false;
            }

            // A full entity cannot take a sedative; a successful request reserves the sedative by
            // setting ApplyingSedative.
            if (this.currentSanity >= MaxSanity)
            {
                return false;
            }

            this.ApplyingSedative = true;
            return true;
        }

        public void ApplySedative(InventorySlot slot, InventoryModule container)
        {
            // A null container falls back to this entity's own inventory.
            this.StartCoroutine(this.ApplySedativeRoutine(slot, container == null ? this.inventory : container));
        }

        private IEnumerator ApplySedativeRoutine(InventorySlot slot, InventoryModule container)
        {
            // When the sedative comes from another inventory the flag is set here, because Heal
            // throws if it is false.
            if (container != this.inventory)
            {
                this.ApplyingSedative = true;
            }

            var sedative = (SedativeItem)slot.Item;
            float elapsed = 0f;
            // Progress climbs from 0 to 1 over the item's UseTime; if the entity dies first, the
            // routine stops without healing or consuming the item.
            while (elapsed < sedative.UseTime)
            {
                if (this.Entity.healthMod.IsDead())
                {
                    yield break;
                }

                elapsed += Time.deltaTime;
                this.Progress = elapsed / sedative.UseTime;
                yield return null;
            }

            this.Heal(sedative);

            // One unit of the slot is consumed only after the heal has been started.
            container.Deplete(slot, 1);
        }

        private void Heal(SedativeItem sedative)
        {
            if (!ApplyingSedative)
            {
                throw new InvalidOperationException(
                    "Heal function was called but the internal state " +
                    "'ApplyingSedative' is currently False. " +
                    "This should not be possible.");
            }
            // Clearing insane lets RemoveSanity take losses again.
            this.insane = false;

            StartCoroutine(this.HealRoutine(sedative.applicationTime, sedative.sanity ));
        }

        private IEnumerator HealRoutine(float time, float amount)
        {
            // The sedative is marked done and HealComplete fires before any sanity is restored;
            // the sanity itself arrives over the following frames.
            this.ApplyingSedative = false;
            if (this.HealComplete != null)
            {
                this.HealComplete();
            }

            if (this.Entity.healthMod.IsDead())
            {
                yield break;
            }
            if (Mathf.Approximately(0, time))
            {
                this.AddSanity(amount, false);
                yield break;
            }

            // The amount is spread evenly: 0.5 sanity over 2 seconds is 0.25 per second, added in
            // per-frame slices, so the total can differ slightly from the amount depending on
            // frame timing.
            var healPerSecond = amount / time;
            float elapsed = 0f;
            while (elapsed < time)
            {
                elapsed += Time.deltaTime;

                if (this.Entity.healthMod.IsDead())
                {
                    yield break;
                }

                this.AddSanity(healPerSecond * Time.deltaTime, true);
                yield return null;
            }
        }

        public bool SaveOptional
        {
            get {  return false; }
        }

        public ModuleSave Serialize(ModuleSave existingSave, Dictionary<UnityEngine.Object, int> referenceLookup)
        {
            // An existing save of the right type is reused; anything else, null included, gets a
            // fresh instance.
            SanityModuleSave save = existingSave as SanityModuleSave ??
                ScriptableObject.CreateInstance<SanityModuleSave>();

            // Only current sanity is saved; the maximum and the insane flag are not.
            save.CurrentSanity = CurrentSanity;
 
            return save;
        }

        public void Deserialize(SerializationManager manager, SanityModuleSave save)
        {
            // Sets the value directly, with no events and no insanity check.
            currentSanity = save.CurrentSanity;
        }

        public void ToggleSanityPanting(bool active)
        {
            // The flag is updated even when no audio source is assigned, which keeps Update from
            // toggling every frame.
            sanityPanting = active;
            if (CharacterSanityAudio != null)
            {
                if (active == true && (FemaleLowSanityPanting != null || MaleLowSanityPanting != null))
                {
                    CharacterSanityAudio.loop = true;
                    // The female clip is used only when stats exist, the gender is female and that
                    // clip is set; otherwise the male clip is used if it is set.
                    if (this.Entity.stats != null && this.Entity.stats.gender == GenderType.Female && FemaleLowSanityPanting != null)
                    {
                        CharacterSanityAudio.clip = FemaleLowSanityPanting;
                    }
                    else if(MaleLowSanityPanting != null)
                    {
                        CharacterSanityAudio.clip = MaleLowSanityPanting;
                    }
                    CharacterSanityAudio.Play();
                }
                else
                {
                    CharacterSanityAudio.Stop();
                }
            }
        }
    }
}
