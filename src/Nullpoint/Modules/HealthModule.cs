/*
 * Holds the health of a destructible entity and drives everything tied to it: damage, a random
 * bleed-out that ticks damage, passive regeneration or decay, death, revival, timed medkit healing
 * and despawn. Every RemoveHealth overload builds or passes a DamageData into
 * RemoveHealth(DamageData), which hands death at zero health to the entity's destructable. Die
 * marks the module dead and raises DeathEvent. Update runs bleed ticks, regeneration and the
 * despawn timer. The medkit path runs RequestUseMedKit, ApplyMedkit, two coroutines and Heal,
 * which share the ApplyingMedKit flag. Serialize and Deserialize copy five state values to and
 * from a HealthModuleSave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Serialization;
using UnityEngine;
using UnityEngine.Events;

namespace RENNOTIA.Nullpoint.Modules
{
    [RequireComponent(typeof(DestructableEntity))]
    public class HealthModule : BaseModule<DestructableEntity>, ISaveModule<HealthModuleSave>
    {
        protected static readonly Notify Log = NotifyManager.GetInstance(typeof(HealthModule));

        [Range(1,999)]
        public float MaxHealth = 10f;
        bool _invulnerable = false;

        public bool Invulnerable {
            get{
                return _invulnerable;
            }
            set{
            }
        }

        [HideInInspector] public float LastHitAmount{ get; private set; }
        public bool ApplyingMedKit{ get; protected set; }
        public float Progress { get; private set; }
        public float HealthRegenPerSecond = 0f;


        public GameObject BleedOutEffect;
        public GameObject DamagedEffect;
        public GameObject DeathEffect;
        [SerializeField] public List<AudioClip> DamagedSFX;
        [SerializeField] public List<AudioClip> DeathSFX;
        [SerializeField] public List<AudioClip> DamagedSFX_F;
        [SerializeField] public List<AudioClip> DeathSFX_F;
        public bool DespawnAfterDeath;
        public float DeathDespawnTime;
        protected override void Awake()
        {
            base.Awake();
            inventory = Entity.GetComponent<InventoryModule>();
            ApplyingMedKit = false;
            // Null when the destructable is not a BasicBehaviors. Bleed-out then skips its trace
            // logging, and RemoveBleedOut leaves the animator alone.
            behaviors = Entity.destructable as BasicBehaviors;
            // Every entity starts at full health; Deserialize can overwrite this value.
            _currentHealth = MaxHealth;
        }

        [Tooltip("Does the agent bleed out faster when moving?")]
        public bool EnableMoveBleed = false;

        [Tooltip("Amount of time that must elapse for a bleeding out penalty to be applied.")]
        public float bleedOutInterval = 0f;
        [NonSerialized] float bleedOutTime = 0f;

        /// <summary>
        /// Used as a fraction, not a percent: 0.1 with MaxHealth 50 removes 5 health per tick.
        /// </summary>
        [Tooltip("Percent of maximum health lost per-tick (see: Bleed Out Interval) when bleeding out.")]
        public float bleedOutPercentage = 0f;

        [NonSerialized] bool bleedingOut = false; //< Agent is taking damage from bleeding out.
        [Tooltip("Multiplier for the Bleed INTERVAL, applied when the character is moving while bleeding. (Values smaller than 1 make the character bleed faster.)")]
        public float MoveBleedMultiplier = 1f;
        bool moveBleeding = false;

        private BasicBehaviors behaviors;
        private InventoryModule inventory;
        private float _currentHealth;
        private float _deathTimer;
 
        [NonSerialized] private DamageData localDamageData;

        // If this is false, this agent has died and no longer is processing changes in health.
        private bool dead = false;

        /* Event for health related changes. */
        public Action<DamageData> DamagedEvent;
        public Action HealedEvent;
        public Action HealComplete;
        public UnityEvent DeathEvent = new UnityEvent(); //< Triggered when an agent has died.

        void OnEnable()
        {
        }

        void OnDisable()
        {
        }

        void CleanUp(){
            UnityEngine.Object.Destroy(this.gameObject);
        }

        public bool IsBleeding(){
            return bleedingOut;
        }

        public void ApplyBleedOut()
        {
            // With an interval of 0, every frame would satisfy the tick check in Update, so
            // bleed-out is not started at all.
            if (Mathf.Approximately(bleedOutInterval, 0f))
                return;

            if (behaviors != null)
                ActionDebugger.LogTrace(behaviors, this, "'{0}' is bleeding out!", behaviors.RichTextName);
            // Set before the zero-damage call below, so the nested RemoveHealth sees bleedingOut
            // and cannot roll another bleed-out.
            bleedingOut = true;
            // Zero damage still raises DamagedEvent and sets the animator's Bleeding value from
            // the health already lost.
            BleedOutDamage(0);
        }

        public void RemoveBleedOut()
        {
            if (behaviors != null)
            {
                ActionDebugger.LogTrace(behaviors, this, "'{0}' is no longer bleeding out!", behaviors.RichTextName);
                // Resets the value that BleedOutDamage sets on compound entities.
                behaviors.Entity.animationMod.AgentAnimator.SetFloat("Bleeding", 0f);
            }
            bleedingOut = false;
            bleedOutTime = 0;
        }

        public void InsanityDeath()
        {
            // Unlike Die, this path spawns no effect or sound and does not reset the despawn
            // timer.
            _currentHealth = 0;
            dead = true;
            bleedingOut = false; // Force-stop any bleed outs.
            if (DeathEvent != null)
                DeathEvent.Invoke();
        }

        public void Die(){

            // A second call only logs an error and returns, so Die raises DeathEvent at most once
            // per life.
            if (dead){
                Log.Error(this, string.Format("'{0}' suffered double death!", Entity.name));
                return;
            }

            if (DeathEffect != null)
            {
                Instantiate(DeathEffect, transform.position, transform.rotation);
            }

            if(Entity.soundListener != null) {
                CompoundEntity ce = Entity as CompoundEntity;
                // Female compound entities draw from the _F lists and all others from the default
                // lists; an empty list plays nothing. Random.Range with int bounds excludes the
                // upper bound, so the index stays valid.
                if (ce != null && ce.stats != null && ce.stats.gender == GenderType.Female)
                {
                    if (DeathSFX_F.Count > 0)
                    {
                        int index = UnityEngine.Random.Range(0, DeathSFX_F.Count);
                        Entity.soundListener.PlaySound(DeathSFX_F[index]);
                    }
                } else if(DeathSFX.Count > 0)
                {
                    int index = UnityEngine.Random.Range(0, DeathSFX.Count);
                    Entity.soundListener.PlaySound(DeathSFX[index]);
                }
            }

            bleedingOut = false;

            // Restarts the despawn countdown that Update advances while dead.
            _deathTimer = 0f;

            dead = true;

            if (DeathEvent != null)
                DeathEvent.Invoke();
        }

        public void Revive() {
            Revive(MaxHealth);
        }

        public void Revive(float health) {
            if (!dead)
                return;

			// Cleared before adding health so the module takes damage and ticks again. AddHealth
			// caps the total at MaxHealth, so Revive(5) after a death at 0 leaves 5 health.
			dead = false;

            AddHealth(health);

            if (Entity.destructable != null)
            {
                Entity.destructable.Revive();
            }
            else
            {
                Log.Error(this, "No destructable for handling revival!");
            }
		}

        public void MoveStartEvent() {
            SetMoveBleed(true);
        }

        public void MoveStopEvent() {
            SetMoveBleed(false);
        }

        public void SetMoveBleed(bool moving){
            if (EnableMoveBleed) {
                moveBleeding = moving;
            } else {
                moveBleeding = false;
            }
        }

        private void Update()
        {
            if (!dead) // Not dead.
            {
                if (bleedingOut)
                {
                    bleedOutTime += Time.deltaTime;

                    float bleedInterval = bleedOutInterval;

                    if (moveBleeding)
                    {
                        // Example: an interval of 2 and a multiplier of 0.5 give a tick every 1
                        // second while moving.
                        bleedInterval *= MoveBleedMultiplier;
                    }

                    if (bleedOutTime >= bleedInterval)
                    {
                        float amount = bleedOutPercentage * MaxHealth;
                            BleedOutDamage(amount);
                        // Any time past the interval is dropped, so ticks come at least one
                        // interval apart.
                        bleedOutTime = 0;
                    }
                }

                _currentHealth = Mathf.Max(0, _currentHealth);

                if (_currentHealth > 0)
                {
                    // Passive regeneration or gain.
                    if (_currentHealth < MaxHealth && HealthRegenPerSecond > 0)
                    {
                        // Regeneration of 2 per second over a 0.02 second frame adds 0.04.
                        // AddHealth raises HealedEvent on each such frame.
                        AddHealth(HealthRegenPerSecond * Time.deltaTime);
                    } else if (_currentHealth > 0 && HealthRegenPerSecond < 0)
                    {
                        // A negative rate acts as decay through RemoveHealth, so it can kill, may
                        // start a bleed-out, and plays damage sounds like any hit.
                        RemoveHealth(-HealthRegenPerSecond * Time.deltaTime);
                    }

                    if (_currentHealth > MaxHealth)
                    {
                        _currentHealth = MaxHealth; // Clamp to max is no additional gain is passive.
                    }
                }
            }

            // Despawn
            if (dead && DespawnAfterDeath)
            {
                _deathTimer += Time.deltaTime;
                // Once DeathDespawnTime seconds have passed since death, the whole GameObject is
                // destroyed, not only this component.
                if (_deathTimer >= DeathDespawnTime)
                {
                    CleanUp();
                }
            }
        }

        /// <summary>
        /// Returns true if the entity is currently dead.
        /// </summary>
        public bool IsDead(){
            return dead;
        }

        /// <summary>
        /// Returns current health percentage.
        /// </summary>
        public float CurrentHealthPercent(){
            // For example, 7.5 of 10 gives 0.75.
            return _currentHealth / MaxHealth;
        }

        public float CurrentHealth() { return _currentHealth; }

        public void RemoveHealth(float health) {
            RemoveHealth(health, false);
        }

        public void RemoveHealth(float health, bool ShowDamageEffect) {
            RemoveHealth(health, ShowDamageEffect, transform, false);
        }

        public void AdjustMaxHealth(float modifier) {
            var leftover = _currentHealth / MaxHealth;
            // Keeps the health ratio: 5 of 10 with modifier +10 becomes 10 of 20. MaxHealth never
            // drops below 1.
            MaxHealth = Mathf.Max(1, MaxHealth + modifier);
            _currentHealth = leftover * MaxHealth;

            // Raised whether the maximum grows or shrinks.
            if (HealedEvent != null)
            {
                HealedEvent.Invoke();
            }
        }

        public void BleedOutDamage(float health)
        {
            // Bleed damage shows the BleedOutEffect at this transform and skips hurt sounds.
            RemoveHealth(health, true, transform, true);

            if(Entity is CompoundEntity) {
                // Fraction of health lost: with 4 of 10 left, the animator's Bleeding value is
                // 0.6.
                float bleedAmount = (MaxHealth - _currentHealth) / MaxHealth;
                (Entity as CompoundEntity).animationMod.AgentAnimator.SetFloat("Bleeding", bleedAmount);
            }
        }

        public void RemoveHealth(float health, bool ShowDamageEffect, Transform fxParent, bool fromBleedOut) {
            DamageData data = new DamageData
            {
                fromBleedOut = fromBleedOut,
                damage = health,
                showDamageFX = ShowDamageEffect,
                fxParent = fxParent
            };
            localDamageData = data;

            data.damageLayers = this.Entity.VisibilityLayer;

            RemoveHealth(data);
        }

        /* Full call signature supports damage as applied to base class. */
        public void RemoveHealth(DamageData damageData) {
            // Dead entities ignore all damage, including late bleed ticks.
            if (dead) { return; }

            GameObject curFxPrefab = damageData.fromBleedOut ? BleedOutEffect : DamagedEffect;

            float initial = _currentHealth;

            // Invulnerability only skips the subtraction; effects, sounds, LastHitAmount and
            // DamagedEvent still follow.
            if (!_invulnerable)
                _currentHealth -= damageData.damage;

            _currentHealth = Mathf.Max(0, _currentHealth);

            // Zero health hands death to the destructable with this DamageData instead of calling
            // Die here.
            if (_currentHealth == 0)
            {
                // Die
                Entity.destructable.Die(damageData);
            } else if (!bleedingOut) {
                // Inverted multiplier.
                float percent = 1f - (_currentHealth / initial);
                // The bleed chance equals the share of pre-hit health this hit removed: 10 down to
                // 6 gives 1 - 0.6 = 0.4, a 40% chance.
                if(UnityEngine.Random.value <= percent) {
                    ApplyBleedOut();
                }
            }

            // Hit effects appear only if the entity survived the hit.
            if (damageData.showDamageFX && curFxPrefab != null && _currentHealth > 0)
            {
                // Generate prefab.
                Instantiate(curFxPrefab, damageData.fxParent.position, damageData.fxParent.rotation);
            }

            if (Entity.soundListener != null && !damageData.fromBleedOut) {
                CompoundEntity ce = Entity as CompoundEntity;
                if (ce != null && ce.stats != null && ce.stats.gender == GenderType.Female)
                {
                    if (DamagedSFX_F != null && DamagedSFX_F.Count > 0)
                    {
                        int index = UnityEngine.Random.Range(0, DamagedSFX_F.Count);
                        Entity.soundListener.PlaySound(DamagedSFX_F[index]);
                    }
                } else if (DamagedSFX != null && DamagedSFX.Count > 0)
                {
                    int index = UnityEngine.Random.Range(0, DamagedSFX.Count);
                    Entity.soundListener.PlaySound(DamagedSFX[index]);
                }
            }

            // Records the requested damage, even when invulnerability blocked it.
            LastHitAmount = damageData.damage;

            if (DamagedEvent != null)
            {
                DamagedEvent.Invoke(damageData);
            }
        }

        public void CancelHeal(){
            ApplyingMedKit = false;
            // Stops every coroutine on this component, both the medkit wait and any healing that
            // is already spreading health.
            StopAllCoroutines();
        }

        public bool RequestUseMedKit(){
            // Fails while another medkit is in progress or at full health. On success it reserves
            // the ApplyingMedKit flag that Heal later requires.
            if (ApplyingMedKit){
                return false;
            }
            if (_currentHealth >= MaxHealth)
            {
                return false;
            }
            
            ApplyingMedKit = true;
            return true;
        }

        public void ApplyMedkit(InventorySlot slot, InventoryModule container)
        {
            // A null container means the medkit comes from this entity's own inventory.
            StartCoroutine(OnMedKitApplyRoutine(slot, container == null ? inventory : container));
        }

        IEnumerator OnMedKitApplyRoutine(InventorySlot slot, InventoryModule container)
        {  
            // Externally applied, force application.
            if(container != inventory)
                ApplyingMedKit = true;

            // A medkit from another container skips RequestUseMedKit, so the flag is forced on
            // above to let Heal run. The slot's item must be a MedKitItem, or this cast throws.
            MedKitItem medkit = (MedKitItem)slot.Item;
            float t = 0f;
            
            while (t < medkit.UseTime){
                // If the entity has been destroyed, break the application;
                if (dead)
                {
                    // Death during the wait ends the routine without healing or consuming the
                    // item.
                    yield break;
                }

                t += Time.deltaTime;
                // Progress rises from 0 toward 1 over UseTime; with UseTime 4 it reads 0.5 after 2
                // seconds.
                Progress = t / medkit.UseTime;
                yield return null;
            }

            Heal(medkit);

            // One item is consumed only after the full wait, and after healing has begun.
            container.Deplete(slot, 1);
        }

        private void Heal(MedKitItem medkit)
        {
            // Requires the flag set by RequestUseMedKit or by the external-container path.
            if (!ApplyingMedKit)
            {
                throw new InvalidOperationException("Heal function was called but the internal state 'ApplyingMedKit' is currently False. This should not be possible.");
            }

            // Any bleed-out stops as soon as the medkit takes effect, before health is added.
            RemoveBleedOut();

            StartCoroutine(HealRoutine(medkit.applicationTime, medkit.health));
        }

        private IEnumerator HealRoutine(float time, float amount)
        {
            // The flag clears and HealComplete fires at the start, so a new medkit may be
            // requested while this one's health is still being added.
            ApplyingMedKit = false;
            if (HealComplete != null)
            {
                HealComplete.Invoke();
            }

            if (dead)
            {
                yield break;
            }

            if(Mathf.Approximately(0f, time))
            {
                AddHealth(amount);
                yield break;
            }

            // Spreads the amount evenly: 30 health over 3 seconds adds 10 per second.
            float rate = amount / time;

            float t = 0;
            while(t < time) {

                t += Time.deltaTime;
                if (dead) {
                    yield break;
                }

                AddHealth(rate * Time.deltaTime);

                yield return null;
            }
        }

        public void AddHealth(float health) {
            _currentHealth += health;
            // Health above MaxHealth is cut back, so overheals are lost.
            if (_currentHealth > MaxHealth) {
                _currentHealth = MaxHealth;
            }

            // After a heal, LastHitAmount holds the amount healed rather than damage.
            LastHitAmount = health;

            if(HealedEvent != null)
            {
                HealedEvent.Invoke();
            }
        }
        

        /// <summary>
        /// Health Module cannot be overridden.
        /// </summary>
        /// <value><c>true</c> if save optional; otherwise, <c>false</c>.</value>
        public bool SaveOptional => false;

        /// <summary>
        /// Serialize the module.
        /// </summary>
        /// <param name="existingSave">Existing save.</param>
        /// <param name="referenceLookup">Reference lookup.</param>
        public ModuleSave Serialize(ModuleSave existingSave, Dictionary<UnityEngine.Object, int> referenceLookup)
        {
            // Reuses the given save object when it is a HealthModuleSave; otherwise it creates a
            // new ScriptableObject.
            HealthModuleSave save = existingSave as HealthModuleSave ?? ScriptableObject.CreateInstance<HealthModuleSave>();
            save.MaxHealth = MaxHealth;
            save.CurrentHealth = _currentHealth;
            save.BleedingOut = bleedingOut;
            save.Dead = dead;
            save.DeathTimer = _deathTimer;
            return save;
        }

        /// <summary>
        /// Deserialize the specified save and manager.
        /// </summary>
        /// <param name="manager">Manager.</param>
        /// <param name="save">Save.</param>
        public void Deserialize(SerializationManager manager, HealthModuleSave save)
        {
            // Only these five values are restored. The bleed tick timer, movement bleeding and
            // medkit state keep their current values.
            MaxHealth = save.MaxHealth;
            _currentHealth = save.CurrentHealth;
            bleedingOut = save.BleedingOut;
            dead = save.Dead;
            _deathTimer = save.DeathTimer;
        }
    }
}
